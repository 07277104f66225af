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
    }
}
