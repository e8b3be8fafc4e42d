/*
 * Converts raw signed AD codes from the two acquisition channels into phase-inverted values
 * clamped to -1..1. Each channel uses its own offset and gain, which only its own class can
 * change.
 */
namespace Logic
{
    public static class ChBCal
    {
        public static double Gain { get; private set; } = 32000;
        public static double Offset { get; private set; } = 0;

        /// <summary>
        /// Model2504固有のADコードを-1～1に正規化、位相反転
        /// </summary>
        public static double GetNormalizedValue(short Code)
        {
            // With the default Gain 32000 and Offset 0, Code 16000 gives 0.5, which becomes -0.5
            // after inversion. Code -32768 gives 1.024 after inversion, and the clamp below cuts
            // it to 1.
            double value = (Code - Offset) / Gain;
            value *= -1;
            if (value < -1) value = -1;
            if (1 < value) value = 1;
            return value;
        }
    }

    public static class ChACal
    {
        public static double Gain { get; private set; } = 32000;
        public static double Offset { get; private set; } = 0;

        /// <summary>
        /// Model2504固有のADコードを-1～1に正規化、位相反転
        /// </summary>
        public static double GetNormalizedValue(short Code)
        {
            double value = (Code - Offset) / Gain;
            value *= -1;
            if (value < -1) value = -1;
            if (1 < value) value = 1;
            return value;
        }
    }
}
