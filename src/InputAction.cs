/*
 * Inputs the game controller reacts to: button clicks, button holds and the timer finishing.
 */
namespace NetduinoLaserGame
{
    //All the actions fired on the gamecontroller
    public enum InputAction
	{
        TriggerButtonHold, TriggerButtonClick, UpperMenuButtonClick, UpperMenuButtonHold, LowerMenuButtonClick, LowerMenuButtonHold, TimerDone
	}
}
