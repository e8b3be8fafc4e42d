/*
 * Converts a normalized sample, clamped to [-1, 1], into a 16-bit DAC code as Gain × value +
 * offset, truncated toward zero. With the default gain of 32000, an input of 0.5 gives 16000.
 */
namespace Logic
{
    public static class SgCal
    {
        private static double gain = 32000;
        public static double Gain
        {
            get { return gain; }
            set { gain = value; }
        }

        private static double offset = 0;

        public static short GetCode(double normalizedValue)
        {
            if (normalizedValue < -1) { normalizedValue = -1; }
            if (1 < normalizedValue) { normalizedValue = 1; }

            double dac = gain * normalizedValue + offset;
            return (short)(dac);
        }
    }
}
