/*
 * Turns the interrupts from one input pin into click and hold events for a named button.
 * Interrupts are taken in turn as press and release. A press records its time and, when holds are
 * enabled, starts a thread that raises buttonHold after about 300 ms. A release aborts that thread
 * if it is still running and, more than 15 ms after the press, raises buttonClicked.
 */
using System;
using System.Threading;
using Microsoft.SPOT.Hardware;

namespace NetduinoLaserGame.Buttons
{
    internal class BaseButton
    {
        public ButtonName _name;
        private InterruptPort _button;
        bool _buttonGoingUp = false;
        private DateTime _timeStampButtonDown;
        public event ButtonClicked buttonClicked;
        public event ButtonHold buttonHold;
        public event ButtonHoldFeedback buttonHoldFeedback;
        private ThreadStart _buttonTimerJob;
        private Thread _buttonPressedThread;
        private bool _enableHold;
        private bool _showButtonHoldLED = true;
        private object _lockObject = new object();


        public BaseButton(Cpu.Pin pin, Port.ResistorMode resistorMode, Port.InterruptMode interruptMode,
                            ButtonName name, bool EnableHold = true)
        {
            _name = name;
            _enableHold = EnableHold;
            if (_enableHold)
                //This job detects a button hold
                _buttonTimerJob = ButtonTimer;

            // The second argument turns on the glitch filter. Each press and each release must
            // give exactly one interrupt, because the handler tells them apart only by taking
            // turns.
            _button = new InterruptPort(pin, true, resistorMode, interruptMode);
            _button.OnInterrupt += button_OnInterrupt;
        }

        private void button_OnInterrupt(uint data1, uint data2, DateTime time)
        {
            _button.ClearInterrupt();
            // The lock keeps the press flag, the press time and the hold thread in step if
            // interrupts overlap.
            lock (_lockObject)
            {
                if (!_buttonGoingUp)
                {
                    //begin job
                    _buttonGoingUp = true;
                    _timeStampButtonDown = time;
                    if (_enableHold)
                    {
                        _buttonPressedThread = new Thread(_buttonTimerJob);
                        _buttonPressedThread.Start();
                    }
                }
                else
                {
                    //end job
                    _showButtonHoldLED = false;
                    _buttonGoingUp = false;
                    if (_enableHold && _buttonPressedThread != null && _buttonPressedThread.IsAlive)
                        _buttonPressedThread.Abort();
                    // A release 15 ms or less after the press raises no click, so contact bounce
                    // raises no event. A later release raises a click even after a hold was
                    // reported.
                    if (time.Subtract(_timeStampButtonDown).Ticks / TimeSpan.TicksPerMillisecond > 15)
                    {
                        buttonClicked(_name);
                    }
                }
            }
        }

        private void ButtonTimer()
        {
            var i = 0;
            // Thirty 10 ms sleeps, about 300 ms in all, and buttonHold fires once on the last
            // pass.
            while (i < 30)
            {
                i++;
                Thread.Sleep(10);
                if (i > 29)
                {
                    buttonHold(_name);
                }
            }
        }
    }
}
