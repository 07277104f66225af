/*
 * Note lengths in which each plain note is half the next longer one, and dotted notes are 1.5
 * times their base, so Eighth 275 gives 412.5.
 */
namespace NetduinoLaserGame.SOUND
{
    //The length of notes
	public static class Duration
	{
		public const float Whole = 2200;
		public const float Half = 1100;
		public const float Quarter = 550;
		public const float Eighth = 275;
		public const float Sixteenth = 137.5F;

		public const float Eigthdot = 412.5F;
		public const float Quarterdot = 825;
		public const float Sixteenthdot = 206.25F;
	}
}
