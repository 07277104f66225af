// The calls that the program offers other code, made in this process.
using System.IO;
using NetduinoLaserGame.SOUND;
using SecretLabs.NETMF.Hardware.NetduinoPlus;
using Xunit;

namespace NetduinoLaserGame.Tests
{
    public class CallsTests
    {
        [Fact]
        public void TunesPlayInOrderNotesHaveTheirFrequencyAndGoBackToStartShowsWelcome()
        {
            var tones = new StringWriter();
            // The stub PWM writes each tone on standard error, so redirecting it here captures the
            // notes in the order they play.
            System.Console.SetError(tones);
            var buzzer = new Piezo_Buzzer(Pins.GPIO_PIN_D5);
            // Three notes with a repeat count of 2 give the three tone lines twice, and Join waits
            // for the player thread so that no line is missed.
            buzzer.PlayArray(new uint[] { 500, 1000, 2000 }, new uint[] { 10, 20, 10 }, 2);
            buzzer.Player.Join();
            Assert.Equal(string.Concat(System.Linq.Enumerable.Repeat("PWM D5: 500 Hz\nPWM D5: 1000 Hz\nPWM D5: 2000 Hz\n", 2)), tones.ToString());
            var silent = new Piezo_Buzzer(Pins.GPIO_PIN_D5);
            // There are two notes but only one duration, and no player thread is started.
            silent.PlayArray(new uint[] { 500, 1000 }, new uint[] { 10 }, 1);
            Assert.Null(silent.Player);

            // These are semitone steps from 440 Hz: 12 doubles the frequency and -12 halves it,
            // checked to three decimal places.
            Assert.Equal(440, Note.GetFrequency(0), 3);
            Assert.Equal(880, Note.GetFrequency(12), 3);
            Assert.Equal(220, Note.GetFrequency(-12), 3);

            using var gun = new Gun(startProgram: false);
            // ActionController is built inside the gun's folder, where the COM1 and COM2 links
            // are, and then the directory is set back.
            Directory.SetCurrentDirectory(gun.Folder);
            var controller = new ActionController();
            Directory.SetCurrentDirectory(System.AppContext.BaseDirectory);
            controller.MenuAction(InputAction.LowerMenuButtonClick);
            gun.Shows("<-Start Game", "<-Configuration");
            controller.TimerHours = 5;
            controller.TimerMinutes = 30;
            controller.GoBackToStart();
            gun.Shows(" Welcome to Net-", "duino Laser Tag");
            Assert.Equal(ControllerState._100Start, controller.CurrentState);
            Assert.Equal(1, controller.TimerHours);
            Assert.Equal(0, controller.TimerMinutes);
        }
    }
}
