// One test a job of the gun, each through the program as it starts: buttons typed on its input,
// the LCD and the IR link read and written through their pseudo-terminals.
using System.Linq;
using System.Text.RegularExpressions;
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
            // Startup turns the box cursor off and then sets full backlight, 157 being 128 + 10 *
            // 29 / 10.
            Assert.StartsWith("LCD box cursor off\nLCD backlight 157\n", gun.Lcd);
            // D11 leaves the welcome screen for the main menu.
            gun.Press("D11");
            gun.Shows("<-Start Game", "<-Configuration");
        }

        [Fact]
        public void MenusGoDownWithUpperAndLowerAndBackOneLevelWithTrigger()
        {
            using var gun = new Gun();
            gun.Shows(" Welcome to Net-");
            // The first D6 leaves the welcome screen, and the second picks the lower item,
            // Configuration.
            gun.Press("D6", "D6");
            gun.Shows("<-Config Game", "<-Config Gun");
            // Pin3 picks the upper item, Config Game.
            gun.Press("Pin3");
            gun.Shows("<-Set Playr/Team", "<-Set Timer");
            gun.Press("D11");
            gun.Shows("<-Config Game", "<-Config Gun");
            gun.Press("D6");
            gun.Shows("<-Set Brightness", "");
            // D11 goes back one level, so two of them from Config Gun's menu reach the main menu.
            gun.Press("D11", "D11");
            gun.Shows("<-Start Game", "<-Configuration");
        }

        [Fact]
        public void PlayerAndTeamStayWithinTheirRange()
        {
            using var gun = new Gun();
            gun.Shows(" Welcome to Net-");
            // The presses go to the main menu, then Configuration, Config Game, Set Playr/Team and
            // Set Player.
            gun.Press("D6", "D6", "Pin3", "Pin3", "Pin3");
            gun.Shows("<- +    Player1", "<- -");
            // A minus at Player1 keeps it at 1, so the plus gives Player2, which would not show if
            // the minus had reached 0.
            gun.Press("D6", "Pin3");
            gun.Shows("<- +    Player2");
            // Twenty-five pluses from 2 would reach 27, and seeing Player25 after one minus proves
            // the count stopped at 26.
            gun.Press(Enumerable.Repeat("Pin3", 25).ToArray());
            gun.Shows("<- +    Player26");
            gun.Press("D6");
            gun.Shows("<- +    Player25");
            gun.Press("D11");
            gun.Shows("<-Set Player", "<-Set Team");
            gun.Press("D6");
            gun.Shows("<- +      Team1", "<- -");
            gun.Press("D6", "Pin3");
            gun.Shows("<- +      Team2");
            // Three pluses from 2 stop at 4, and the minus then gives 3.
            gun.Press("Pin3", "Pin3", "Pin3");
            gun.Shows("<- +      Team4");
            gun.Press("D6", "D11");
            gun.Shows("<- +      Team3");
            gun.Shows("<-Set Player", "<-Set Team");
        }

        [Fact]
        public void TimerHoursAndMinutesStayWithinTheirRangeAndStartTheGame()
        {
            using var gun = new Gun();
            gun.Shows(" Welcome to Net-");
            // The presses go to the main menu, then Configuration, Config Game and Set Timer.
            gun.Press("D6", "D6", "Pin3", "D6");
            gun.Shows("<-Set Hours", "<-Set Minutes");
            gun.Press("Pin3");
            gun.Shows("<- +    Hours:01", "<- -");
            // Hours go down to 0 but not below it, so two minuses and a plus show 00 and then 01.
            gun.Press("D6", "D6", "Pin3");
            gun.Shows("<- +    Hours:00");
            gun.Shows("<- +    Hours:01");
            // Twenty-four pluses from 1 stop at 24.
            gun.Press(Enumerable.Repeat("Pin3", 24).ToArray());
            gun.Shows("<- +    Hours:24");
            // The minus gives 23, then D11 goes back and D6 picks Set Minutes, which starts at 00.
            gun.Press("D6", "D11", "D6");
            gun.Shows("<- +    Hours:23");
            gun.Shows("<- +  Minutes:00", "<- -");
            gun.Press("D6", "Pin3");
            gun.Shows("<- +  Minutes:01");
            // Fifty-nine pluses from 1 stop at 59.
            gun.Press(Enumerable.Repeat("Pin3", 59).ToArray());
            gun.Shows("<- +  Minutes:59");
            // Four presses of D11 reach the main menu, and Start Game then shows the timer that
            // was set, 23:58.
            gun.Press("D6", "D11", "D11", "D11", "D11", "Pin3");
            gun.Shows("<- +  Minutes:58");
            gun.Shows("<-Yes     Timer:", "<-No       23:58");
        }

        [Fact]
        public void BrightnessStaysWithinItsRangeAndReachesTheLcd()
        {
            using var gun = new Gun();
            gun.Shows(" Welcome to Net-");
            gun.Press("D6", "D6", "D6", "Pin3");
            gun.Shows("<- +          10", "<- -");
            // One plus at 10 leaves it at 10, then eleven minuses stop at 0 before the last plus
            // gives 1.
            gun.Press(new[] { "Pin3" }.Concat(Enumerable.Repeat("D6", 11)).Append("Pin3").ToArray());
            gun.Shows("<- +          0");
            gun.Shows("<- +          1");
            var levels = Regex.Matches(gun.Lcd, "LCD backlight (\\d+)").Select(match => match.Groups[1].Value);
            // Each level L is sent as 128 + L * 29 / 10 in integer arithmetic, so 9 gives 154 and
            // 1 gives 130, and a press at either limit still sends its level again.
            Assert.Equal("157 157 154 151 148 145 142 139 136 133 130 128 128 130", string.Join(" ", levels));
        }

        [Fact]
        public void GameStartsOnYesAndCountsDownEachSecond()
        {
            using var gun = new Gun();
            gun.Shows(" Welcome to Net-");
            // Start Game asks for a yes or no and shows the default timer of one hour.
            gun.Press("D11", "Pin3");
            gun.Shows("<-Yes     Timer:", "<-No       01:00");
            // D6 answers No and returns to the main menu.
            gun.Press("D6");
            gun.Shows("<-Start Game", "<-Configuration");
            gun.Press("Pin3", "Pin3");
            gun.Shows("Timer activated", "Cntdwn: 01:00:00");
            // Once the game runs, the top row counts shots and hits and the countdown drops by one
            // second at each update.
            gun.Shows("Shts:000-Hts:000", "Cntdwn: 00:59:59");
            gun.Shows("Shts:000-Hts:000", "Cntdwn: 00:59:58");
        }

        [Fact]
        public void ShotIsSentSoundedCountedAndReadAsAHitByAnotherGun()
        {
            using var gun = new Gun();
            gun.Shows(" Welcome to Net-");
            gun.Press("D11", "Pin3", "Pin3");
            gun.Shows("Timer activated");
            // During a game D11 is the trigger.
            gun.Press("D11");
            gun.Shows("Shts:001-Hts:000");
            // With player and team never set, the shot carries 0 and 0 and ends in a carriage
            // return and a NUL.
            gun.Until(() => gun.Ir == "HIT;0;0\r\0", "the shot on the IR link");
            Assert.Contains("PWM D5: 3003 Hz\nPWM D5: 2906 Hz\nPWM D5: 2801 Hz\nPWM D5: 2604 Hz\nPWM D5: 2500 Hz\n", gun.Tones);
            // Sending the gun its own shot back counts as a hit and writes one log line.
            gun.Receive(gun.Ir);
            gun.Shows("Shts:001-Hts:001");
            Assert.Equal("HIT;Player0;Team0\n", gun.Log);
        }

        [Fact]
        public void HitIsCountedLoggedAndSounded()
        {
            using var gun = new Gun();
            gun.Shows(" Welcome to Net-");
            gun.Press("D11", "Pin3", "Pin3");
            gun.Shows("Timer activated");
            // The log calls the second field Player and the first Team, so HIT;1;2 is logged as
            // Player2;Team1.
            gun.Receive("HIT;1;2\r");
            gun.Shows("Shts:000-Hts:001");
            gun.Receive("HIT;3;25\r");
            gun.Shows("Shts:000-Hts:002");
            // A whole message followed by the start of another: only the whole one is counted and
            // logged.
            gun.Receive("HIT;4;1\rHIT;");
            gun.Shows("Shts:000-Hts:003");
            // This message, coming after the leftover HIT;, adds no hit and no log line, and the
            // shot below still shows three hits.
            gun.Receive("HIT;x;1\r");
            gun.Press("D11");
            gun.Shows("Shts:001-Hts:003");
            gun.Receive("HIT;2;3\r");
            gun.Shows("Shts:001-Hts:004");
            Assert.Equal("HIT;Player2;Team1\nHIT;Player25;Team3\nHIT;Player1;Team4\nHIT;Player3;Team2\n", gun.Log);
            // The hit tones fall from 2000 Hz to 600 Hz.
            gun.Until(() => gun.Tones.Contains("PWM D5: 2000 Hz\nPWM D5: 1000 Hz\nPWM D5: 900 Hz\nPWM D5: 600 Hz\n"), "the hit tones");
        }

        [Fact]
        public void GameEndsAtZeroShowingShotsAndHitsThenReturnsToMainMenuAndTheNextGameCountsFromZero()
        {
            using var gun = new Gun();
            gun.Shows(" Welcome to Net-");
            // Lowers the hours from 1 to 0 and opens the minutes, which stay at 0.
            gun.Press("D6", "D6", "Pin3", "D6", "Pin3", "D6");
            gun.Shows("<- +    Hours:00");
            gun.Press("D11", "D11", "D11", "D11", "Pin3", "Pin3");
            // With no time set, the countdown is already 00:00:00, and the hit received next is
            // still counted while the bottom row says the game has ended.
            gun.Shows("Timer activated", "Cntdwn: 00:00:00");
            gun.Receive("HIT;1;2\r");
            gun.Shows("Shts:000-Hts:001", "Game has ended!");
            // D6 leaves the ended game for the main menu.
            gun.Press("D6");
            gun.Shows("<-Start Game", "<-Configuration");
            gun.Press("Pin3", "Pin3");
            // The next game starts again from zero shots and zero hits.
            gun.Shows("Shts:000-Hts:000", "Game has ended!");
        }
    }
}
