using Logic.Tsp;
namespace Logic.MeasG
{
    public class VirtualChA
    {
        public static double[] Create(TimeStreatchedPulse tsp)
        {
            double[] tspWaveOnT = tsp.getTspWaveOnT(true);
            int num = 7;
            double[] array = new double[tspWaveOnT.Length];
            for (int i = 0; i < tspWaveOnT.Length; i++)
            {
                if (i + num < array.Length)
                {
                    array[i + num] = tspWaveOnT[i];
                }
                else
                {
                    array[i + num - array.Length] = tspWaveOnT[i];
                }
            }
            return array;
        }
    }
}
