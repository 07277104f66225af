namespace NetduinoLaserGame.UART
{
    //All events regarding a hit for a tranceiver
	public delegate void HitEvent(PlayerTeam team, PlayerNumber player);
}
