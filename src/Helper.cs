/*
 * Formats integers with leading zeros for the fixed-width LCD lines.
 */
namespace NetduinoLaserGame
{
    internal static class Helper
    {
        public static string IntToString(int value, int stringLength)
        {
            var valString = value.ToString();
            // Prepends one '0' per missing character, so (7, 3) gives '007'. A value already at or
            // over stringLength is returned whole, so (1234, 2) gives '1234'.
            for (var i = valString.Length; i < stringLength; i++)
                valString = "0" + valString;
            return valString;
        }
    }
}
