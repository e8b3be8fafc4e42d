/*
 * Drives the interface for single-channel work: it can send the test pulse, play it a set number
 * of times or in a loop, or record one channel once. Measure transfers the pulse and then calls
 * measure, which triggers a capture and waits for playback. measure then reads channel A or B as
 * chosen by ConstValues.IsSingleChA, normalizes it with that channel's calibration, windows it and
 * stores it in MeasResultSingle.Wave. Averaging is not supported, so AveragePoint and SwLoopCount
 * must both be 1. In DMode the stored wave is the pulse itself.
 */
using System;
using Logic.Tsp;
using Model;

namespace Logic.MeasSingle
{
    public class MeasConditionSingle
    {
        public TimeStreatchedPulse Tsp;
        public string Name { get; private set; } = "";
        /// <summary>
        /// Sample count returned by Tsp.Transfer in Measure; measure uses it to size the wait after
        /// the trigger.
        /// </summary>
        int lastTransmittedLength;

        #region コンストラクター

        public MeasConditionSingle(string name, TspParameter param)
        {
            this.Name = name;

            // A null param leaves Tsp null; every other method needs Tsp to be set.
            if (param != null)
            {
                this.Tsp = new TimeStreatchedPulse(param);
            }
        }

        #endregion

        #region 信号を転送するだけ

        public void SimpleTransfer()
        {
            CountParam.ManualSampleNumber = 0;
            double[] tspWave = this.Tsp.getTspWaveOnT(isUseF2: true);
            App2504.TransferWaveSimple(this.Tsp.Parameter.SamplingRate, tspWave);

        }

        #endregion



        #region 繰り返し再生

        internal void TestDriving(int count)
        {
            // count is cast to byte, so only values from 0 to 255 reach the device unchanged.
            App2504.SetLoopCount((byte)count, isEnableCyclicBoot: true);
            App2504.Measure(isTrigger: true, readCHA: false, readChB: false, isLoop: false);
        }

        internal void StartLoopDriving()
        {
            // Pairs with StopLoopDriving, which sends the same command with isTrigger false.
            App2504.SetLoopCount(0, isEnableCyclicBoot: false);
            bool isLoop = true;
            App2504.Measure(isTrigger: true, readCHA: false, readChB: false, isLoop);
        }

        internal void StopLoopDriving()
        {
            App2504.Measure(isTrigger: false, readCHA: false, readChB: false, isLoop: false);
        }

        internal MeasResultSingle Measure()
        {
            // Rejects any averaging setup with ArgumentException before anything is sent to the
            // device; measure repeats this check.
            if (CountParam.AveragePoint != 1)
            {
                throw new ArgumentException("CountParam.AveragePointが無効です:" + CountParam.AveragePoint.ToString());
            }
            if (CountParam.SwLoopCount != 1)
            {
                throw new ArgumentException("CountParam.SwLoopCountが無効です:" + CountParam.SwLoopCount.ToString());
            }


            // Each stopwatch accumulates separately; measure starts and stops them around its own
            // phases.
            System.Diagnostics.Stopwatch watchMeasuring = new System.Diagnostics.Stopwatch();
            System.Diagnostics.Stopwatch watchTransfer = new System.Diagnostics.Stopwatch();
            System.Diagnostics.Stopwatch watchCalc = new System.Diagnostics.Stopwatch();
            System.Diagnostics.Stopwatch watchAll = new System.Diagnostics.Stopwatch();

            TspParameter prm = this.Tsp.Parameter;

            MeasResultSingle result = new MeasResultSingle();
            App2504.SetSamplingRate(this.Tsp.Parameter.SamplingRate);
            double tspRatio = 1.0;

            // Transfer must come first, because its returned length sets the wait inside measure.
            this.lastTransmittedLength = this.Tsp.Transfer(tspRatio, true, CountParam.SwLoopCount);
            this.measure(result, watchMeasuring, watchTransfer, watchCalc);
            long measTime = watchMeasuring.ElapsedMilliseconds;
            long transTime = watchTransfer.ElapsedMilliseconds;
            long calcTime = watchCalc.ElapsedMilliseconds;

            System.Windows.Forms.Application.DoEvents();
            // If the cancel came before the capture, the result is returned with Wave still null
            // and no timing message.
            if (ConstValues.CancelMeasuring)
            {
                MessageTransfer.ShowGeneralMessage("測定がキャンセルされました", true);
                return result;
            }

            MessageTransfer.ShowGeneralMessage("測定：" + measTime.ToString() + "[msec], 転送：" + transTime.ToString() + "[msec], 計算："+calcTime.ToString()+"[msec]", false);

            return result;
        }

        #endregion
        #region measure private void measure(...)

