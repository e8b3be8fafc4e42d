/*
 * Runs one two-channel impedance measurement with a swept test pulse and turns it into an
 * impedance wave. Measure loads the pulse into the device and calls measureAandB, which averages
 * the channel A and B recordings into measAforCalcG and measBforCalcG. It then calls
 * calcZAndCancelFrequency, which reads those two arrays through CalcZ, so the two private steps
 * must run in that order. In DMode both steps call offlineMeasure instead, which builds A, B and Z
 * from the given VirtualZ. Every run fills a fresh MeasResultZsp, and a calibrated Z is added when
 * calZ is enabled.
 */
using System;
using System.Collections.Generic;
using Logic.Tsp;
using Logic.VirtualImpedance;
using Model;

namespace Logic.MeasSpeakerZ
{
    public class MeasConditionZsp
    {
        public TimeStreatchedPulse Tsp;
        public string Name { get; private set; } = "";
        /// <summary>
        /// Read only when Measure is called with isEnableCalZ true, so it must be assigned before
        /// then, for example by MeasSetZsp.SetCalZ.
        /// </summary>
        public AbstractCalibration calZ = null;
        /// <summary>
        /// Sample count returned by Tsp.Transfer; measureAandB uses it to size the wait for the
        /// device to finish playing.
        /// </summary>
        int lastTransmittedLength;
        /// <summary>
        /// Averaged, unfiltered time waves handed from measureAandB to calcZAndCancelFrequency;
        /// they stay null until the first completed hardware measurement.
        /// </summary>
        private double[] measAforCalcG;
        private double[] measBforCalcG;

        #region コンストラクター

        public MeasConditionZsp(string name, TspParameter param)
        {
            this.Name = name;

            // A null param leaves Tsp null; Measure needs a non-null Tsp, and GetDeepCopy keeps
            // the null.
            if (param != null)
            {
                this.Tsp = new TimeStreatchedPulse(param);
            }


            this.measAforCalcG = null;
            this.measBforCalcG = null;
        }

        #endregion

        #region ディープコピー

        /// <summary>
        /// The copy is rebuilt from Name and the Tsp parameter only, so calZ and the stored
        /// averages are not carried over, and the copy gets its own TimeStreatchedPulse.
        /// </summary>
        public MeasConditionZsp GetDeepCopy()
        {
            MeasConditionZsp copied;

            if (this.Tsp == null)
            {
                copied = new MeasConditionZsp(this.Name, null);
            }
            else
            {
                copied = new MeasConditionZsp(this.Name, this.Tsp.Parameter);
            }

            return copied;
        }

        #endregion

        #region 測定 internal MeasResultZsp Measure(...)

        /// <summary>
        /// 測定と演算。参照先でIoがDModeの場合、オフライン測定も行う。
        /// </summary>
        /// <returns></returns>
        internal MeasResultZsp Measure(VirtualZ virtualZ, bool isEnableCalZ)
        {
            TspParameter prm = this.Tsp.Parameter;
            MeasResultZsp result = new MeasResultZsp();
            MessageTransfer.ShowGeneralMessage(this.Name + "の測定を実行。各レンジ送信、TSP転送、測定、演算結果を保存", true);


            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            App2504.SetSamplingRate(this.Tsp.Parameter.SamplingRate);
            // Transfer must run before measureAandB, because the length it returns sets how long
            // each acquisition waits.
            double tspRatio = 1.0;
            this.lastTransmittedLength = this.Tsp.Transfer(tspRatio, true, CountParam.SwLoopCount);

            measureAandB(result, virtualZ);
            System.Windows.Forms.Application.DoEvents();

            // A cancel during averaging ends the run here, with WaveA and WaveB still null and no
            // Z calculated.
            if (ConstValues.CancelMeasuring)
            {
                MessageTransfer.ShowGeneralMessage("測定がキャンセルされました", true);
                return result;
            }

            sw.Stop();
            long elapsedTime = sw.ElapsedMilliseconds;
            MessageTransfer.ShowGeneralMessage("測定終了！　測定＋データ転送時間：" + elapsedTime.ToString() + "[msec]", true);


            // Zsp演算
            sw.Restart();
            this.calcZAndCancelFrequency(result, isEnableCalZ, virtualZ);

            sw.Stop();
            long elapsedTime2 = sw.ElapsedMilliseconds;
            MessageTransfer.ShowGeneralMessage("Z演算終了！　演算時間：" + elapsedTime2.ToString() + "[msec]", true);

            return result;
        }

        #endregion

        #region measure system AB : private void measureAandB()

