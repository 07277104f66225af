/*
 * Runs the gun's menus and game logic as a state machine. Each button or timer event enters
 * MenuAction, which picks a handler from the current ControllerState and the action. Most handlers
 * set the next state and return two short lines, and MenuAction writes them to the two-line LCD.
 * The Set* handlers change player, team, timer and brightness, each clamped to a fixed range. In a
 * game, Shoot sends a HIT message through the IR transceiver and counts shots, while hits arrive
 * on the transceiver's playerHit event and are counted, logged to the SD card and sounded.
 * Program's countdown thread also reads and writes the timer fields and CurrentState.
 */
using NetduinoLaserGame.UART;
using NetduinoLaserGame.SOUND;
using SecretLabs.NETMF.Hardware.NetduinoPlus;
using Microsoft.SPOT.Hardware;
using System.Threading;

namespace NetduinoLaserGame
{
    public class ActionController
    {
        /// <summary>
        /// The LCD on COM2 and the IR transceiver on COM1 are created as field initializers, so
        /// both serial ports exist before the constructor body configures them and subscribes to
        /// hits.
        /// </summary>
        private LCD _lcd = new LCD("COM2", LCD.DisplayType.C16L2);
        private IRTransceiver _irTransceiver = new IRTransceiver("COM1");
        /// <summary>
        /// Decides how MenuAction reacts to input. Each screen method sets it before returning its
        /// text, and Program's countdown thread polls it through CurrentState to know when a game
        /// is running.
        /// </summary>
        private ControllerState _currentState;
        /// <summary>
        /// Countdown value split into hours, minutes and seconds. The Set* methods keep hours in
        /// 0..24 and minutes in 0..59, and Program's timer thread decrements all three through the
        /// public properties.
        /// </summary>
        private int _timerHours;
        private int _timerMinutes;
        private int _timerSeconds;
        /// <summary>
        /// Per-game counters: ActivateTimer zeroes both, Shoot increments _shots and
        /// HandlePlayerHit increments _hits. They are displayed padded to three digits.
        /// </summary>
        private int _shots;
        private int _hits;
        private SD _sdCard = new SD();
        private Piezo_Buzzer _buzzer = new Piezo_Buzzer(Pins.GPIO_PIN_D5);
        /// <summary>
        /// Player and team are sent in every HIT message. SetPlayer keeps _player between Player1
        /// and Player26, and SetTeam keeps _team between Team1 and Team4.
        /// </summary>
        private PlayerNumber _player = PlayerNumber.Player1;
        private PlayerTeam _team = PlayerTeam.Team1;

        public ControllerState CurrentState { get { return _currentState; } }

        /// <summary>
        /// The setters do no range check; Program's countdown thread writes these directly while
        /// borrowing from minutes and hours.
        /// </summary>
        public int TimerHours { get { return _timerHours; } set { _timerHours = value; } }

        public int TimerMinutes { get { return _timerMinutes; } set { _timerMinutes = value; } }

        public int TimerSeconds { get { return _timerSeconds; } set { _timerSeconds = value; } }

        public PlayerNumber Player { get { return _player; } set { _player = value; } }

        public PlayerTeam Team { get { return _team; } set { _team = value; } }

        /// <summary>
        /// Turns the cursor off, applies the stored maximum brightness and subscribes to incoming
        /// hits. It then shows the welcome screen, which also enters the _100Start state with a
        /// 01:00 timer.
        /// </summary>
        public ActionController()
        {
            // The 0 hours assigned here is replaced by 1 when ShowWelcomeScreen runs at the end of
            // the constructor.
            _timerMinutes = 0;
            _timerHours = 0;
            _shots = 0;
            _hits = 0;
            _lcd.SetBlinkingBoxCursor(LCD.Status.Off);
            _lcd.SetBrightness(_lcd.MaxBrightness);
            // HandlePlayerHit is raised from the transceiver's serial receive handler, not from
            // the button handlers.
            _irTransceiver.playerHit += HandlePlayerHit;
            SendTextToLCD(ShowWelcomeScreen(), true);
        }

