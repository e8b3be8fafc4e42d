/*
 * Holds one measurement: the A, B and G waves, a process-wide serial number and the creation time.
 * From G's real time samples it derives the impulse response, a peak-normalized squared response
 * in dB, and a backward-integrated energy decay curve in dB. Each derived property recomputes on
 * every access, and all of them need WaveG to be set.
 */
using System;
using Model.Model2504;

namespace Logic.MeasG
{
    public class MeasResultG
    {
        /// <summary>
        /// Shared by all instances, so serial numbers run 1, 2, 3 in construction order within the
        /// process.
        /// </summary>
        static int serialSeed = 0;
        public int SerialNo { get; private set; }

        public DateTime MeasDateTime;
        public ComplexWave WaveG;
        public ComplexWave WaveA;
        public ComplexWave WaveB;

        public MeasResultG()
        {
            serialSeed++;
            SerialNo = serialSeed;
            MeasDateTime = DateTime.Now;
        }

        double[] impulseWave = null;
        double[] reverbTimeWave = null;

        /// <summary>
        /// G演算から得られた波形のデータをそのままインパルス応答として処理する
        /// </summary>
        public double[] ImpulseWave
        {
            get
            {
                // Only the real part of each time sample is kept.
                Complex[] waveOnTime = WaveG.GetWaveOnTime();
                impulseWave = new double[waveOnTime.Length];
                for (int i = 0; i < impulseWave.Length; i++)
                {
                    impulseWave[i] = waveOnTime[i].R;
                }
                return impulseWave;
            }
        }

        /// <summary>
        /// インパルス応答のデータを二乗して大きさで規格化する
        /// 後で、10*log10(二乗して大きさで規格化したインパルス応答データ)をして、
        /// プロットの軸にデシベル表記する
        /// </summary>
        public double[] ImpulseWave2Log
        {
            get
            {
                double[] data = ImpulseWave;
                double[] reverbTime2Db = new double[data.Length];
                // Peak of the squared samples, used so the largest sample maps to 0 dB. For
                // example, samples 2, -1 and 0.5 give 0, -6.02 and -12.04 dB. An all-zero response
                // divides 0 by 0 and yields NaN.
                double normFactor0 = 0.0;
                for (int j = 0; j < reverbTime2Db.Length; j++)
                {
                    reverbTime2Db[j] = Math.Pow(data[j], 2);
                    if (normFactor0 < reverbTime2Db[j])
                    {
                        normFactor0 = reverbTime2Db[j];
                    }
                }
                for (int j = 0; j < reverbTime2Db.Length; j++)
                {
                    reverbTime2Db[j] = 10 * Math.Log10(reverbTime2Db[j] / normFactor0);
                }
                return reverbTime2Db;
            }
        }

        public double[] ReverbTimeWave{
            get{
               CalcReverbTime();
               return reverbTimeWave;
            }
        }

        /// <summary>
        /// 後ろにノイズが出るので、サンプル点の半分で残響測定をストップする。
        /// </summary>
        public double[] CalcReverbTime()
        {
            // For example, WaveG.Length 8192 integrates only the first 4096 samples.
            int stopLength = WaveG.Length / 2;
            CalcReverbTime(stopLength);
            return reverbTimeWave;
        }

        /// <summary>
        /// 残響時間計測の終了位置は引き数指定
        /// </summary>
        /// <param name="stopLength"></param>
        public double[] CalcReverbTime(int stopLength)
        {

            // stopLength must not exceed the time-wave length.
            Complex[] waveOnTime = WaveG.GetWaveOnTime();

            double[] data = new double[stopLength];
            for (int j = 0; j < data.Length; j++)
            {
                data[j] = Math.Pow(waveOnTime[j].R, 2);
            }

            double last = 0.0;

            // Sums energy from the end backwards, so each entry holds the energy from that sample
            // onward, and last ends as the total. For example, squares 4, 1 and 0.25 give 5.25,
            // 1.25 and 0.25, which is 0, -6.23 and -13.22 dB.
            double[] dataLast2First = new double[stopLength];
            for (int j = 0; j < data.Length; j++)
            {
                int inv = data.Length - 1 - j;
                last += data[inv];
                dataLast2First[inv] = last;
            }

            reverbTimeWave = new double[dataLast2First.Length];
            for (int i = 0; i < dataLast2First.Length; i++)
            {
                reverbTimeWave[i] = 10.0 * Math.Log10(dataLast2First[i] / last);
            }

            return reverbTimeWave;
        }
    }
}
