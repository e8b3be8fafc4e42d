/*
 * Drives the interface in A/B mode with the same steps as the single-channel condition: send the
 * pulse, play it a set number of times or in a loop, or capture once. Measure transfers the pulse,
 * triggers the device and waits for playback. It then reads the channel chosen by
 * ConstValues.IsSingleChA, normalizes and windows it, and stores it in MeasResultAb._dmy_Wave.
 * AveragePoint and SwLoopCount must both be 1. No constructor sets Tsp, so the caller must assign
 * it before use, and Name stays empty.
 */
using Logic.Tsp;
using Model;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Logic.MeasAb
{
    public class MeasConditionAb
    {
        public TimeStreatchedPulse Tsp;
        public string Name { get; private set; } = "";
        /// <summary>
        /// Set by Measure from Tsp.Transfer and used to size the wait after the trigger.
        /// </summary>
        int lastTransmittedLength;
        double[] measA;
        double[] measB;

        Thread otherThread;

        public void SimpleTransfer()
        {
            CountParam.ManualSampleNumber = 0;
            double[] tspWave = this.Tsp.getTspWaveOnT(isUseF2: true);
            App2504.TransferWaveSimple(this.Tsp.Parameter.SamplingRate, tspWave);
        }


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

        internal MeasResultAb Measure()
        {
            // Rejects any averaging setup with ArgumentException before the device is touched;
            // measure repeats this check.
            if (CountParam.AveragePoint != 1)
            {
                throw new System.ArgumentException("CountParam.AveragePointが無効です:" + CountParam.AveragePoint.ToString());
            }
            if (CountParam.SwLoopCount != 1)
            {
                throw new System.ArgumentException("CountParam.SwLoopCountが無効です:" + CountParam.SwLoopCount.ToString());
            }


            System.Diagnostics.Stopwatch watchMeasuring = new System.Diagnostics.Stopwatch();
            System.Diagnostics.Stopwatch watchTransfer = new System.Diagnostics.Stopwatch();
            System.Diagnostics.Stopwatch watchCalc = new System.Diagnostics.Stopwatch();
            System.Diagnostics.Stopwatch watchAll = new System.Diagnostics.Stopwatch();

            TspParameter prm = this.Tsp.Parameter;

            MeasResultAb result = new MeasResultAb();
            App2504.SetSamplingRate(this.Tsp.Parameter.SamplingRate);
            double tspRatio = 1.0;

            // Transfer must come first, because its returned length sets the wait inside measure.
            this.lastTransmittedLength = this.Tsp.Transfer(tspRatio, true, CountParam.SwLoopCount);
            this.measure(result, watchMeasuring, watchTransfer, watchCalc);
            long measTime = watchMeasuring.ElapsedMilliseconds;
            long transTime = watchTransfer.ElapsedMilliseconds;
            long calcTime = watchCalc.ElapsedMilliseconds;

            System.Windows.Forms.Application.DoEvents();
            // If the cancel came before the capture, the result is returned with _dmy_Wave still
            // null.
            if (ConstValues.CancelMeasuring)
            {
                MessageTransfer.ShowGeneralMessage("測定がキャンセルされました", true);
                return result;
            }

            MessageTransfer.ShowGeneralMessage("測定：" + measTime.ToString() + "[msec], 転送：" + transTime.ToString() + "[msec], 計算：" + calcTime.ToString() + "[msec]", false);

            return result;
        }

        /// <summary>
        /// ここで測定結果が格納される。
        /// </summary>
        private void measure(MeasResultAb result, Stopwatch watchMeas, Stopwatch watchTrans, Stopwatch watchCalc)
        {

            // 単独測定の条件がみたされているかチェックする
            if (CountParam.AveragePoint != 1)
            {
                throw new System.ArgumentException("CountParam.AveragePointが無効です:" + CountParam.AveragePoint.ToString());
            }
            if (CountParam.SwLoopCount != 1)
            {
                throw new System.ArgumentException("CountParam.SwLoopCountが無効です:" + CountParam.SwLoopCount.ToString());
            }

            // DMode stores the pulse without starting any stopwatch, so all three reported times
            // are 0.
            if (ConstValues.IoDevice == ConstValues.IoDeviceType.DMode)
            {
                this.offlineMeasure(result);
            }
            else
            {
                // 合計読み出し長。マージン有り。
                ReadParam readParam;
                // The margin plus one pulse period; for example, margin 100 and Tsp.Length 1024
                // read 1124 samples.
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
                // Waits 20 ms plus the hardware loop play time; for example, HwLoopCount 3 with
                // 16000 samples at a rate of 48000 gives 1 s, so the sleep is 1020 ms.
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
                // The read starts at offset 0, and the loop below skips the margin.
                short[] tempDataChA = MeasConditionAb.GetMeasuredData(ref readParam);
                watchTrans.Stop();
                watchCalc.Start();
                // Only one period after the margin is summed, so avrA is the single normalized
                // capture.
                for (int m = 0; m < CountParam.SwLoopCount; m++)
                {
                    for (int k = 0; k < this.Tsp.Length; k++)
                    {
                        avrA[k] +=
                            MeasConditionAb.CalNormalizedValue(tempDataChA[CountParam.MarginSizeChAB + m * this.Tsp.Length + k]);
                    }
                }
                watchCalc.Stop();
                // Start resumes without resetting, so calcTime includes both the summation and the
                // windowing.
                watchCalc.Start();
                // Both meter channels show the same unwindowed capture.
                LevelMeter.ChA.SetWave(avrA);
                LevelMeter.ChB.SetWave(avrA);

                // 窓関数をかける
                WindowFunctions windowFunction = new WindowFunctions();
                avrA = windowFunction.ExeWindow(avrA, ConstValues.WindowFunction);

                // Only _dmy_Wave is filled here; it holds the windowed capture.
                result._dmy_Wave = new ComplexWave(avrA);
                watchCalc.Stop();
            }
        }



        private void offlineMeasure(MeasResultAb result)
        {
            TspParameter prm = this.Tsp.Parameter;

            // In offline mode an FftPoint-long wave of the ideal pulse is stored.
            result._dmy_Wave = new ComplexWave(prm.FftPoint);
            result._dmy_Wave.SetWaveTime(this.Tsp.getTspWaveOnT(isUseF2: true));
        }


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
            // Must pick the same channel as CalNormalizedValue; both read IsSingleChA at call
            // time, so the flag must stay fixed during a measurement.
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

    }
}
