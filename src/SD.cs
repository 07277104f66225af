/*
 * Appends one line per hit to \SD\game.log, mounting the card on SPI1 with chip select on pin 8
 * before each write and unmounting it afterwards.
 */
using System.IO;
using Microsoft.SPOT.Hardware;
using SecretLabs.NETMF.IO;


namespace NetduinoLaserGame
{
    class SD
    {
        public void WritePlayerHit(PlayerNumber player, PlayerTeam team)
        {
            StorageDevice.MountSD("SD", SPI.SPI_module.SPI1, Cpu.Pin.GPIO_Pin8);
            FileStream fs;
            // Opens in Append mode when the log exists and creates it otherwise.
            if (File.Exists(@"\SD\game.log"))
            {
                fs = new FileStream(@"\SD\game.log", FileMode.Append);
            }
            else
            {
                fs = new FileStream(@"\SD\game.log", FileMode.Create);
            }
            StreamWriter sw = new StreamWriter(fs);
            // Line format 'HIT;Player<n>;Team<n>' uses raw enum values and lists the player before
            // the team.
            sw.WriteLine("HIT;Player" + (int)player + ";Team"+(int)team);
            sw.Close();
            fs.Close();
            StorageDevice.Unmount("SD");
        }
    }
}
