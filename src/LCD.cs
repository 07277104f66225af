/*
 * Drives a serial character LCD module: 0xFE starts a display command (clear, box cursor, cursor
 * position, with row 2 at address 0x40) and 0x7C a backlight level from 128 (off) to 157 (full).
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;

namespace NetduinoLaserGame
{
    public class LCD
    {
        private readonly SerialPort _serialPort;
        private int _maxBrightness = 10;

        public enum DisplayType
        {
            C16L2
        }

        public enum Status
        {
            Off, On
        }

        /// <summary>
        /// Backlight level from 0 to 10; setting it also sets the display to that level
        /// </summary>
        public int MaxBrightness
        {
            get { return _maxBrightness; }
            set
            {
                _maxBrightness = value;
                SetBrightness(value);
            }
        }

        public LCD(string portName, DisplayType type)
        {
            _serialPort = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One);
            _serialPort.Open();
        }

        public void SetBlinkingBoxCursor(Status status)
        {
            Write(new byte[2] { 0xFE, (byte)(status == Status.On ? 0x0D : 0x0C) });
        }

        /// <param name="level">Backlight level from 0 to 10</param>
        public void SetBrightness(int level)
        {
            Write(new byte[2] { 0x7C, (byte)(128 + level * 29 / 10) });
        }

        public void ClearDisplay()
        {
            Write(new byte[2] { 0xFE, 0x01 });
        }

        /// <summary>
        /// Writes line i at the start of display row i, in one write so that threads don't mix them
        /// </summary>
        public void WriteLines(string[] lines)
        {
            var data = new List<byte>();
            for (int i = 0; i < lines.Length; i++)
            {
                data.Add(0xFE);
                data.Add((byte)(0x80 + i * 0x40));
                data.AddRange(Encoding.ASCII.GetBytes(lines[i]));
            }
            Write(data.ToArray());
        }

        private void Write(byte[] data)
        {
            _serialPort.Write(data, 0, data.Length);
        }
    }
}
