/*
 * Pairs a MeasConditionG with its latest MeasResultG and the VirtualZ used for offline simulation.
 * Most methods forward to ConditionG, and the measuring ones store what it returns in ResultG, so
 * ConditionG must be assigned first. Loading an impulse-response CSV replaces the VirtualZ.
 * CreateDebugImpulseResponse writes synthetic decaying noise into the existing result's G and B
 * time data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Logic.Tsp;
using Logic.VirtualImpedance;
using Model;
using Model.Model2504;

namespace Logic.MeasG
{
    public class MeasSetG
    {
        public MeasConditionG ConditionG;
        public MeasResultG ResultG;
        VirtualZ virtualZ;

        public MeasSetG()
        {
            // Default VirtualZ, constructed with 1000.
            virtualZ = new LowPass1(1000);
        }

        public MeasSetG(VirtualZ virtualZ)
        {
            this.virtualZ = virtualZ;
        }

        public void Measure()
        {
            // Replaced on every call. After a cancelled reverb measurement it becomes null.
            ResultG = ConditionG.MeasureG(virtualZ);
        }

        public void StartLoopDriving()
        {
            ConditionG.StartLoopDriving();
        }


        public void StopLoopDriving()
        {
            ConditionG.StopLoopDriving();
        }

        public void SimpleTransfer()
        {
            ConditionG.SimpleTransfer();
        }

        /// <summary>
        /// ドライブするだけ。パルスは出力されない。
        /// </summary>
        /// <param name="count"></param>
        public void TestDriving(int count)
        {
            ConditionG.TestDriving(count);
        }

        public override string ToString()
        {
            if (ConditionG != null)
            {
                // Gで使われているパラメータを出力する
                return ConditionG.Tsp.Parameter.GetFeatureString();
            }
            else
            {
                return base.ToString();
            }
        }

        
        /// <summary>
        /// ピンクノイズから残響時間を測定
        /// </summary>
        public void MeasReverbTimeFromPinkNoize()
        {
            ResultG = ConditionG.MeasReverbTimeFromPinkNoize();
        }

        /// <summary>
        /// TSPから計算後の残響時間を求める
        /// </summary>
        public void MeasReverbTime()
        {
            ResultG = ConditionG.MeasReverbTime();
        }

        /// <summary>
        /// CSVファイルから計算済みインパルス応答データを読み込む
        /// </summary>
        /// <param name="fileName"></param>
        public bool LoadImpulseResponseCsvFile(string fileName)
        {
            // Skips the first line. A row is kept only if its first cell equals its own data index
            // (line number minus 1) and its second cell parses as a double. For example, a row
            // "5,0.1" on the third line is dropped because "2" is expected there. Rows that fail
            // are dropped without shifting the index expected on later lines.
            List<double> list = new List<double>();
            using (StreamReader sr = new StreamReader(fileName))
            {
                string text = sr.ReadToEnd();
                string[] lines = text.Split('\n');
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] cells = lines[i].Trim().Split(',');
                    if (2 <= cells.Length)
                    {
                        if ((i - 1).ToString() == cells[0])
                        {
                            double value;
                            if (double.TryParse(cells[1], out value))
                            {
                                list.Add(value);
                            }
                        }
                    }
                }
            }
            // The value count must equal the FFT size. Otherwise false is returned and virtualZ is
            // left unchanged.
            if (list.Count != ConditionG.Tsp.Parameter.FftPoint)
            {
                return false;
            }
            else
            {
                VgFromImpuls1 v = new VgFromImpuls1();
                v.Set(ConditionG.Tsp.Parameter.FftPoint, ConditionG.Tsp.Parameter.SamplingRate, list.ToArray());
                // Offline measurements from now on simulate B from this impulse response.
                this.virtualZ = v;

                return true;
            }
        }

        /// <summary>
        /// xサンプリング後に-60dBになるようなデータを作る
        /// </summary>
        public void CreateDebugImpulseResponse(double rTime)
        {
            Random r = new Random();
            // Writes noise in [-1, 1) into the array returned by GetWaveOnTime. No SetWaveTime
            // follows, so the change reaches WaveG only through that array.
            Complex[] waveOnTime = ResultG.WaveG.GetWaveOnTime();
            for (int i = 0; i < waveOnTime.Length; i++) {
                waveOnTime[i].R = -1 + 2 * r.NextDouble();
                waveOnTime[i].I = 0.0;
            }

            double fs = ConditionG.Tsp.Parameter.SamplingRate.Value;
            double x = rTime * fs;
            // Per-sample factor a = 0.001^(1/x), so after x samples the amplitude is 0.001, which
            // is -60 dB. For example, rTime 0.5 s at 48000 Hz gives x = 24000 and a ≈ 0.999712.
            double a = Math.Pow(0.001, 1/x);

            double sum = 1;
            for (int i = 0; i < waveOnTime.Length; i++) {
                waveOnTime[i].R *= sum;
                sum *= a;
            }
 
            Complex[] waveb = ResultG.WaveB.GetWaveOnTime();
            for (int i = 0; i < waveOnTime.Length; i++)
            {
                // Copies the decayed noise into B's time array as well.
                waveb[i].R = waveOnTime[i].R;
                waveb[i].I = waveOnTime[i].I;
            }
            
        }
        
    }
}
