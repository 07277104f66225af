/*
 * Sends and receives text messages over a serial link to an IR module at 1200 baud, 8 data bits,
 * no parity and one stop bit. Write(string) adds a carriage return and a zero byte to the UTF-8
 * text, and pin 12 is held high around the send. Incoming bytes are scanned for a carriage return.
 * If the text before it contains 'HIT' and splits into exactly three ';' fields, playerHit is
 * raised with the team and player numbers.
 */
using Microsoft.SPOT.Hardware;
using System.IO.Ports;
using System;
using System.Threading;

namespace NetduinoLaserGame.UART
{
    class IRTransceiver
    {
        private const int _bufferMax = 100;
        private byte[] _buffer = new byte[_bufferMax];
        private readonly SerialPort _serialPort;
        private string _receivedData;
        private OutputPort _trigger = new OutputPort(Cpu.Pin.GPIO_Pin12, false);
        public event HitEvent playerHit;

        public IRTransceiver(string portName)
        {
            _serialPort = new SerialPort(portName, 1200, Parity.None, 8, StopBits.One);
            // Reads in the receive handler give up after 10 ms.
            _serialPort.ReadTimeout = 10;
            _serialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(serialPortDataReceived);
            Open();
        }

        void serialPortDataReceived(object Sender, SerialDataReceivedEventArgs args)
        {
            // The lock stops two receive events from using the shared buffer at the same time.
            lock (this._buffer)
            {
                int readBytes = 0;
                try
                {
                    // Reads at most 100 bytes. A failed read is swallowed and leaves readBytes at
                    // 0, so nothing is parsed.
                    readBytes = this._serialPort.Read(this._buffer, 0, _bufferMax);
                }
                catch (Exception)
                {
                }

                for (int i = 0; i < readBytes; i++)
                {
                    // Only the first carriage return (13) in this read ends a message. The text
                    // before it is decoded and the loop then stops, so later bytes, such as the
                    // zero byte Write sends, are not examined.
                    if (this._buffer[i] == 13)
                    {
                        this._buffer[i] = 0x00;
                        _receivedData = new String(System.Text.Encoding.UTF8.GetChars(_buffer, 0, i));
                        if (_receivedData.IndexOf("HIT", 0) >= 0)
                        {
                            var data = _receivedData.Split(';');
                            short team, player;
                            // 'HIT;2;5' gives team 2 and player 5. Text without exactly three
                            // fields or with non-numeric values is ignored, as is every message
                            // while no handler is subscribed.
                            if (data.Length == 3 && Int16.TryParse(data[1], out team) && Int16.TryParse(data[2], out player) && playerHit != null)
                            {
                                playerHit.Invoke((PlayerTeam)team, (PlayerNumber)player);
                            }
                        }
                        break;
                    }
                }
            }
        }

        public void Open()
        {
            if (!this._serialPort.IsOpen)
                this._serialPort.Open();
        }

        public void Close()
        {
            if (this._serialPort.IsOpen)
                this._serialPort.Close();
        }

        public void Write(byte buffer)
        {
            byte[] buf = new byte[1] { buffer };
            this.Write(buf);
        }

        public void Write(byte[] buffer)
        {
            this._serialPort.Write(buffer, 0, buffer.Length);
        }

        public void Write(char character)
        {
            this.Write((byte)character);
        }

        public void Write(string text)
        {
            var utf8 = new System.Text.UTF8Encoding();
            byte[] dataToSend = utf8.GetBytes(text);

            byte[] lineDeliminator;
            byte[] data;

            lineDeliminator = new byte[2] { 13, 0 };
            data = new byte[dataToSend.Length + 2];
            System.Array.Copy(dataToSend, 0, data, 0, dataToSend.Length);
            System.Array.Copy(lineDeliminator, 0, data, dataToSend.Length, 2);

            // Pin 12 goes high before sending and stays high for 100 ms after the write call.
            _trigger.Write(true);
            this._serialPort.Write(data, 0, data.Length);
            Thread.Sleep(100);
            _trigger.Write(false);
        }
    }
}