        /// <summary>
        /// A特性とB特性を測定して、this.measAforCalcGとthis.measBforCalcGに格納する。
        /// </summary>
        private void measureAandB(MeasResultZsp result, VirtualZ virtualZ)
        {
            // In DMode no hardware is touched; offlineMeasure fills WaveA, WaveB and WaveZ from
            // the virtual impedance.
            if (ConstValues.IoDevice == ConstValues.IoDeviceType.DMode)
            {
                this.offlineMeasure(result, virtualZ);
            }
            else
            {
                // 合計読み出し長。マージン有り。
                int readLength = CountParam.MarginSizeChAB + CountParam.SwLoopCount * this.Tsp.Length;
                // Each read holds a margin header followed by SwLoopCount back-to-back pulse
                // periods. For example, margin 100, SwLoopCount 2 and Tsp.Length 1024 give
                // readLength 2148, and period m starts at 100 + m*1024.
                double[] avrA = new double[this.Tsp.Length];
                double[] avrB = new double[this.Tsp.Length];

                // Each pass triggers one acquisition and adds every period of both channels into
                // avrA and avrB. A cancel between passes returns before anything is stored in
                // result or in the fields.
                for (int n = 0; n < CountParam.AveragePoint; n++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    if (ConstValues.CancelMeasuring)
                    {
                        return;
                    }
                    MessageTransfer.ShowGeneralMessage("測定開始：" + (n + 1).ToString() + "/" + CountParam.AveragePoint.ToString() + "回目", false);
                    System.Windows.Forms.Application.DoEvents();


                    System.Threading.Thread.Sleep(10);
                    App2504.Measure(isTrigger: true, readCHA: true, readChB: true, isLoop: false);

                    // 本来の送信時間 = this.loopCount * this.lastTransmittedLength / this.Tsp.Parameter.SamplingRate.Value;
                    double cyclicTransmitTime =
                        (double)ConstValues.HwLoopCount * this.lastTransmittedLength / this.Tsp.Parameter.SamplingRate.Value;
                    // The wait is 200 ms plus the hardware loop play time. For example,
                    // HwLoopCount 2 with 48000 transmitted samples at a rate of 48000 gives 2 s,
                    // so the thread sleeps 2200 ms.
                    System.Threading.Thread.Sleep((int)(200 + cyclicTransmitTime * 1000)); // 200msec + 測定全体の秒数[msec]

                    if (ConstValues.PollingMeasFinished)
                    {
                        while (App2504.IsBusy())
                        {
                            System.Threading.Thread.Sleep(10);
                        }
                    }

                    short[] tempChA, tempChB;
                    App2504.GetWaveChannelAB(readLength, out tempChA, out tempChB);

                    Model.MyDebug.WriteCsvFromSignal("CHA読み込みデータ.csv", tempChA);
                    
                    // ヘッダのマージンを除いて、加算平均
                    for (int m = 0; m < CountParam.SwLoopCount; m++)
                    {
                        for (int k = 0; k < this.Tsp.Length; k++)
                        {
                            // Raw samples are converted with each channel's own calibration before
                            // summing, so the sums are of normalized values.
                            avrA[k] += ChACal.GetNormalizedValue(tempChA[CountParam.MarginSizeChAB + m * this.Tsp.Length + k]);
                            avrB[k] += ChBCal.GetNormalizedValue(tempChB[CountParam.MarginSizeChAB + m * this.Tsp.Length + k]);
                        }
                    }
                }

                // 加算平均を均す
                for (int k = 0; k < this.Tsp.Length; k++)
                {
                    // The divisor counts every summed period; for example, AveragePoint 4 and
                    // SwLoopCount 2 divide each sum by 8.
                    avrA[k] /= CountParam.AveragePoint * CountParam.SwLoopCount;
                    avrB[k] /= CountParam.AveragePoint * CountParam.SwLoopCount;
                }

                LevelMeter.ChA.SetWave(avrA);
                LevelMeter.ChB.SetWave(avrB);


                // The copies are taken before CancelForManualFrequency runs, so CalcZ works on the
                // plain averages while WaveA and WaveB get the frequency cancellation.
                this.measAforCalcG = new double[avrA.Length];
                avrA.CopyTo(this.measAforCalcG, 0);
                this.measBforCalcG = new double[avrB.Length];
                avrB.CopyTo(this.measBforCalcG, 0);


                result.WaveA = new ComplexWave(avrA);
                result.WaveB = new ComplexWave(avrB);
                result.WaveZ = null;
                result.WaveCalibratedZ = null;
                result.WaveA = this.Tsp.CancelForManualFrequency(result.WaveA);
                result.WaveB = this.Tsp.CancelForManualFrequency(result.WaveB);
            }
        }

        #endregion

