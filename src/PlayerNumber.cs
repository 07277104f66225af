/*
 * Twenty-six player numbers, each with an underlying value one less than its number, so Player1 is
 * 0.
 */
namespace NetduinoLaserGame
{
    //The playernumbers current in game
	public enum PlayerNumber
	{
		Player1, Player2, Player3, Player4, Player5, Player6, Player7, Player8, Player9, Player10, Player11,
        Player12, Player13, Player14, Player15, Player16, Player17, Player18, Player19, Player20, Player21,
        Player22, Player23, Player24, Player25, Player26
	}
}
