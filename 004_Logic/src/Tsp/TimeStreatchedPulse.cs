/*
 * Builds a measurement excitation wave of FftPoint samples on ComplexWave and filters measured
 * responses with the same band settings. Create stores a TspParameter and fills powerFilter. It
 * then picks one generator: a random-angle multi-sine on manual bins, a user-supplied time wave,
 * or the quadratic-phase pulse whose per-bin angle comes from u. Each generator gets a time wave,
 * scales its real-part peak to Amplitude, rotates it by TimeShift and stores it with SetWaveTime.
 * The filter methods re-read cutoffs and flags from the shared parameter on every call, so editing
 * it after Create changes their output without regenerating the wave.
 */
using Logic.WelmeNia;
using Model;
using Model.Model2504;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Logic.Tsp
{
    public class TimeStreatchedPulse : ComplexWave
    {
        /// <summary>
        /// Settings that every generator and filter method reads. It is replaced by Create and by
        /// the Parameter setter.
        /// </summary>
        private TspParameter parameter;

        /// <summary>
        /// Per-bin weight for the TSP spectrum, FftPoint long. calcPowerFilter shapes bins
        /// 0..FftPoint/2 and mirrors the rest. It is null until Create runs.
        /// </summary>
        private double[] powerFilter;
        /// <summary>
        /// Becomes true only at the end of Create, so it stays false after the name-only and
        /// single-frequency constructors.
        /// </summary>
        private bool isCreated;
        private double transSignalTime;

        /// <summary>
        /// Assigning a new parameter does not regenerate the wave or powerFilter; Create must be
        /// called to rebuild them from it.
        /// </summary>
        public TspParameter Parameter
        {
            get
            {
                return parameter;
            }
            set
            {
                parameter = value;
            }
        }
        public double TransSignalTime{ get { return transSignalTime; } }

        public bool IsCreated
        {
            get
            {
                return isCreated;
            }
        }

        /// <summary>
        /// Makes a two-point placeholder with default settings under the given name. There is no
        /// signal until Create is called.
        /// </summary>
        public TimeStreatchedPulse(string name)
            : base(2)
        {
            parameter = new TspParameter(name);
            isCreated = false;
        }

        /// <summary>
        /// Sizes the base wave to param.FftPoint and generates the signal at once through Create.
        /// </summary>
        public TimeStreatchedPulse(TspParameter param)
            : base(param.FftPoint)
        {
            this.Create(param);             
        }

        /// <summary>
        /// Builds a plain sine instead of a TSP. powerFilter and isCreated are left untouched.
        /// </summary>
        public TimeStreatchedPulse(TspParameter param, int frequencyNo)
            : base(param.FftPoint)
        {
            parameter = param;
            double df = parameter.SamplingRate.Value / parameter.FftPoint;
            double freSignal = frequencyNo * df;
            double ts = 1 / parameter.SamplingRate.Value;
            double amplitute = 1;


            Complex[] waveOnT = new Complex[parameter.FftPoint];
            for (int i = 0; i < waveOnT.Length; i++)
            {
                // df·ts equals 1/FftPoint, so the argument reduces to 2π·frequencyNo·i/FftPoint.
                // For example, frequencyNo = 1 gives exactly one cycle across the buffer, so the
                // tone sits on bin frequencyNo with no leakage into neighbours.
                double real = amplitute * Math.Sin(2 * Math.PI * freSignal * ts * i);
                double image = 0;
                waveOnT[i] = new Complex(real, image);
            }
            this.SetWaveTime(waveOnT);

            Complex[] waveOnFre = this.GetWaveOnFreuency();

        }

        /// <summary>
        /// powerFilter is computed first because calcTsp multiplies every bin by it.
        /// IsManualFrequency wins over IsManualWaveOnTime, and only when both are false is the
        /// quadratic-phase pulse built.
        /// </summary>
        public  void Create(TspParameter param)
        {
            parameter = param;
            calcPowerFilter();
            if (parameter.IsManualFrequency)
            {
                calcMultiSin();
            }
            else if (parameter.IsManualWaveOnTime)
            {
                calcWaveFromOnTime();
            }
            else
            {
                calcTsp();
            }
            isCreated = true;
            double a = parameter.PowerByOneDb;
        }

        public override string ToString()
        {
            return this.parameter.FileName;
        }

        /// <summary>
        /// Returns the angle in radians for frequency bin n. The branch is picked by param.Type,
        /// while the numbers are read from the stored parameter. The angle grows with n², which is
        /// what spreads the bins over time.
        /// </summary>
        double u(TspParameter param, int n)
        {
            if (param.Type == TspParameter.TspType.Default)
            {
                // The int cast drops the fraction of MParameter × MParameterGain: with the
                // defaults, 127992 × 0.9 = 115192.8 becomes 115192. At the Nyquist bin n = N/2 the
                // angle is m·π·4/N²·N²/4 = m·π, a whole multiple of π, so sin is 0 and that bin
                // stays real.
                int m = (int)(parameter.MParameter * parameter.MParameterGain);
                double a = m * Math.PI * (4.0 / parameter.FftPoint / parameter.FftPoint);
                double produce = a * n * n;
                return produce;
            }
            else if (param.Type == TspParameter.TspType.Custum1)
            {
                // Scales m by (N/HighCofPoint)² and truncates it, so at n = HighCofPoint the angle
                // comes out near m·π. HighCofPoint must be non-zero, otherwise freq is 0 and inv
                // is infinite.
                double m = (parameter.MParameter * parameter.MParameterGain);
                int highPassCofNum = parameter.HighCofPoint;
                double freq = (double)highPassCofNum / (double)parameter.FftPoint;
                double inv = Math.Pow(1 / freq, 2);
                double mm = m * inv;
                double produce = (int)mm * Math.PI * n * n / parameter.FftPoint / parameter.FftPoint;
                return produce;
            }
            else if (param.Type == TspParameter.TspType.Custum2)
            {
                // Same curve as Default, but m keeps its fraction, so the Nyquist angle m·π is
                // generally not a multiple of π.
                double m = (parameter.MParameter * parameter.MParameterGain);
                double a = m * Math.PI * (4.0 / parameter.FftPoint / parameter.FftPoint);
                double produce = a * n * n;

                // Setting the Nyquist angle to 0 keeps that bin real. The bin has no mirror
                // partner in the conjugate fill.
                if (n == (parameter.FftPoint / 2))
                {
                    double t = produce / Math.PI;
                    produce = 0;
                }
                if (n == 64 )
                {
                    double t = produce / Math.PI;
                    double phase = PhaseUtil.GetAtanPhase(produce);
                }
                return produce;
            }
            else
            {
                // Any TspType value outside the three handled ones stops generation with an
                // exception.
                throw new Exception("TSPタイプの例外");
            }
        }

        /// <summary>
        /// Builds bins 0..FftPoint/2 from powerFilter and an angle source, mirrors them, and takes
        /// the time wave. It then scales, rotates, writes the result to a WaveFile and stores it.
        /// Last, it records the largest bin magnitude of the stored wave in parameter.PowerByOne.
        /// </summary>
        private void calcTsp()
        {
            Random r = new Random();
            List<double> phases = new List<double>();
            int m = (int)(parameter.MParameter * parameter.MParameterGain);
            double a = m * Math.PI * (4.0 / parameter.FftPoint / parameter.FftPoint);

            // PinkTsp and EqTsp are switched by their own static IsEnable flags and are prepared
            // with the same truncated m before the bin loop. If both are enabled, the loop uses
            // PinkTsp.
            global::WelmeNia.PinkTsp pinkTsp = new global::WelmeNia.PinkTsp();
            if (global::WelmeNia.PinkTsp.IsEnable)
            {
                pinkTsp.NewM = m;
                pinkTsp.FftPoint = parameter.FftPoint;
                pinkTsp.CalcStreachBand();
            }
            global::WelmeNia.EqTsp eqTsp = new global::WelmeNia.EqTsp();
            if (global::WelmeNia.EqTsp.IsEnable)
            {
                eqTsp.SamplingRate = this.parameter.SamplingRate.Value;
                eqTsp.FftPoints = this.parameter.FftPoint;
                eqTsp.NewM = m;
                eqTsp.CalcStreachBand();
            }

            double[] re = new double[parameter.FftPoint];
            double[] im = new double[parameter.FftPoint];
            // Computes only the lower half, DC and Nyquist included; the loop after this one
            // derives bins above FftPoint/2 from it.
            for (int i = 0; i <= parameter.FftPoint / 2; i++) //位相を計算
            {
                if (parameter.IsManualFrequency)
                {

                    if (parameter.ManualFrequencyPoints.Contains(i))
                    {
                        re[i] = powerFilter[i] * Math.Cos(u(parameter, i));
                        im[i] = -1 * powerFilter[i] * Math.Sin(u(parameter, i));
                    }
                    else
                    {
                        re[i] = 0;
                        im[i] = 0;
                    }

                }
                else
                {
                    // The external generator supplies real and imaginary factors for bin i, and
                    // each is weighted by powerFilter[i].
                    if (global::WelmeNia.PinkTsp.IsEnable)
                    {
                        double re_,im_;
                        pinkTsp.Calc(i, out re_, out im_);
                        re[i] = powerFilter[i] * re_;
                        im[i] = powerFilter[i] * im_;
                    }
                    else if(global::WelmeNia.EqTsp.IsEnable)
                    {
                        double re_, im_;
                        eqTsp.Calc(i, out re_, out im_);
                        re[i] = powerFilter[i] * re_;
                        im[i] = powerFilter[i] * im_;
                    }
                    else
                    {
                        // Default path: magnitude powerFilter[i] at angle u(i).
                        re[i] = powerFilter[i] * Math.Cos(u(parameter, i));
                        im[i] = 1 * powerFilter[i] * Math.Sin(u(parameter, i));
                        // phases gets lower-half angles only on this path but upper-half angles on
                        // every path. The list is only written to the phase CSV.
                        phases.Add(u(parameter, i));
                    }

                }
            }
            // Fills bins N/2+1..N−1 with X[N−k] = conj(X[k]), the symmetry a spectrum needs for a
            // real time signal. For example, with N = 8, bin 5 takes the conjugate of bin 3.
            for (int i = parameter.FftPoint / 2 + 1; i <= parameter.FftPoint - 1; i++)
            {
                re[i] = re[parameter.FftPoint - i];
                im[i] = -1 * im[parameter.FftPoint - i];
                phases.Add(u(parameter, parameter.FftPoint - i));
            }

            Complex[] waveOnF = new Complex[parameter.FftPoint];
            for (int i = 0; i < waveOnF.Length; i++)
            {
                waveOnF[i] = new Complex(re[i], im[i]);
            }
            this.SetWaveFrequency(waveOnF);
            DebugTextWriter.SavePhaseData("TSP生成時の位相データ.csv", phases);

            DebugTextWriter.SaveWaveFrequency("IFFT前", parameter, waveOnF);
            Complex[] waveOnT = this.GetWaveOnTime();
            DebugTextWriter.SaveWaveTime("振幅調整前", parameter, waveOnT);
            DebugTextWriter2.AddWaveTime(parameter, waveOnT);
            DebugTextWriter3.AddWaveTime(parameter, waveOnT);
            MyDebug2.ShowMessageBox("振幅調整前RMS:", MyDebug2.GetRms(waveOnT).ToString());
            DebugTextWriter.SaveWaveTime2("振幅調整前_実虚", parameter, waveOnT);
            // Peak of the real part only; the imaginary part is neither measured nor scaled below.
            double max = 0;
            for (int i = 0; i < waveOnT.Length; i++)
            {
                if (max < Math.Abs(waveOnT[i].R))
                {
                    max = Math.Abs(waveOnT[i].R);
                }
            }
            MyDebug.ZMeas.WriteLine("TSP信号の振幅最大値：" + max);
            Debug.WriteLine("TSP振幅最大値：" + max.ToString("0.000"));

            // Makes the largest |real| sample equal Amplitude; a peak of 0.02 with Amplitude 1.0
            // multiplies each real sample by 50. If every real sample is zero, max stays 0 and the
            // division yields NaN.
            for (int i = 0; i < waveOnT.Length; i++)
            {
                waveOnT[i].R = waveOnT[i].R / max * this.parameter.Amplitude;
            }
            // Rotation after scaling moves samples but keeps the peak value.
            waveOnT = timeShift(waveOnT, this.parameter.TimeShift);

            MyDebug2.ShowMessageBox("振幅調整後RMS:", MyDebug2.GetRms(waveOnT).ToString());
            DebugTextWriter.SaveWaveTime("振幅調整後",parameter, waveOnT);
            // The file gets the scaled, rotated samples, and IsStraightTime is handed to WaveFile
            // as it stands.
            WaveFile waveFile = new WaveFile((int)parameter.SamplingRate.Value, parameter.IsStraightTime);

            waveFile.SetWaveContents(waveOnT);
            waveFile.SaveFile();

            // Stores the final wave and re-reads its spectrum so the PowerByOne search sees the
            // scaled, rotated signal rather than the spectrum built above.
            this.SetWaveTime(waveOnT);
            waveOnF = this.GetWaveOnFreuency();
            DebugTextWriter.SaveWaveFrequency("振幅調整&FFT後", parameter, waveOnF);
            DebugTextWriter.SaveDoubleData("振幅調整&FFT後の位相.csv", WelmeNia.PhaseUtil.CalcContinusPhase(waveOnF));


            // PowerByOne is the largest bin magnitude; TspParameter.PowerByOneDb reports it as
            // 20·log10 of that value.
            double powerByOne = 0;
            for (int i = 0; i < waveOnF.Length; i++)
            {
                if (powerByOne < waveOnF[i].abs)
                {
                    powerByOne = waveOnF[i].abs;
                }
            }
            this.parameter.PowerByOne = powerByOne;
        }

        /// <summary>
        /// When IsEnableBrirotro is set, returns a new wave whose spectrum keeps only bins
        /// BandpassLowCofPoint..BandpassHighCofPoint, their mirrors and the Nyquist bin. That band
        /// is the one calcPowerFilter removes from the excitation. Otherwise the same input
        /// instance comes back.
        /// </summary>
        internal ComplexWave CancelForBrirotro(ComplexWave input)
        {
            if (this.parameter.IsEnableBrirotro)
            {


                Complex[] cs = input.GetWaveOnFreuency();
                for (int i = 0; i < this.parameter.BandpassLowCofPoint; i++)
                {
                    cs[i].R = 0;
                    // (cs.Length − i) % cs.Length maps i = 0 back to bin 0, so DC is never indexed
                    // past the end; for i ≥ 1 it is the mirror bin.
                    cs[(cs.Length - i) % cs.Length].R = 0;

                    cs[i].I = 0;
                    cs[(cs.Length - i) % cs.Length].I = 0;
                }
                // Stops below cs.Length/2, which leaves the Nyquist bin alone. i starts at
                // BandpassHighCofPoint + 1 ≥ 1, so cs.Length − i needs no modulo here.
                for (int i = this.parameter.BandpassHighCofPoint + 1; i < (cs.Length / 2); i++)
                {
                    cs[i].R = 0;
                    cs[cs.Length - i].R = 0;

                    cs[i].I = 0;
                    cs[cs.Length - i].I = 0;
                }

                ComplexWave cComplexW = new ComplexWave(cs.Length);
                cComplexW.SetWaveFrequency(cs);
                return cComplexW;
            }
            else
            {
                return input;
            }
        }

        private void calcRandomSin()
        {

            Random r = new Random();
            Complex[] freWave = new Complex[parameter.FftPoint];
            for (int i = 0; i <= parameter.FftPoint / 2; i++)
            {
                //周波数のインデックスが、フィルタの帯域内の時は、サインの偏角をランダムに出す。
                if (parameter.LowCofPoint <= i && i < parameter.HighCofPoint)
                {
                    double per = 2 * Math.PI * r.NextDouble();
                    freWave[i] = Complex.GetComplex(1, per);
                }
                else
                {
                    freWave[i] = new Complex();
                }
            }
            for (int i = parameter.FftPoint / 2 + 1; i <= parameter.FftPoint - 1; i++)
            {
                double real = freWave[parameter.FftPoint - i].R;
                double imag = -1 * freWave[parameter.FftPoint - i].I;
                freWave[i] = new Complex(real, imag);
            }
            this.SetWaveFrequency(freWave);
            Complex[] waveOnTime = this.GetWaveOnTime();
            double max = 0;
            for (int i = 0; i < waveOnTime.Length; i++)
            {
                if (max < Math.Abs(waveOnTime[i].R))
                {
                    max = Math.Abs(waveOnTime[i].R);
                }
            }
            MyDebug.ZMeas.WriteLine("TSP信号の振幅最大値：" + max);
            for (int i = 0; i < waveOnTime.Length; i++)
            {
                waveOnTime[i].R = waveOnTime[i].R / max * parameter.Amplitude;
            }

            waveOnTime = timeShift(waveOnTime, parameter.TimeShift);

            this.SetWaveTime(waveOnTime);
            freWave = this.GetWaveOnFreuency();
        }
        /// <summary>
        /// Builds a multi-sine. Each bin of ManualFrequencyPoints within 0..FftPoint/2 gets
        /// Complex.GetComplex(1, angle) with a random angle, and other bins are zero. powerFilter
        /// is not applied. Frequencies that round to the same bin give one component, and points
        /// above FftPoint/2 are never matched. Scaling and rotation follow calcTsp, but no wave
        /// file is written and PowerByOne is left as it was.
        /// </summary>
        private void calcMultiSin()
        {
            // An unseeded Random, so the angles, and with them the time wave, are not fixed
            // between calls to Create.
            Random r = new Random();
            Complex[] freWave = new Complex[parameter.FftPoint];
            for (int i = 0; i <= parameter.FftPoint / 2; i++)
            {
                //周波数のインデックスが、手動指定の周波数の時は、サインの偏角をランダムに出す。
                if (parameter.ManualFrequencyPoints.Contains(i))
                {
                    double per = 2 * Math.PI * r.NextDouble();
                    freWave[i] = Complex.GetComplex(1, per);
                }
                else
                {
                    freWave[i] = new Complex();
                }
            }
            // Same conjugate mirror as in calcTsp, keeping the time wave real.
            for (int i = parameter.FftPoint / 2 + 1; i <= parameter.FftPoint - 1; i++)
            {
                double real = freWave[parameter.FftPoint - i].R;
                double imag = -1 * freWave[parameter.FftPoint - i].I;
                freWave[i] = new Complex(real, imag);
            }
            this.SetWaveFrequency(freWave);
            Complex[] waveOnTime = this.GetWaveOnTime();
            double max = 0;
            for (int i = 0; i < waveOnTime.Length; i++)
            {
                if (max < Math.Abs(waveOnTime[i].R))
                {
                    max = Math.Abs(waveOnTime[i].R);
                }
            }
            MyDebug.ZMeas.WriteLine("TSP信号の振幅最大値：" + max);
            // If no listed bin falls inside 0..FftPoint/2, or ManualFrequency is null, the
            // spectrum is zero, max stays 0 and each sample becomes NaN.
            for (int i = 0; i < waveOnTime.Length; i++)
            {
                waveOnTime[i].R = waveOnTime[i].R / max * parameter.Amplitude;
            }

            waveOnTime = timeShift(waveOnTime, parameter.TimeShift);

            this.SetWaveTime(waveOnTime);
            freWave = this.GetWaveOnFreuency();
        }

        /// <summary>
        /// Takes ManualWaveOnTime directly as the real part of the time wave, then scales the peak
        /// to Amplitude and rotates by TimeShift like the other generators.
        /// </summary>
        private void calcWaveFromOnTime()
        {
            Complex[] wave = new Complex[1];
            wave = new Complex[parameter.FftPoint];
            // ManualWaveOnTime must hold at least FftPoint values; only the first FftPoint are
            // read.
            for (int i = 0; i < wave.Length; i++)
            {
                int tei = 0;
                if (i + tei < wave.Length)
                {
                    wave[i + tei] = new Complex(parameter.ManualWaveOnTime[i], 0);
                }
                else
                {
                    wave[i + tei - wave.Length] = new Complex(parameter.ManualWaveOnTime[i], 0);
                }
            }
            double max = 0;
            for (int i = 0; i < wave.Length; i++)
            {
                if (max < Math.Abs(wave[i].R))
                {
                    max = Math.Abs(wave[i].R);
                }
            }
            MyDebug.ZMeas.WriteLine("TSP信号の振幅最大値：" + max);
            for (int i = 0; i < wave.Length; i++)
            {
                wave[i].R = wave[i].R / max * parameter.Amplitude;
            }

            wave = timeShift(wave, parameter.TimeShift);

            this.SetWaveTime(wave);
            Complex[] waveOnF = this.GetWaveOnFreuency();
        }


        /// <summary>
        /// Rotates data circularly to the right: result[i] = data[(i − shift) mod N]. With N = 8
        /// and shift = 3, result[0..2] = data[5..7] and result[3..7] = data[0..4]. shift must lie
        /// within 0..data.Length; 0 and data.Length both give an unchanged copy. The result is a
        /// new array, and data is only read.
        /// </summary>
        private Complex[] timeShift(Complex[] data, int shift)
        {
            Complex[] shiftData = new Complex[data.Length];
            for (int i = 0; i < shift; i++)
            {
                shiftData[i] = new Complex(data[data.Length - shift + i].R, data[data.Length - shift + i].I);
            }
            for (int i = shift; i < data.Length; i++)
            {
                shiftData[i] = new Complex(data[i - shift].R, data[i - shift].I);
            }

            return shiftData;
        }

        /// <summary>
        /// Fills bins 0..FftPoint/2 in order: band mask, optional OctaveFilter2 and
        /// InverseSincFilter gains, then the optional Brirotro notch. Mirroring comes last so the
        /// upper half reflects every step.
        /// </summary>
        private void calcPowerFilter()
        {
            //シグナルの内全部に割当される値(1 で振幅 1)
            double clossPowerOnF = 1.0/2;

            // calcTsp later scales the time peak to Amplitude, so this level sets only each bin's
            // weight relative to the others, not the output level.
            powerFilter = new double[parameter.FftPoint];

            if (parameter.IsPowerFilterOn)
            {
                //FFTのデータ数より幅広い、フィルタが存在してはならない
                if (parameter.FftPoint < parameter.HighCofPoint + parameter.LowCofPoint)
                {
                    // The message is only shown; execution continues into the loops below.
                    MessageTransfer.ShowSpecialMessage("エラー：FFTPoint より、パワーのインデックスが大きい", "エラー");
                }
                //(0～(FftPoint/2))をフィルタにかけているから、2で割っている
                //(parameter.FftPoint/2)がナイキスト周波数
                for (int i = 0; i < parameter.LowCofPoint; i++)
                {
                    powerFilter[i] = 0;
                }
                // The band is inclusive at both ends. With LowCofPoint 2 and HighCofPoint 5, bins
                // 2..5 get 1/2, while bins 0, 1 and 6..FftPoint/2 get 0.
                for (int i = parameter.LowCofPoint; i <= parameter.HighCofPoint; i++)
                {
                    powerFilter[i] = clossPowerOnF;
                }
                for (int i = parameter.HighCofPoint + 1; i <= parameter.FftPoint / 2; i++)
                {
                    powerFilter[i] = 0;
                }
            }
            else
            {
                for (int i = 0; i <= parameter.FftPoint / 2; i++)
                {
                    powerFilter[i] = clossPowerOnF;
                }
            }
            //周波数特性に対する、オンオフを適用
            if (OctaveFilter2.IsEnable)
            {
                OctaveFilter2 wave = new OctaveFilter2();
                for (int i = 0; i <= parameter.FftPoint / 2; i++)
                {
                    // GetValue takes the bin's frequency in Hz, i × UnitFrequency.
                    double frequncy = parameter.UnitFrequency * i;
                    powerFilter[i] *= wave.GetValue(frequncy);
                }
            }

            if (InverseSincFilter.IsEnable)
            {
                InverseSincFilter wave = new InverseSincFilter(parameter.FftPoint);
                for (int i = 0; i <= parameter.FftPoint / 2; i++)
                {
                    double frequncy = parameter.UnitFrequency * i;
                    powerFilter[i] *= wave.GetValue(frequncy);
                }
            }

            // Applied after the gains so the Brirotro band ends at exactly zero whatever the
            // filters returned. CancelForBrirotro later keeps only this band of a response.
            if (parameter.IsEnableBrirotro)
            {
                for (int i = parameter.BandpassLowCofPoint; i <= parameter.BandpassHighCofPoint; i++)
                {
                    powerFilter[i] = 0;
                }
            }

            // Copies bin N/2 − i to N/2 + i for i = 1..N/2−1, giving powerFilter[N − k] =
            // powerFilter[k]. Bins 0 and N/2 have no partner and stay as computed. Any value the
            // band loops wrote above N/2 is overwritten here.
            for (int i = 1; i < parameter.FftPoint / 2; i++)
            {
                powerFilter[parameter.FftPoint / 2 + i] = powerFilter[parameter.FftPoint / 2 - i];
            }
        }

        /// <summary>
        /// Divides vWave by iWave with ComplexWave.ParallelDivision, edits the spectrum array read
        /// from the quotient and returns the quotient. The division, spectrum-read and editing
        /// times go to MyDebug.ZMeas.
        /// </summary>
        internal ComplexWave DivisionAndFilter(ComplexWave vWave, ComplexWave iWave)
        {
            Stopwatch watch = Stopwatch.StartNew();
            ComplexWave div = ComplexWave.ParallelDivision(vWave, iWave);
            watch.Stop();
            long ms = watch.ElapsedMilliseconds;

            watch.Restart();

            Complex[] cDiv = div.GetWaveOnFreuency();

            watch.Stop();
            long ms3 = watch.ElapsedMilliseconds;
            watch.Restart();
            if (!this.Parameter.IsManualFrequency)
            {
                if (ConstValues.DebugIsEnableFrequencyFilterZero)
                {
                    // Zeroes bins 0..LowCofPoint and HighCofPoint..FftPoint/2, both inclusive, so
                    // only bins strictly between the cutoffs survive. For example, LowCofPoint 2
                    // and HighCofPoint 5 leave bins 3 and 4.
                    for (int i = 0; i < parameter.LowCofPoint + 1; i++)
                    {
                        cDiv[i].R = 0;
                        cDiv[i].I = 0;
                    }
                    for (int i = parameter.HighCofPoint; i <= parameter.FftPoint / 2; i++)
                    {
                        cDiv[i].R = 0;
                        cDiv[i].I = 0;
                    }
                }
                else if (ConstValues.DebugIsEnableFrequencyFilter6dB)
                {
                    // This variant zeroes only bins below LowCofPoint and keeps all above.
                    for (int i = 0; i < parameter.LowCofPoint; i++)
                    {
                        cDiv[i].R = 0;
                        cDiv[i].I = 0;
                    }
                }
            }

            // Rebuilds bins above N/2 from their mirrors after the zeroing, so the edited lower
            // half decides the upper half too. With IsEnableHukusoKyoyaku set the copy is the
            // complex conjugate; otherwise the imaginary part keeps its sign.
            for (int i = 1; i < parameter.FftPoint / 2; i++)
            {
                if (!ConstValues.IsEnableHukusoKyoyaku)
                {
                    cDiv[parameter.FftPoint / 2 + i].R = cDiv[parameter.FftPoint / 2 - i].R;
                    cDiv[parameter.FftPoint / 2 + i].I = cDiv[parameter.FftPoint / 2 - i].I;
                }
                else
                {
                    cDiv[parameter.FftPoint / 2 + i].R = cDiv[parameter.FftPoint / 2 - i].R;
                    cDiv[parameter.FftPoint / 2 + i].I = -1 * cDiv[parameter.FftPoint / 2 - i].I;
                }
            }
            // Read while the stopwatch still runs, so ms4 covers the zeroing and mirroring steps.
            long ms4 = watch.ElapsedMilliseconds;
            MyDebug.ZMeas.WriteLine("div:" + ms.ToString());
            MyDebug.ZMeas.WriteLine("fft:" + ms3.ToString());
            MyDebug.ZMeas.WriteLine("other:" + ms4.ToString());
            return div;
        }

        internal void SaveToXml(string fileName, string copyFileName)
        {
            this.parameter.SaveToXml(fileName, copyFileName);
        }

        internal void LoadFromXml(string fileName)
        {
            parameter.LoadFromXml(fileName);
        }


        /// <summary>
        /// Returns the real parts of the stored time wave as doubles, multiplied by +1 when isUseF2
        /// is true and −1 otherwise.
        /// </summary>
        public double[] getTspWaveOnT(bool isUseF2)
        {
            double inversion;
            if (isUseF2)
            {
                inversion = 1;
            }
            else
            {
                inversion = -1;
            }
            double[] waveOnT = new double[this.GetWaveOnTime().Length];
            for (int i = 0; i < waveOnT.Length; i++)
            {
                if (this.Parameter.IsStraightTime)
                {
                    waveOnT[i] = inversion * GetWaveOnTime()[i].R;
                }
                else
                {
                    // With IsStraightTime false the order is reversed: for four samples the output
                    // is R[3], R[2], R[1], R[0].
                    waveOnT[i] = inversion * GetWaveOnTime()[waveOnT.Length - 1 - i].R;
                }

            }
            return waveOnT;
        }

        /// <summary>
        /// Sends the samples from getTspWaveOnT, with their sign chosen by isPositiveWave, to
        /// App2504.TransferWave together with the sampling rate and loopCount, and returns its
        /// integer result as is.
        /// </summary>
        public int Transfer(double sg,bool isPositiveWave,int loopCount)
        {
            double[] waveOnT = getTspWaveOnT( isPositiveWave);
            return App2504.TransferWave(parameter.SamplingRate, waveOnT, loopCount);
        }

        /// <summary>
        /// When IsManualFrequency is false, returns a new wave whose lower-half bins keep input
        /// values only for LowCofPoint ≤ i &lt; HighCofPoint, low cutoff inclusive and high
        /// exclusive. With manual frequencies the input instance is returned. The input spectrum
        /// needs at least FftPoint bins, since the loops run to FftPoint − 1.
        /// </summary>
        internal ComplexWave CancelForTspCof(ComplexWave input)
        {
            if (!this.Parameter.IsManualFrequency)
            {

                Complex[] cs = input.GetWaveOnFreuency();
                Complex[] csCancel = new Complex[cs.Length];
                for (int i = 0; i <= Parameter.FftPoint / 2; i++)
                {
                    if (i < parameter.LowCofPoint)
                    {
                        csCancel[i] = new Complex(0, 0);
                    }
                    else if (parameter.HighCofPoint <= i)
                    {
                        csCancel[i] = new Complex(0, 0);
                    }
                    else
                    {
                        csCancel[i] = new Complex(cs[i].R, cs[i].I);
                    }
                }
                for (int i = Parameter.FftPoint / 2 + 1; i <= Parameter.FftPoint - 1; i++)
                {
                    double re = cs[Parameter.FftPoint - i].R;
                    double im = -1 * cs[Parameter.FftPoint - i].I;
                    csCancel[i] = new Complex(re, im);
                }

                ComplexWave csComplexW = new ComplexWave(input.Length);
                csComplexW.SetWaveFrequency(csCancel);
                return csComplexW;
            }
            else
            {
                return input;
            }
        }

        /// <summary>
        /// Counterpart of CancelForTspCof for multi-sine runs. When IsManualFrequency is true,
        /// lower-half bins keep input values only at ManualFrequencyPoints, and a new wave is
        /// returned; otherwise input comes back as is.
        /// </summary>
        internal ComplexWave CancelForManualFrequency(ComplexWave input)
        {
            if (this.Parameter.IsManualFrequency)
            {
                Complex[] cs = input.GetWaveOnFreuency();
                Complex[] csCancel = new Complex[cs.Length];
                for (int i = 0; i <= Parameter.FftPoint / 2; i++)
                {
                    // ManualFrequencyPoints builds a new list on each access, so this test
                    // rebuilds it for every bin.
                    if (Parameter.ManualFrequencyPoints.Contains(i))
                    {
                        csCancel[i] = new Complex(cs[i].R, cs[i].I);
                    }
                    else
                    {
                        csCancel[i] = new Complex(0, 0);
                    }

                }
                for (int i = Parameter.FftPoint / 2 + 1; i <= Parameter.FftPoint - 1; i++)
                {
                    double re = cs[Parameter.FftPoint - i].R;
                    double im = -1 * cs[Parameter.FftPoint - i].I;
                    csCancel[i] = new Complex(re, im);
                }

                ComplexWave csComplexW = new ComplexWave(input.Length);
                csComplexW.SetWaveFrequency(csCancel);

                Complex[] waveOnF = csComplexW.GetWaveOnFreuency();
                for (int i = 0; i <= Parameter.FftPoint / 2; i++)
                {
                    if (Parameter.ManualFrequencyPoints.Contains(i))
                    {
                        if (waveOnF[i].abs == 0)
                        {
                            int g = 0;
                        }
                    }
                }

                return csComplexW;
            }
            else
            {
                return input;
            }
        }

        /// <summary>
        /// Wraps the current time samples in a separate ComplexWave that carries none of the TSP
        /// settings.
        /// </summary>
        internal ComplexWave GetComplexWave()
        {
            return new ComplexWave(this.GetWaveOnTime());
        }

        public int VirtualMethodFunction()
        {
            return 21;
        }
    }

}
