/*
 * Four teams, where Team1 has the underlying value 0 and Team4 has 3.
 */
namespace NetduinoLaserGame
{
    //The playerteams current in a game
	public enum PlayerTeam
	{
		Team1, Team2, Team3, Team4
	}
}
