namespace NetduinoLaserGame.Buttons
{
    //All events regarding a button click
	public delegate void ButtonClicked(ButtonName button);
}