        /// <summary>
        /// Takes actions associated with menu control
        /// </summary>
        /// <param name="action">Inputed action made by player</param>
        public void MenuAction(InputAction action)
        {
            // Both lines start empty, so an action with no case below leaves the screen and the
            // state unchanged; the check after the switch relies on this.
            string[] textToSend = new string[2] { "", "" };

            switch (_currentState)
            {
                // _100Start and _312TimerDone react to any action, including holds and TimerDone,
                // by going to the main menu.
                case ControllerState._100Start:
                    textToSend = EnteringMainMenu();
                    break;
                // The '<-' on each menu line points at the button that selects it: upper opens the
                // timer confirmation for a new game, and lower opens configuration.
                case ControllerState._200MainMenu:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = ConfirmTimer();
                    else if (action == InputAction.LowerMenuButtonClick)
                        textToSend = ShowConfiguration();
                    break;
                case ControllerState._300StartGame:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = ConfirmTimer();
                    break;
                case ControllerState._310SetTimerConfirm:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = ActivateTimer();
                    else if (action == InputAction.LowerMenuButtonClick)
                        textToSend = EnteringMainMenu();
                    break;
                // During a game only the trigger and the countdown's TimerDone are handled, so the
                // menu buttons do nothing until the game ends.
                case ControllerState._311TimerActivated:
                    if (action == InputAction.TriggerButtonClick)
                        textToSend = Shoot();
                    else if (action == InputAction.TimerDone)
                    {
                        textToSend = TimerDone();
                    }
                    break;
                case ControllerState._312TimerDone:
                    textToSend = EnteringMainMenu();
                    break;
                // In the configuration screens the trigger acts as 'back', returning one level up
                // the menu tree.
                case ControllerState._400Configuration:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = ShowGameConfiguration();
                    else if (action == InputAction.LowerMenuButtonClick)
                        textToSend = ShowGunConfiguration();
                    else if (action == InputAction.TriggerButtonClick)
                        textToSend= EnteringMainMenu();
                    break;
                case ControllerState._410ConfigGame:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = ShowPlayerAndTeamConfiguration();
                    if (action == InputAction.LowerMenuButtonClick)
                        textToSend = ShowTimerConfiguration();
                    else if (action == InputAction.TriggerButtonClick)
                        textToSend = ShowConfiguration();
                    break;
                // Entering a Set* screen passes false, 0, so the current value is only displayed.
                // Later upper and lower clicks in that screen pass +1 and -1 to change it.
                case ControllerState._411SetPlayerAndTeam:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = SetPlayer(false, 0);
                    else if (action == InputAction.LowerMenuButtonClick)
                        textToSend = SetTeam(false, 0);
                    else if (action == InputAction.TriggerButtonClick)
                        textToSend = ShowGameConfiguration();
                    break;
                case ControllerState._413SetTeam:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = SetTeam(true, 1);
                    else if (action == InputAction.LowerMenuButtonClick)
                        textToSend = SetTeam(true, -1);
                    else if (action == InputAction.TriggerButtonClick)
                        textToSend = ShowPlayerAndTeamConfiguration();
                    break;
                case ControllerState._412SetPlayer:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = SetPlayer(true, 1);
                    else if (action == InputAction.LowerMenuButtonClick)
                        textToSend = SetPlayer(true, -1);
                    else if (action == InputAction.TriggerButtonClick)
                        textToSend = ShowPlayerAndTeamConfiguration();
                    break;
                case ControllerState._415TimerConfiguration:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = SetTimerHours(false, 0);
                    if (action == InputAction.LowerMenuButtonClick)
                        textToSend = SetTimerMinutes(false, 0);
                    else if (action == InputAction.TriggerButtonClick)
                        textToSend = ShowGameConfiguration();
                    break;
                case ControllerState._416SetTimerHours:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = SetTimerHours(true, 1);
                    else if (action == InputAction.LowerMenuButtonClick)
                        textToSend = SetTimerHours(true, -1);
                    else if (action == InputAction.TriggerButtonClick)
                        textToSend = ShowTimerConfiguration();
                    break;
                case ControllerState._417SetTimerMinutes:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = SetTimerMinutes(true, 1);
                    else if (action == InputAction.LowerMenuButtonClick)
                        textToSend = SetTimerMinutes(true, -1);
                    else if (action == InputAction.TriggerButtonClick)
                        textToSend = ShowTimerConfiguration();
                    break;
                case ControllerState._420ConfigGun:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = SetBrightness(false, 0);
                    else if (action == InputAction.TriggerButtonClick)
                        textToSend = ShowConfiguration();
                    break;
                case ControllerState._421SetBrightness:
                    if (action == InputAction.UpperMenuButtonClick)
                        textToSend = SetBrightness(true, 1);
                    else if (action == InputAction.LowerMenuButtonClick)
                        textToSend = SetBrightness(true, -1);
                    else if (action == InputAction.TriggerButtonClick)
                        textToSend = ShowGunConfiguration();
                    break;
            }

            // The display is cleared and redrawn only when a handler returned text. For example, a
            // LowerMenuButtonClick in _300StartGame returns nothing and the screen stays.
            if (textToSend[0].Length > 0 || textToSend[1].Length > 0)
                SendTextToLCD(textToSend, true);
        }

