/*
 * Holds equal-tempered note frequencies in hertz from A0 up to D6 sharp, plus a function that
 * computes any note relative to 440 Hz.
 */
using System;

namespace NetduinoLaserGame.SOUND
{
    /// <summary>
    /// The frequency of a note in Hz
    /// </summary>
    public static class Note
    {
        /// <summary>
        /// Each step up the table is one semitone, a factor of 2^(1/12), about 1.0595. Each octave
        /// doubles the frequency: A1 55, A2 110, A3 220, A4 440, A5 880.
        /// </summary>
        public const float A0 = (float)27.50;
        public const float A0_Sharp = (float)29.135;
        public const float B0 = (float)30.868;
        public const float C1 = (float)32.703;
        public const float C1_Sharp = (float)34.648;
        public const float D1 = (float)36.708;
        public const float D1_Sharp = (float)38.891;
        public const float E1 = (float)41.203;
        public const float F1 = (float)43.654;
        public const float F1_Sharp = (float)46.249;
        public const float G1 = (float)48.999;
        public const float G1_Sharp = (float)51.913;
        public const float A1 = (float)55;
        public const float A1_Sharp = (float)58.270;
        public const float B1 = (float)61.735;
        public const float C2 = (float)65.406;
        public const float C2_Sharp = (float)69.296;
        public const float D2 = (float)73.416;
        public const float D2_Sharp = (float)77.782;
        public const float E2 = (float)82.407;
        public const float F2 = (float)87.307;
        public const float F2_Sharp = (float)92.499;
        public const float G2 = (float)97.999;
        public const float G2_Sharp = (float)103.83;
        public const float A2 = (float)110;
        public const float A2_Sharp = (float)116.54;
        public const float B2 = (float)123.47;
        public const float C3 = (float)130.81;
        public const float C3_Sharp = (float)138.59;
        public const float D3 = (float)146.83;
        public const float D3_Sharp = (float)155.56;
        public const float E3 = (float)164.81;
        public const float F3 = (float)174.61;
        public const float F3_Sharp = (float)185;
        public const float G3 = (float)196;
        public const float G3_Sharp = (float)207.65;
        public const float A3 = (float)220;
        public const float A3_Sharp = (float)233.08;
        public const float B3 = (float)246.94;
        public const float C4 = (float)261.63;
        public const float C4_Sharp = (float)277.18;
        public const float D4 = (float)293.66;
        public const float D4_Sharp = (float)311.13;
        public const float E4 = (float)329.63;
        public const float F4 = (float)349.23;
        public const float F4_Sharp = (float)369.99;
        public const float G4 = (float)392;
        public const float G4_Sharp = (float)415.3;
        /// <summary>
        /// A4 is the 440 Hz reference that GetFrequency returns for offset 0.
        /// </summary>
        public const float A4 = (float)440;
        public const float A4_Sharp = (float)466.16;
        public const float B4 = (float)493.88;
        public const float C5 = (float)523.25;
        public const float C5_Sharp = (float)554.37;
        public const float D5 = (float)587.33;
        public const float D5_Sharp = (float)622.25;
        public const float E5 = (float)659.25;
        public const float F5 = (float)698.46;
        public const float F5_Sharp = (float)739.99;
        public const float G5 = (float)783.99;
        public const float G5_Sharp = (float)830.61;
        public const float A5 = (float)880;
        public const float A5_Sharp = (float)932.33;
        public const float B5 = (float)987.77;
        public const float C6 = (float)1046.5;
        public const float C6_Sharp = (float)1108.7;
        public const float D6 = (float)1174.7;
        public const float D6_Sharp = (float)1244.5;

        /// <summary>
        /// Retrieve note frequency given an offset from 440Hz
        /// </summary>
        /// <param name="offset">Offset</param>
        /// <returns></returns>
        public static float GetFrequency(int offset)
        {
            // Offset counts semitones from A4: 12 gives 880, -12 gives 220, and 3 gives about
            // 523.25, matching C5. Dividing by 12.0 keeps the fraction; integer division would
            // return 440 for every offset from -11 to 11.
            return (float)(440 * Math.Pow(2, offset / 12.0));
        }
    }
}