        /// <summary>
        /// ここで測定結果が格納される。
        /// </summary>
        private void measure(MeasResultSingle result, System.Diagnostics.Stopwatch watchMeas, System.Diagnostics.Stopwatch watchTrans, System.Diagnostics.Stopwatch watchCalc)
        {

            // 単独測定の条件がみたされているかチェックする
            if (CountParam.AveragePoint != 1)
            {
                throw new ArgumentException("CountParam.AveragePointが無効です:" + CountParam.AveragePoint.ToString());
            }
            if (CountParam.SwLoopCount != 1)
            {
                throw new ArgumentException("CountParam.SwLoopCountが無効です:" + CountParam.SwLoopCount.ToString());
            }

            // DMode fills the result from the pulse alone and never starts the stopwatches, so
            // every reported time is 0.
            if (ConstValues.IoDevice == ConstValues.IoDeviceType.DMode)
            {
                this.offlineMeasure(result);
            }
            else
            {
                // 合計読み出し長。マージン有り。
                ReadParam readParam;
                // With SwLoopCount fixed at 1, this is the margin plus one pulse period; for
                // example, margin 100 and Tsp.Length 1024 read 1124 samples.
                readParam.readLength = CountParam.MarginSizeChAB + CountParam.SwLoopCount * this.Tsp.Length;
                double[] avrA = new double[this.Tsp.Length];


                System.Windows.Forms.Application.DoEvents();
                if (ConstValues.CancelMeasuring)
                {
                    return;
                }
                watchMeas.Start();
                System.Threading.Thread.Sleep(1);
                App2504.Measure(isTrigger: true, readCHA: true, readChB: true, isLoop: false);
                // 本来の送信時間 = this.loopCount * this.lastTransmittedLength / this.Tsp.Parameter.SamplingRate.Value;
                double cyclicTransmitTime =
                    (double)ConstValues.HwLoopCount * this.lastTransmittedLength / this.Tsp.Parameter.SamplingRate.Value;
                // Waits 20 ms plus the hardware loop play time; for example, HwLoopCount 1 with
                // 24000 samples at a rate of 48000 gives 0.5 s, so the sleep is 520 ms.
                System.Threading.Thread.Sleep((int)(20 + cyclicTransmitTime * 1000)); // 20msec + 測定全体の秒数[msec]


                if (ConstValues.PollingMeasFinished)
                {
                    while (App2504.IsBusy())
                    {
                        System.Threading.Thread.Sleep(10);
                    }
                }
                watchMeas.Stop();

                watchTrans.Start();
                // The read starts at offset 0, and the loop below skips the margin header.
                short[] tempDataChA = MeasConditionSingle.GetMeasuredData(ref readParam);
                watchTrans.Stop();
                watchCalc.Start();
                // Only one period is summed, starting after the margin, so avrA holds the single
                // normalized capture rather than an average.
                for (int m = 0; m < CountParam.SwLoopCount; m++)
                {
                    for (int k = 0; k < this.Tsp.Length; k++)
                    {
                        avrA[k] +=
                            MeasConditionSingle.CalNormalizedValue(tempDataChA[CountParam.MarginSizeChAB + m * this.Tsp.Length + k]);
                    }
                }
                watchCalc.Stop();
                // Stopwatch.Start resumes without resetting, so calcTime covers both the summation
                // and the windowing.
                watchCalc.Start();
                // Both meter channels show the same unwindowed capture.
                LevelMeter.ChA.SetWave(avrA);
                LevelMeter.ChB.SetWave(avrA);

                // 窓関数をかける
                WindowFunctions windowFunction = new WindowFunctions();
                // The window type comes from ConstValues.WindowFunction, and the windowed wave is
                // what Measure returns.
                avrA = windowFunction.ExeWindow(avrA, ConstValues.WindowFunction);

                result.Wave = new ComplexWave(avrA);
                watchCalc.Stop();
            }
        }

        #endregion

        #region オフライン測定 private void offlineMeasure(MeasResultSingle result)

        private void offlineMeasure(MeasResultSingle result)
        {
            TspParameter prm = this.Tsp.Parameter;

            // In offline mode an FftPoint-long wave of the ideal pulse is stored, with no device
            // or calibration involved.
            result.Wave = new ComplexWave(prm.FftPoint);
            result.Wave.SetWaveTime(this.Tsp.getTspWaveOnT(isUseF2: true));
        }

        #endregion


        #region static short[] GetMeasuredData(ref ReadParam readParam)


        // メソッドに渡す値を格納する構造体
        struct ReadParam
        {
            /// <summary>
            /// Sample count for GetMeasuredData, passed in by ref.
            /// </summary>
            public int readLength;
        }

        /// <summary>
        /// readLengthは測定に必要な回数分、TSP信号が入っており、その先頭の値を返す。
        /// </summary>
        private static short[] GetMeasuredData(ref ReadParam readParam)
        {
            short[] dataSingle;
            // The channel chosen here must match the calibration chosen in CalNormalizedValue.
            // Both read IsSingleChA at call time, so the flag must not change during a
            // measurement.
            if (ConstValues.IsSingleChA)
            {
                dataSingle = App2504.GetWaveChannelA(0, readParam.readLength);
            }
            else
            {
                dataSingle = App2504.GetWaveChannelB(0, readParam.readLength);
            }

            return dataSingle;
        }

        #endregion

        #region internal static double CalNormalizedValue(short input)

        internal static double CalNormalizedValue(short input)
        {
            double normalizedValue;
            if (ConstValues.IsSingleChA)
            {
                normalizedValue = ChACal.GetNormalizedValue(input);
            }
            else
            {
                // BチャンネルはChAとChBを入れ替え
                normalizedValue = ChBCal.GetNormalizedValue(input);
            }

            return normalizedValue;
        }

        #endregion

    }
}
