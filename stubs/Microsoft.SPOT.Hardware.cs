/*
 * Stand-in for the board's Microsoft.SPOT.Hardware library, with only the members that the gun
 * controller calls. The buttons' input pins are read from this program's standard input: a line
 * naming a pin (D11, D6, Pin3) presses that button and releases it 50 ms later.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SecretLabs.NETMF.Hardware.NetduinoPlus;

namespace Microsoft.SPOT.Hardware
{
    public delegate void NativeEventHandler(uint data1, uint data2, DateTime time);

    public static class Cpu
    {
        public enum Pin { GPIO_Pin3 = 3, GPIO_Pin8 = 8, GPIO_Pin12 = 12 }
    }

    public class Port
    {
        public enum ResistorMode { PullUp }

        public enum InterruptMode { InterruptEdgeBoth }
    }

    public class SPI
    {
        public enum SPI_module { SPI1 }
    }

    public class OutputPort
    {
        private bool _state;

        public OutputPort(Cpu.Pin pin, bool initialState)
        {
            _state = initialState;
        }

        /// <summary>
        /// This stub only keeps the value, while on the board NETMF's OutputPort drives the pin to
        /// that level.
        /// </summary>
        public void Write(bool state)
        {
            _state = state;
        }
    }

    public class InterruptPort
    {
        private static readonly List<InterruptPort> _ports = new List<InterruptPort>();
        private readonly Cpu.Pin _pin;
        public event NativeEventHandler OnInterrupt;

        /// <summary>
        /// The glitch filter, resistor mode and interrupt mode are ignored here, and every press
        /// fires both edges whatever the mode.
        /// </summary>
        public InterruptPort(Cpu.Pin pin, bool glitchFilter, Port.ResistorMode resistorMode, Port.InterruptMode interruptMode)
        {
            _pin = pin;
            lock (_ports)
            {
                if (_ports.Count == 0)
                    new Thread(ReadButtons) { IsBackground = true }.Start();
                _ports.Add(this);
            }
        }

        public void ClearInterrupt()
        {
        }

        private static void ReadButtons()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                InterruptPort[] ports;
                lock (_ports)
                    ports = _ports.ToArray();
                foreach (var port in ports)
                {
                    if (!string.Equals(Pins.Name(port._pin), line.Trim(), StringComparison.OrdinalIgnoreCase))
                        continue;
                    port.OnInterrupt?.Invoke((uint)port._pin, 0, DateTime.Now);
                    Thread.Sleep(50);
                    port.OnInterrupt?.Invoke((uint)port._pin, 1, DateTime.Now);
                }
            }
        }
    }
}
