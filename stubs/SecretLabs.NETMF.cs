/*
 * Stand-in for the Netduino Plus libraries (SecretLabs.NETMF.Hardware, .NetduinoPlus and .IO), with
 * only the members that the gun controller calls. The buzzer can't be heard here, so PWM writes each
 * tone on standard error; the SD card is the program's working folder, so mounting does nothing.
 */
using System;
using Microsoft.SPOT.Hardware;

namespace SecretLabs.NETMF.Hardware
{
    public class PWM
    {
        private readonly Cpu.Pin _pin;

        public PWM(Cpu.Pin pin)
        {
            _pin = pin;
        }

        public void SetDutyCycle(uint dutyCycle)
        {
        }

        /// <param name="period">Period of the tone in microseconds</param>
        public void SetPulse(uint period, uint duration)
        {
            Console.Error.WriteLine("PWM " + NetduinoPlus.Pins.Name(_pin) + ": " + 1000000 / period + " Hz");
        }
    }
}

namespace SecretLabs.NETMF.Hardware.NetduinoPlus
{
    // The header's digital pins, numbered 100 + their D number so that they differ from Cpu.Pin's.
    public static class Pins
    {
        public const Cpu.Pin GPIO_PIN_D5 = (Cpu.Pin)105;
        public const Cpu.Pin GPIO_PIN_D6 = (Cpu.Pin)106;
        public const Cpu.Pin GPIO_PIN_D11 = (Cpu.Pin)111;
        public const Cpu.Pin GPIO_PIN_D12 = (Cpu.Pin)112;
        public const Cpu.Pin GPIO_PIN_D13 = (Cpu.Pin)113;

        // The name a user types for a pin: D11 for GPIO_PIN_D11, Pin3 for Cpu.Pin.GPIO_Pin3.
        internal static string Name(Cpu.Pin pin)
        {
            return (int)pin > 100 ? "D" + ((int)pin - 100) : "Pin" + (int)pin;
        }
    }
}

namespace SecretLabs.NETMF.IO
{
    public static class StorageDevice
    {
        public static void MountSD(string name, SPI.SPI_module module, Cpu.Pin chipSelect)
        {
        }

        public static void Unmount(string name)
        {
        }
    }
}