        /// <summary>
        /// Show the welcome screen
        /// </summary>
        private string[] ShowWelcomeScreen()
        {
            // Each return to the welcome screen resets the game timer to the default of 1 hour 0
            // minutes.
            _currentState = ControllerState._100Start;
            _timerMinutes = 0;
            _timerHours = 1;

            // Each LCD line holds 16 characters, so the greeting is split across both lines; the
            // other screens keep to the same width.
            return new string[2] { " Welcome to Net-", "duino Laser Tag" };
        }

        /// <summary>
        /// Entering the main menu state
        /// </summary>
        private string[] EnteringMainMenu()
        {
            _currentState = ControllerState._200MainMenu;
            return new string[2] { "<-Start Game", "<-Configuration" };
        }

        /// <summary>
        /// Show the configuration menu
        /// </summary>
        private string[] ShowConfiguration()
        {
            _currentState = ControllerState._400Configuration;
            return new string[2] { "<-Config Game", "<-Config Gun" };
        }

        /// <summary>
        /// Shows the settings for the gun
        /// </summary>
        private string[] ShowGunConfiguration()
        {
            _currentState = ControllerState._420ConfigGun;
            return new string[2] { "<-Set Brightness", "" };
        }

        /// <summary>
        /// Shows the settings for the game
        /// </summary>
        private string[] ShowGameConfiguration()
        {
            _currentState = ControllerState._410ConfigGame;
            return new string[2] { "<-Set Playr/Team", "<-Set Timer" };
        }

        /// <summary>
        /// Shows the set player and team menu
        /// </summary>
        private string[] ShowPlayerAndTeamConfiguration()
        {
             _currentState = ControllerState._411SetPlayerAndTeam;
             return new string[2] { "<-Set Player", "<-Set Team" };
        }

        /// <summary>
        /// Sets the player number in game
        /// </summary>
        /// <param name="setPlayer">Is the value supposed to be increased?</param>
        /// <param name="changeValue">Changing amount, should be -1 or 1</param>
        private string[] SetPlayer(bool setPlayer, int changeValue)
        {
            _currentState = ControllerState._412SetPlayer;

            if (setPlayer)
            {
                // Saturating step: +1 at Player26 or -1 at Player1 keeps the value, otherwise the
                // enum moves by changeValue. For example, an upper click at Player26 stays at
                // Player26.
                if (_player == PlayerNumber.Player26 && changeValue > 0)
                    _player = PlayerNumber.Player26;
                else if (_player == PlayerNumber.Player1 && changeValue < 0)
                    _player = PlayerNumber.Player1;
                else
                    _player = _player + changeValue;
            }

            // The number shown is the enum's integer value plus one. The 14-character prefix
            // leaves room for two digits.
            return new string[2] { "<- +    Player" + ((int)_player + 1), "<- -" };
        }

        /// <summary>
        /// Sets the team number in game
        /// </summary>
        /// <param name="setTeam">Is the value supposed to be increased?</param>
        /// <param name="changeValue">Changing amount, should be -1 or 1</param>
        /// <returns></returns>
        private string[] SetTeam(bool setTeam, int changeValue)
        {
            _currentState = ControllerState._413SetTeam;

            if (setTeam)
            {
                // Same saturating step as SetPlayer, bounded by Team1 and Team4.
                if (_team == PlayerTeam.Team4 && changeValue > 0)
                    _team = PlayerTeam.Team4;
                else if (_team == PlayerTeam.Team1 && changeValue < 0)
                    _team = PlayerTeam.Team1;
                else
                    _team = _team + changeValue;
            }
            
            return new string[2] { "<- +      Team" + ((int)_team + 1), "<- -" };
        }

        /// <summary>
        /// Sets the brightness of the lcd for the laser tag gun
        /// </summary>
        /// <param name="setBrightness">Is the value supposed to be increased?</param>
        /// <param name="changeValue">Changing amount, should be -1 or 1</param>
        private string[] SetBrightness(bool setBrightness, int changeValue)
        {
            _currentState = ControllerState._421SetBrightness;
            
            if (setBrightness)
            {
                // Brightness steps within 0..10. Only MaxBrightness changes here; the LCD is
                // driven to it where SetBrightness(MaxBrightness) is called, as in the constructor
                // and ButtonHoldFeedBackAction.
                if (_lcd.MaxBrightness == 10 && changeValue > 0)
                    _lcd.MaxBrightness = 10;
                else if (_lcd.MaxBrightness == 0 && changeValue < 0)
                    _lcd.MaxBrightness = 0;
                else
                    _lcd.MaxBrightness = _lcd.MaxBrightness + changeValue;
            }

            return new string[2] { "<- +          " + _lcd.MaxBrightness, "<- -" };
        }

