using System;
using System.Threading;
using Microsoft.SPOT.Hardware;
using SecretLabs.NETMF.Hardware;


namespace NetduinoLaserGame.SOUND
{
    public class Piezo_Buzzer
    {
        private Thread _player;
        private uint[] _notes;
        private uint[] _durations;
        private uint _repeat;
        private PWM _pwm;
        private uint _pow = 0;

        /// <summary>
        /// Instantiate a Piezo_Buzzer object
        /// </summary>
        /// <param name="pin">Cpu.Pin connecting to the buzzer</param>
        public Piezo_Buzzer(Cpu.Pin pin)
        {
            _pwm = new PWM(pin);
        }

        /// <summary>
        /// Play a single note
        /// </summary>
        /// <param name="frequencyInHertz">Note frequency</param>
        /// <param name="durationMilliseconds">Time duration</param>
        public void PlayNote(uint frequencyInHertz, uint durationMilliseconds, int sleepAfter)
        {
            if (frequencyInHertz != 0)
            {
                _pwm.SetDutyCycle(50);
                uint period = 1000000 / frequencyInHertz;
                double dutyPeriod = 0.95 * period;
                uint adjustedDuration = (uint)(durationMilliseconds <= dutyPeriod ? durationMilliseconds : dutyPeriod);
                _pwm.SetPulse(period, adjustedDuration);
            }
            Thread.Sleep((int)durationMilliseconds);
            _pwm.SetDutyCycle(0);
            Thread.Sleep(sleepAfter);
        }

        /// <summary>
        /// Play a song
        /// </summary>
        /// <param name="freq">Array containing notes</param>
        /// <param name="durations">Array containing durations for each note</param>
        /// <param name="repeat">Number of times to repeat song</param>
        public void PlayArray(uint[] freq, uint[] durations, uint repeat)
        {
            if (freq.Length == durations.Length)
            {
                _notes = freq;
                _durations = durations;
                _repeat = repeat;
                _player = new Thread(PlayList);
                _player.Start();
            }
        }

        private void PlayList()
        {
            if (_repeat == 0)
                _repeat = 1;
            for (uint j = 0; j < _repeat; j++)
            {
                for (int i = 0; i < _notes.Length; i++)
                    PlayNote(_notes[i], _durations[i], 50);
            }
        }

        public uint Power
        {
            get { return _pow; }
           
            set
            {
                _pow = value;
            }
            
        }

        /// <summary>
        /// Gets information about whether the song is completed or not
        /// </summary>
        public Thread Player
        {
            get { return _player; }
        }
    }
}
