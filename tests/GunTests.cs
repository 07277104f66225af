// One test a job of the gun, each through the program as it starts: buttons typed on its input,
// the LCD and the IR link read and written through their pseudo-terminals.
using Xunit;

namespace NetduinoLaserGame.Tests
{
    public class GunTests
    {
        [Fact]
        public void StartUpSetsUpTheLcdAndShowsWelcomeThenMainMenu()
        {
            using var gun = new Gun();
            gun.Shows(" Welcome to Net-", "duino Laser Tag");
            Assert.StartsWith("LCD box cursor off\nLCD backlight 157\n", gun.Lcd);
            gun.Press("D11");
            gun.Shows("<-Start Game", "<-Configuration");
        }

        [Fact]
        public void ShotIsSentSoundedCountedAndReadAsAHitByAnotherGun()
        {
            using var gun = new Gun();
            gun.Shows(" Welcome to Net-");
            gun.Press("D11", "Pin3", "Pin3");
            gun.Shows("Timer activated");
            gun.Press("D11");
            gun.Shows("Shts:001-Hts:000");
            gun.Until(() => gun.Ir == "HIT;0;0\r\0", "the shot on the IR link");
            Assert.Contains("PWM D5: 3003 Hz\nPWM D5: 2906 Hz\nPWM D5: 2801 Hz\nPWM D5: 2604 Hz\nPWM D5: 2500 Hz\n", gun.Tones);
            gun.Receive(gun.Ir);
            gun.Shows("Shts:001-Hts:001");
            Assert.Equal("HIT;Player0;Team0\n", gun.Log);
        }
    }
}