        /// <summary>
        /// Shows the timer configuration menu
        /// </summary>
        private string[] ShowTimerConfiguration()
        {
            _currentState = ControllerState._415TimerConfiguration;
            return new string[2] { "<-Set Hours", "<-Set Minutes" };
        }

        /// <summary>
        /// Sets the timer hours
        /// </summary>
        /// <param name="setHours">Set hours up or down</param>
        /// <param name="changeValue">Changing amount, should be -1 or 1</param>
        private string[] SetTimerHours(bool setHours, int changeValue)
        {
            _currentState = ControllerState._416SetTimerHours;
            if (setHours)
            {
                // Hours clamp to 0..24. For example, an upper click at 24 keeps 24, and a lower
                // click at 3 gives 2.
                if (_timerHours == 24 && changeValue > 0)
                    _timerHours = 24;
                else if (_timerHours == 0 && changeValue < 0)
                    _timerHours = 0;
                else
                    _timerHours = _timerHours + changeValue;
            }

            // IntToString pads to two digits, so 5 hours shows as 'Hours:05'.
            return new string[2] { "<- +    Hours:" + Helper.IntToString(_timerHours, 2), "<- -" };
        }

        /// <summary>
        /// Sets the timer minutes
        /// </summary>
        /// <param name="setMinutes">Set minutes up or down</param>
        /// <param name="changeValue">Changing amount, should be -1 or 1</param>
        private string[] SetTimerMinutes(bool setMinutes, int changeValue)
        {
            _currentState = ControllerState._417SetTimerMinutes;

            if (setMinutes)
            {
                // Minutes clamp to 0..59. Seconds are not set from the menu; only the countdown
                // thread changes them.
                if (_timerMinutes == 59 && changeValue > 0)
                    _timerMinutes = 59;
                else if (_timerMinutes == 0 && changeValue < 0)
                    _timerMinutes = 0;
                else
                    _timerMinutes = _timerMinutes + changeValue;
            }
            return new string[2] { "<- +  Minutes:" + Helper.IntToString(_timerMinutes, 2), "<- -" };
        }

        /// <summary>
        /// Confirm the selected timer
        /// </summary>
        private string[] ConfirmTimer()
        {
            _currentState = ControllerState._310SetTimerConfirm;
            // Shows the configured time as HH:MM on the 'No' line. With the default it reads '<-No
            // 01:00', exactly 16 characters.
            return new string[2] { "<-Yes     Timer:", "<-No       " + Helper.IntToString(_timerHours, 2) + ":" + Helper.IntToString(_timerMinutes, 2) };
        }

        /// <summary>
        /// Activates the timer thread after confirmation is made
        /// </summary>
        private string[] ActivateTimer()
        {
            // Entering _311TimerActivated starts the game, because Program's timer thread polls
            // for this state every 200 ms and begins counting down.
            _currentState = ControllerState._311TimerActivated;
            // Clearing the counters at every game start makes the final summary cover only this
            // game.
            _shots = 0;
            _hits = 0;
            return new string[2] { "Timer activated" , "Cntdwn: " + Helper.IntToString(_timerHours, 2) + ":" +
                Helper.IntToString(_timerMinutes, 2) + ":" + Helper.IntToString(_timerSeconds, 2)};
        }

        /// <summary>
        /// Used when the timer has ended
        /// </summary>
        private string[] TimerDone()
        {
            _currentState = ControllerState._312TimerDone;
            // Final summary: 12 shots and 3 hits show as 'Shts:012-Hts:003'. The next action of
            // any kind leaves this screen for the main menu.
            return new string[2] { "Shts:" + Helper.IntToString(_shots, 3) + "-Hts:" + Helper.IntToString(_hits, 3), "Game has ended!" };
        }

        /// <summary>
        /// Sets the game to shoot laser mode
        /// </summary>
        private string[] Shoot()
        {
            // Message format is 'HIT;<team>;<player>' with the enums' integer values.
            // IRTransceiver.Write adds the line terminator, and its receive handler parses this
            // same format into a playerHit event.
            _irTransceiver.Write("HIT;" + (int)_team + ";" + (int)_player);
            // ShootSound blocks the caller for about 780 ms (280 ms of tones plus a 500 ms pause),
            // so the counter and display update only after it finishes.
            ShootSound();
            _shots++;
            return new string[2] { "Shts:" + Helper.IntToString(_shots, 3) + "-Hts:" + Helper.IntToString(_hits, 3),
                "Cntdwn: " + Helper.IntToString(_timerHours, 2) + ":" +
                Helper.IntToString(_timerMinutes, 2) + ":" + Helper.IntToString(_timerSeconds, 2)  };
        }

