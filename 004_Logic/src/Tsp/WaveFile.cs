/*
 * Copies the real parts of a complex wave, forward or reversed, then writes them with
 * WaveFileMono24 to TSP.wav in the application folder. SetWaveContents must run before SaveFile.
 */
using System.Windows.Forms;
using WaveFileLib;

namespace Logic.Tsp
{
    /// <summary>
    /// 生成したTSP信号を、SGが出す時間の向きで24ビット/モノラルWAVファイル（TSP.wav）に保存する
    /// </summary>
    public class WaveFile
    {
        private int samplingRate;
        private bool isStraightTime;
        private double[] contents;

        public WaveFile(int samplingRate, bool isStraightTime)
        {
            this.samplingRate = samplingRate;
            this.isStraightTime = isStraightTime;
        }

        public void SetWaveContents(Complex[] wave)
        {
            contents = new double[wave.Length];
            for (int i = 0; i < contents.Length; i++)
            {
                // In reverse order, with length 4, contents[0] takes wave[3].R and contents[3]
                // takes wave[0].R.
                contents[i] = isStraightTime ? wave[i].R : wave[wave.Length - 1 - i].R;
            }
        }

        public void SaveFile()
        {
            new WaveFileMono24(samplingRate, contents).Save(Application.StartupPath + @"\TSP.wav");
        }
    }
}
