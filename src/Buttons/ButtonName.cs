/*
 * Identifies the four push buttons that raise click and hold events.
 */
namespace NetduinoLaserGame.Buttons
{
    //The names of the buttons
    public enum ButtonName
	{
		GunTrigger, LCDUpper, LCDLower, ProtoShieldButton
	}
}
