/*
 * Short-time spectrum of a copied time wave. Calc cuts the wave into Hann-windowed frames of
 * ShortFftPoint samples, either back to back or with half-frame hops, transforms each frame with
 * FftOld, and stores per-frame lists of Unit (time, frequency, dB) in Units. Units is null until
 * Calc runs, so TimeCount, FreqCount and the min/max dB helpers need Calc first. Each frame keeps
 * only its lower ShortFftPoint/2 bins, covering 0 Hz up to just below Fs/2.
 */
using Model;
using System;
using System.Collections.Generic;

namespace Logic
{
    public class Spectrogram
    {
        /// <summary>
        /// サンプリング周波数
        /// </summary>
        public double Fs = 48000;

        /// <summary>
        /// STFTのポイント
        /// </summary>
        public int ShortFftPoint = 512;


        double[] timeWave;

        /// <summary>
        /// ウィンドウの重ね合わせ
        /// </summary>
        bool IsOverwrap = false;

        public Spectrogram(Model.Model2504.SamplingRate samplingRate, double[] input)
        {
            this.Fs = samplingRate.Value;
            double maxVolume = 0;
            this.timeWave = new double[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                this.timeWave[i] = input[i];
                if (maxVolume < Math.Abs(input[i]))
                {
                    maxVolume = Math.Abs(input[i]);
                }
            }

        }

        /// <summary>
        /// Every magnitude is divided by this reference before the log is taken; the default of 1
        /// leaves magnitudes unchanged.
        /// </summary>
        public double LogBase = 1;

        double[] window;

        public List<List<Unit>> Units;

        public int TimeCount
        {
            get
            {
                return Units.Count;
            }
        }

        public int FreqCount
        {
            get
            {
                return Units[0].Count;
            }
        }

        public double getMaxDb()
        {
            double max = double.NegativeInfinity;
            foreach (List<Unit> tu in Units)
            {
                foreach (Unit u in tu)
                {
                    if (max < u.AmpDb)
                    {
                        max = u.AmpDb;
                    }
                }
            }
            return max;
        }

        public double getMinDb()
        {
            double min = double.PositiveInfinity;
            foreach (List<Unit> tu in Units)
            {
                foreach (Unit u in tu)
                {
                    if (u.AmpDb < min)
                    {
                        min = u.AmpDb;
                    }
                }
            }
            return min;
        }

        /// <summary>
        /// Width of one frequency bin; for example, 48000 / 512 = 93.75 Hz.
        /// </summary>
        public double FreqResolution
        {
            get
            {
                return Fs / ShortFftPoint;
            }
        }

        public double TimeResolution
        {
            get
            {
                return 1 / Fs;
            }
        }


        public void Calc(int shortFftPoints, bool isOverwrap)
        {
            this.ShortFftPoint = shortFftPoints;
            this.IsOverwrap = isOverwrap;
            this.window = new double[ShortFftPoint];

            for (int i = 0; i < ShortFftPoint; i++)
            {
                // Hann window with N−1 in the denominator, so both end samples are 0 and the
                // centre is close to 1.
                window[i] = 0.5 - 0.5 * Math.Cos(2 * Math.PI * i / (ShortFftPoint - 1));
            }

            FftOld fft = new FftOld(ShortFftPoint);

            Units = new List<List<Unit>>();

            if (!isOverwrap) //オーバーラップしない場合
            {
                // For example, 48000 samples with 512-point frames give 93 whole frames, and the
                // remaining 384 samples are dropped.
                int loop = timeWave.Length / ShortFftPoint;
                for (int t = 0; t < loop; t++)
                {
                    List<Unit> list = calcTimeSlice(t, ShortFftPoint, fft);
                    Units.Add(list);
                }
            }
            else //オーバーラップさせる場合
            {
                // With a half-frame hop, 48000 samples and 512 points give 2·48000/512 − 1 = 186
                // frames. The last frame starts at 185·256 = 47360 and ends at 47871, inside the
                // wave.
                int loop = 2 * timeWave.Length / ShortFftPoint - 1;
                for (int t = 0; t < loop; t++)
                {
                    List<Unit> list = calcTimeSlice(t, ShortFftPoint / 2, fft);
                    Units.Add(list);
                }
            }
        }

        private List<Unit> calcTimeSlice(int tIndex, int timeShift, FftOld fft)
        {
            Complex[] arr = new Complex[ShortFftPoint];
            for (int sampleIndex = 0; sampleIndex < arr.Length; sampleIndex++)
            {
                double value = timeWave[tIndex * timeShift + sampleIndex];
                arr[sampleIndex] = new Complex(window[sampleIndex] * (value), 0);
            }

            Complex[] fftResult = fft.ExeIfft(arr);

            //グラフ化する
            List<Unit> list = new List<Unit>();
            for (int freqIndex = 0; freqIndex < this.ShortFftPoint / 2; freqIndex++)
            {
                Unit u = new Unit();
                // This is 10·log10 of the magnitude relative to LogBase. A zero bin gives
                // -Infinity, which then becomes getMinDb's result.
                u.AmpDb = 10 * Math.Log10(fftResult[freqIndex].abs / this.LogBase);
                u.Freq = freqIndex * this.FreqResolution;
                // The time is the frame's starting sample multiplied by 1/Fs; for example, frame 3
                // with a 256-sample hop at 48 kHz starts at 0.016 s.
                u.Time = tIndex * timeShift * this.TimeResolution;
                list.Add(u);
            }

            return list;
        }

        public class Unit
        {
            public double Time;
            public double Freq;
            public double AmpDb;
        }
    }
}
