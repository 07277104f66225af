/*
 * Wires the board's three buttons to the ActionController and runs the game countdown. Click and
 * hold events from every button go to one handler each, which turns the button into an InputAction
 * for MenuAction; hold feedback flashes the LCD. A separate thread polls the controller's state
 * and, during a game, decrements its timer about once per second, redraws the countdown and
 * finally sends TimerDone. The main thread only blinks LED1.
 */
using System.Threading;
using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;
using SecretLabs.NETMF.Hardware;
using SecretLabs.NETMF.Hardware.NetduinoPlus;
using NetduinoLaserGame.UART;
using NetduinoLaserGame;
using NetduinoLaserGame.Buttons;

namespace NetduinoLaserGame
{
    public class Program
    {
        static OutputPort _led1 = new OutputPort(Pins.GPIO_PIN_D12, false);
        static OutputPort _led2 = new OutputPort(Pins.GPIO_PIN_D13, false);
        /// <summary>
        /// Every button uses a pull-up and interrupts on both edges, so BaseButton sees both press
        /// and release.
        /// </summary>
        static BaseButton _prototypeBoardButton = new BaseButton(Pins.GPIO_PIN_D11, Port.ResistorMode.PullUp,
            Port.InterruptMode.InterruptEdgeBoth, ButtonName.ProtoShieldButton, false);
        static BaseButton _lowerMenuButton = new BaseButton(Pins.GPIO_PIN_D6, Port.ResistorMode.PullUp,
            Port.InterruptMode.InterruptEdgeBoth, ButtonName.LCDLower, false);
        static BaseButton _upperMenuButton = new BaseButton(Cpu.Pin.GPIO_Pin3, Port.ResistorMode.PullUp,
            Port.InterruptMode.InterruptEdgeBoth, ButtonName.LCDUpper, false);

        static ActionController _actionController = new ActionController();

        public static void Main()
        {
            _prototypeBoardButton.buttonClicked += ButtonClickedEventHandler;
            _prototypeBoardButton.buttonHold += ButtonHoldEventHandler;
            _prototypeBoardButton.buttonHoldFeedback += ButtonHoldFeedbackEventHandler;          

            _upperMenuButton.buttonClicked += ButtonClickedEventHandler;
            _upperMenuButton.buttonHold += ButtonHoldEventHandler;
            _upperMenuButton.buttonHoldFeedback += ButtonHoldFeedbackEventHandler;
            
            _lowerMenuButton.buttonClicked += ButtonClickedEventHandler;
            _lowerMenuButton.buttonHold += ButtonHoldEventHandler;
            _lowerMenuButton.buttonHoldFeedback += ButtonHoldFeedbackEventHandler;

            // The countdown runs on its own thread, so its sleeps do not block button handling or
            // the LED loop.
            Thread timerThread = new Thread(TimerRunning);
            timerThread.Start();

            // Blinks LED1 at 1 Hz (500 ms on, 500 ms off) and keeps Main from returning.
            while (true)
            {
                _led1.Write(true);
                Thread.Sleep(500);
                _led1.Write(false);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// General event for handling button click
        /// </summary>
        /// <param name="name">Button name</param>
        static void ButtonClickedEventHandler(ButtonName name)
        {
            switch (name)
            {
                case ButtonName.ProtoShieldButton:
                    _actionController.MenuAction(InputAction.TriggerButtonClick);
                    break;
                case ButtonName.LCDLower:
                    _actionController.MenuAction(InputAction.LowerMenuButtonClick);
                    break;
                case ButtonName.LCDUpper:
                    _actionController.MenuAction(InputAction.UpperMenuButtonClick);
                    break;
                case ButtonName.GunTrigger:
                    _actionController.MenuAction(InputAction.TriggerButtonClick);
                    break;
            }
        }

        /// <summary>
        /// General event for handling button hold
        /// </summary>
        /// <param name="name">Button name</param>
        static void ButtonHoldEventHandler(ButtonName name)
        {
            // MenuAction acts on hold actions only in the _100Start and _312TimerDone states,
            // where any action goes to the main menu; every other state ignores them.
            switch (name)
            {
                case ButtonName.ProtoShieldButton:
                    _actionController.MenuAction(InputAction.TriggerButtonHold);
                    break;
                case ButtonName.LCDLower:
                    _actionController.MenuAction(InputAction.LowerMenuButtonHold);
                    break;
                case ButtonName.LCDUpper:
                    _actionController.MenuAction(InputAction.UpperMenuButtonHold);
                    break;
                case ButtonName.GunTrigger:
                    _actionController.MenuAction(InputAction.TriggerButtonHold);
                    break;
            }
        }

        /// <summary>
        /// Handle button hold feedback
        /// </summary>
        /// <param name="name">Button name</param>
        static void ButtonHoldFeedbackEventHandler(ButtonName name)
        {
            _actionController.ButtonHoldFeedBackAction();
        }

        /// <summary>
        /// Game timer - controls countdown during the game
        /// </summary>
        private static void TimerRunning()
        {
            while (true)
            {
                // Idle poll: every 200 ms, checks whether ActivateTimer has put the controller
                // into the game state.
                Thread.Sleep(200);

                while (_actionController.CurrentState == ControllerState._311TimerActivated)
                {                   
                    // One countdown tick every 984 ms.
                    Thread.Sleep(984);
                    // The zero check comes before the decrement, so 00:00:00 stays on screen for
                    // one tick before the loop ends.
                    if (_actionController.TimerHours == 0 && _actionController.TimerMinutes == 0 && _actionController.TimerSeconds == 0)
                    {
                        break;
                    }
                    
                    // Borrowing: at 00:00 minutes and seconds, an hour is taken and minutes become
                    // 60. The next check then borrows a minute (59) and sets seconds to 60, and
                    // the decrement makes it 59, so 01:00:00 becomes 00:59:59.
                    if (_actionController.TimerMinutes == 0 && _actionController.TimerSeconds == 0)
                    {
                        _actionController.TimerHours -= 1;
                        _actionController.TimerMinutes = 60;
                    }
                    
                    if (_actionController.TimerSeconds == 0)
                    {
                        _actionController.TimerMinutes -= 1;
                        _actionController.TimerSeconds = 60;
                    }
                    _actionController.TimerSeconds -= 1;
                    _actionController.UpdateTimerText();
                }

                // TimerDone is sent only if the count ran out while still in the game state.
                // MenuAction then shows the summary and leaves _311TimerActivated, so this thread
                // returns to idle polling.
                if (_actionController.CurrentState == ControllerState._311TimerActivated)
                {
                    _actionController.MenuAction(InputAction.TimerDone);
                }
            }
        }
    }
}