        /// <summary>
        /// Updates the text on the LCD during game mode
        /// called from a separate timer thread each second
        /// </summary>
        public void UpdateTimerText()
        {
            // Builds the same two lines Shoot shows, from the current counters and timer fields.
            string[] texts = new string[2] { "Shts:" + Helper.IntToString(_shots, 3) + "-Hts:" + Helper.IntToString(_hits, 3), "Cntdwn: " +
                Helper.IntToString(_timerHours, 2) + ":" + Helper.IntToString(_timerMinutes, 2) + ":" + Helper.IntToString(_timerSeconds, 2) };
            // Called once per countdown tick from Program's timer thread. Unlike the menu
            // transitions, it writes without clearing the display first.
            SendTextToLCD(texts, false);
        }

        /// <summary>
        /// Goes back to the "start welcoming screen" 
        /// </summary>
        public void GoBackToStart()
        {
            // Performs the same reset as ShowWelcomeScreen but draws directly instead of going
            // through MenuAction.
            _currentState = ControllerState._100Start;
            _timerMinutes = 0;
            _timerHours = 1;
            SendTextToLCD(new string[2] { " Welcome to Net-", "duino Laser Tag" }, true);
        }

        /// <summary>
        /// Reduce lcd brightness when a button is pressed for a long time
        /// </summary>
        public void ButtonHoldFeedBackAction()
        {
            // Blanks the backlight for 100 ms and restores MaxBrightness as a visible cue that a
            // hold was recognised. The calling thread is blocked for that time.
            _lcd.SetBrightness(0);
            Thread.Sleep(100);
            _lcd.SetBrightness(_lcd.MaxBrightness);
        }

        /// <summary>
        /// Sends text to lcd
        /// </summary>
        /// <param name="lines">Lines of text</param>
        private void SendTextToLCD(string[] lines, bool clearDisplay)
        {
            // Menu transitions clear first so that shorter new text leaves no characters from the
            // previous screen.
            if (clearDisplay)
                _lcd.ClearDisplay();

            _lcd.WriteLines(lines);
        }

        /// <summary>
        /// Handles a decoded HIT message: counts the hit in any state, appends it to the SD log,
        /// then plays HitSound. HitSound blocks about 1080 ms (580 ms of tones plus 500 ms).
        /// </summary>
        private void HandlePlayerHit(PlayerTeam team, PlayerNumber player)
        {
            _hits++;
            _sdCard.WritePlayerHit(player, team);
            HitSound();
        }

        /// <summary>
        /// Plays shoot sound
        /// </summary>
        private void ShootSound()
        {
            // Each PlayNote sleeps for its duration plus sleepAfter, so the notes play in sequence
            // on the caller's thread: a falling then rising chirp.
            _buzzer.PlayNote(3000, 50, 0);
            _buzzer.PlayNote(2900, 40, 0);
            _buzzer.PlayNote(2800, 30, 0);
            _buzzer.PlayNote(2600, 30, 0);
            _buzzer.PlayNote(2500, 30, 0);
            _buzzer.PlayNote(3000, 40, 0);
            _buzzer.PlayNote(3300, 50, 0);
            _buzzer.PlayNote(3000, 10, 500);
        }

        /// <summary>
        /// Plays hit sound
        /// </summary>
        private void HitSound()
        {
            // A falling tone from 2000 Hz, then alternating 600 and 500 Hz notes of shrinking
            // length.
            _buzzer.PlayNote(2000, 100, 0);
            _buzzer.PlayNote(1000, 90, 0);
            _buzzer.PlayNote(900, 80, 0);
            _buzzer.PlayNote(600, 70, 0);
            _buzzer.PlayNote(500, 40, 0);
            _buzzer.PlayNote(600, 30, 0);
            _buzzer.PlayNote(500, 20, 0);
            _buzzer.PlayNote(600, 30, 0);
            _buzzer.PlayNote(500, 20, 0);
            _buzzer.PlayNote(600, 30, 0);
            _buzzer.PlayNote(500, 20, 0);
            _buzzer.PlayNote(600, 30, 0);
            _buzzer.PlayNote(500, 20, 500);
        }

    }
}
