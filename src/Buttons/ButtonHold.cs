/*
 * Handler types for a button that is held down, given the button's name.
 */
namespace NetduinoLaserGame.Buttons
{
    //All events regarding button holds
	public delegate void ButtonHold(ButtonName button);
	public delegate void ButtonHoldFeedback(ButtonName button);
}
