/*
 * Lists the menu and game states, numbered so that states share the leading digit of their parent
 * screen, such as 410 to 421 under configuration 400.
 */
namespace NetduinoLaserGame
{
    //All gamestates in the gamestate diagram
	public enum ControllerState
	{
		_100Start, _200MainMenu, 
        _300StartGame, _310SetTimerConfirm, _311TimerActivated, _312TimerDone,
        _400Configuration, _410ConfigGame, _411SetPlayerAndTeam, _412SetPlayer, _413SetTeam, _415TimerConfiguration, _416SetTimerHours,  _417SetTimerMinutes, _420ConfigGun, _421SetBrightness
	}
}
