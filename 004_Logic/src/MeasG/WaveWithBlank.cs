/*
 * Builds a time wave twice the input length: each real part goes into the first half and the
 * second half stays zero. GetTimeWave returns the live array, not a copy.
 */
namespace Logic.MeasG
{
    /// <summary>
    /// 信号の後ろに同じ長さの無音を付けた波形。残響が消えるまでの時間を取る
    /// </summary>
    public class WaveWithBlank
    {
        private double[] timeWave;

        public int Length { get { return timeWave.Length; } }

        public WaveWithBlank(Complex[] wave)
        {
            timeWave = new double[2 * wave.Length];
            for (int i = 0; i < wave.Length; i++)
            {
                timeWave[i] = wave[i].R;
            }
        }

        public double[] GetTimeWave()
        {
            return timeWave;
        }
    }
}