        #region Z演算　private void calcZAndCancelFrequency(...)

        /// <summary>
        /// Z receives the same manual-frequency cancellation as WaveA and WaveB, plus
        /// CancelForTspCof. Only after that is the optional calibration applied, so calZ always
        /// sees the filtered Z.
        /// </summary>
        private void calcZAndCancelFrequency(MeasResultZsp result, bool isEnableCalZ, VirtualZ virtualZ)
        {
            if (ConstValues.IoDevice == ConstValues.IoDeviceType.DMode)
            {
                this.offlineMeasure(result, virtualZ);
            }
            else
            {
                Complex[] tempImpedance = MeasConditionZsp.CalcZ(this.measAforCalcG, this.measBforCalcG);

                result.WaveZ = new ComplexWave(tempImpedance);
                result.WaveZ = this.Tsp.CancelForManualFrequency(result.WaveZ);
                result.WaveZ = this.Tsp.CancelForTspCof(result.WaveZ);

                if (isEnableCalZ)
                {
                    result.WaveCalibratedZ = this.calZ.Cal(result.WaveZ);
                }
            }
        }


        #endregion

        #region オフライン測定 private void offlineMeasure(MeasResultZsp result, VirtualZ virtualZ)

        /// <summary>
        /// 仮想インピーダンスを使って、
        /// オフラインで測定と演算をする。
        /// </summary>
        private void offlineMeasure(MeasResultZsp result, VirtualZ virtualZ)
        {
            TspParameter prm = this.Tsp.Parameter;
            // The virtual impedance is sampled at the pulse's FFT point count and sampling rate so
            // that it can be multiplied bin by bin with WaveA.
            ComplexWave virtualComplexZ = virtualZ.GetComplexWave(prm.FftPoint, prm.SamplingRate);

            result.WaveA = new ComplexWave(prm.FftPoint);
            result.WaveA.SetWaveTime(this.Tsp.getTspWaveOnT(isUseF2: true));

            // B is the pulse shaped by the virtual impedance; DivisionAndFilter then divides B by
            // A to recover that impedance as WaveZ.
            result.WaveB = ComplexWave.Multiply(result.WaveA, virtualComplexZ);
            System.Random ran = new System.Random();
            double k = 0.0;
            Complex[] tempBtime = result.WaveB.GetWaveOnTime();
            // Adds uniform noise in the range -k to +k to the real part of each time sample of B.
            for (int m = 0; m < tempBtime.Length; m++)
            {
                // ノイズを加算
                tempBtime[m].R += k * (-1.0 + 2.0 * ran.NextDouble());
            }
            result.WaveB.SetWaveTime(tempBtime);
            result.WaveZ = this.Tsp.DivisionAndFilter(result.WaveB, result.WaveA);
        }

        #endregion

        #region static Complex[] CalcZ(double[] timeA, double[] timeB)

        /// <summary>
        /// G成分が0.1付近になってしまう
        /// </summary>
        public static Complex[] CalcZ(double[] timeA, double[] timeB)
        {
            // A特性に対する抵抗
            double ra = 100;

            double rb = 0.1;

            // Both inputs must have the same length, and that length must be one FftOld_ accepts,
            // because a single FFT object transforms both and freZ is sized by it.
            int pointLength = timeA.Length;

            FftOld_ tempFftA = new FftOld_(pointLength);

            Complex[] freA = tempFftA.ExeFft(timeA);
            Complex[] freB = tempFftA.ExeFft(timeB);
            Complex[] freZ = new Complex[pointLength];

            // For each bin up to N/2, Z = rb * (ra*B - A) / A. For example, A = 1 and B = 0.02
            // give ra*B - A = 1, a quotient of 1 and Z = 0.1.
            for (int k = 0; k <= pointLength / 2; k++)
            {
                Complex aHenkakuB = new Complex(
                    ra * freB[k].R - freA[k].R,
                    ra * freB[k].I - freA[k].I);
                Complex zHenkakuAtoB = Complex.Division(aHenkakuB, freA[k]);
                freZ[k] = new Complex(rb * zHenkakuAtoB.R, rb * zHenkakuAtoB.I);
            }
            // Fills the bins above N/2 from their mirror bins below it via CreateHukusoKyoyaku.
            // For example, with 8 points bins 0–4 are computed, and bins 5, 6 and 7 come from bins
            // 3, 2 and 1.
            for (int n = 1; n < pointLength / 2; n++)
            {
                freZ[pointLength / 2 + n] = freZ[pointLength / 2 - n].CreateHukusoKyoyaku();
            }
            return tempFftA.ExeIfft(freZ);
        }

        #endregion


    }
}
