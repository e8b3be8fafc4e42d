/*
 * Manages a single TimeStreatchedPulse that the methods read or replace. It is created from a
 * parameter set, cleared by DeleteTsp, or has its time wave replaced from a measurement file or an
 * array. Most methods dereference tsp directly, so a pulse must be created first. The time wave
 * can be read reversed, inverted or circularly shifted, and its spectrum is taken through
 * Spectrum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Logic.Tsp;
using Model;
using System.IO;

namespace Logic
{
    /// <summary>
    /// ディスクからの読込、RAMからの読込を一元化する
    /// </summary>
    public class CurrentTsp
    {
        private TimeStreatchedPulse tsp;

        public TimeStreatchedPulse Tsp
        {
            get { return tsp; }
        }

        public void CreateTsp(TspParameter param)
        {
            tsp = new TimeStreatchedPulse(param);
        }

        public void CreateSingleSign(TspParameter param, int frequencyNo)
        {
            tsp = new TimeStreatchedPulse(param, frequencyNo);
        }

        public void SaveToXml(string fileName)
        {
            tsp.SaveToXml(fileName, ConstValues.SystemPath + @"\tmp.xml");
        }

        public TspParameter LoadFromXml(string fileName)
        {
            // Without a current pulse, the file only fills a fresh TspParameter and nothing is
            // stored. Otherwise the pulse itself reloads and its parameter is returned.
            if (tsp == null)
            {
                TspParameter param = new TspParameter();
                param.LoadFromXml(fileName);
                return param;
            }
            else
            {
                tsp.LoadFromXml(fileName);
                return tsp.Parameter;
            }
        }

        public void EditTsp()
        {
            MessageTransfer.ShowSpecialMessage("未実装", "デバッグ");
        }

        public void DeleteTsp()
        {
            tsp = null;
        }

        public double[] GetTspWaveOnT(bool isStraightTime, bool isStraightPhase)
        {
            // A keisu of -1 inverts polarity. With isStraightTime false, samples are read back to
            // front, so output[0] is the last sample.
            double keisu;
            if (isStraightPhase)
                keisu = 1;
            else
                keisu = -1;

            double[] output = new double[tsp.GetWaveOnTime().Length];
            for (int i = 0; i < output.Length; i++)
            {
                if (isStraightTime)
                    output[i] = keisu * tsp.GetWaveOnTime()[i].R;
                else
                    output[i] = keisu * tsp.GetWaveOnTime()[output.Length - 1 - i].R;
            }
            return output;
        }

        public Spectrum GetSpectrum()
        {
            return new Spectrum(tsp, tsp.Parameter);
        }

        public TspParameter GetTspParameter()
        {
            return tsp.Parameter;
        }

        /// <summary>
        /// 時間軸上で数点ずらす
        /// </summary>
        internal ComplexWave GetComplexWaveWithMarginSize(int shiftPoint)
        {
            // An amp of 1 leaves the sample values as they are.
            int amp = 1;
            var cWave = tsp.GetWaveOnTime();
            for (int i = 0; i < cWave.Length; i++)
            {
                cWave[i].R *= amp;
            }

            var shiftedWave = new Complex[cWave.Length];

            // Rotates the samples circularly by shiftPoint, wrapping at both ends. For example,
            // with length 8 and shiftPoint 3, sample 6 lands at 6+3-8=1; with shiftPoint -2,
            // sample 0 lands at 8-2+0=6. Indices stay in range only while shiftPoint is between
            // -Length and Length.
            for (int i = 0; i < shiftedWave.Length; i++)
            {
                if (i + shiftPoint < 0)
                    shiftedWave[shiftedWave.Length + shiftPoint + i] = cWave[i];
                else if (i + shiftPoint < shiftedWave.Length)
                    shiftedWave[i + shiftPoint] = cWave[i];
                else
                    shiftedWave[i + shiftPoint - shiftedWave.Length] = cWave[i];
            }
            return new ComplexWave(shiftedWave);
        }

        /// <summary>
        /// Model2504形式の読み込み
        /// NO,DATA[mV]
        /// ChA,SENS,0.404065
        /// ChA,INPT,A
        /// ChA,COUP,DC
        /// ChA,BAND,10.0 MHz
        /// ChB,SENS,0.404065
        /// ChB,INPT,A
        /// ChB,COUP,DC
        /// ChB,BAND,10.0 MHz
        /// TPos,-20.000,us
        /// SampFreq,10.0,MHz
        /// Record,1048576.00
        /// Window,1048576
        /// Sample,1
        /// Average,1
        /// Cursol,A,524160
        /// Cursol,B,524160
        /// タグ
        /// 0,-0.179
        /// 1,0.144
        /// </summary>
        public void LoadFromTimeWave(string filePath, double amp)
        {
            using (StreamReader sr = new StreamReader(filePath))
            {
                string[] str = sr.ReadToEnd().Split('\n');

                List<double> answerVolume = new List<double>();
                var isFirst = true;
                int count = 0;
                double max = 0;
                // After the first line is skipped, a row counts only if its first column parses as
                // an integer equal to the running count, so header rows such as ChA,SENS are
                // ignored. Numbering must start at 0, and after a gap no later row matches unless
                // it carries the missing number.
                foreach (var item in str)
                {
                    if (isFirst)
                    {
                        isFirst = false;
                        continue;
                    }

                    var buf = item.Trim().Split(',');

                    if (buf.Length < 2) continue;
                    if (int.TryParse(buf[0], out int no) && count == no)
                    {
                        double volume = double.Parse(buf[1]);
                        answerVolume.Add(volume);
                        count++;
                        if (Math.Abs(volume) > max) max = Math.Abs(volume);
                    }
                }

                for (int i = 0; i < answerVolume.Count; i++)
                {
                    // Scales so the largest absolute sample becomes ±amp. For example, max 0.5 and
                    // amp 1 turn -0.179 into -0.358. All-zero data leaves max at 0, and the
                    // division gives NaN.
                    answerVolume[i] = amp * answerVolume[i] / max;
                }

                tsp.SetWaveTime(answerVolume.ToArray());
            }

        }

        public void SetWaveTime(double[] contents)
        {
            tsp.SetWaveTime(contents);
        }
    }
}
