/*
 * Creates a synthetic channel-A wave by circularly delaying the TSP time wave by 7 samples. Sample
 * i lands at (i + 7) mod length. For example, with length 16, sample 10 moves to index 1.
 */
using Logic.Tsp;
namespace Logic.MeasG
{
    public class VirtualChA
    {
        public static double[] Create(TimeStreatchedPulse tsp)
        {
            double[] tspWaveOnT = tsp.getTspWaveOnT(true);
            int shift = 7;
            double[] shifted = new double[tspWaveOnT.Length];
            for (int i = 0; i < tspWaveOnT.Length; i++)
            {
                if (i + shift < shifted.Length)
                {
                    shifted[i + shift] = tspWaveOnT[i];
                }
                else
                {
                    shifted[i + shift - shifted.Length] = tspWaveOnT[i];
                }
            }
            return shifted;
        }
    }
}
