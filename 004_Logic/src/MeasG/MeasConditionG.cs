/*
 * Runs one measurement against the App2504 hardware. It sets the sampling rate, transfers a
 * stimulus wave, and then repeatedly triggers a measurement and reads raw channels A and B. Each
 * pass normalizes the samples with ChACal/ChBCal, folds every repetition in the read buffer onto
 * one period, and averages everything into a MeasResultG. MeasureG runs measureG and then calcG.
 * measureG keeps windowed copies of A and B in instance fields, and calcG reads them to form G =
 * B/A, so calcG depends on a completed measureG. With the offline device type, both steps instead
 * synthesize A, B and G from a VirtualZ. ConstValues.CancelMeasuring is checked before each
 * measurement pass.
 */
using System;
using System.Collections.Generic;
using Logic.Tsp;
using Logic.VirtualImpedance;
using Model;
using Model.Model2504;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

namespace Logic.MeasG
{
    public class MeasConditionG
    {
        public string Name { get; private set; } = "";
        /// <summary>
        /// Null when the constructor gets a null parameter. Every measuring and transfer method
        /// dereferences it without a check.
        /// </summary>
        public TimeStreatchedPulse Tsp;
        /// <summary>
        /// Sample count reported by the last transfer. It sets how long each measurement pass
        /// sleeps before reading data.
        /// </summary>
        int lastTransmittedLength;

        /// <summary>
        /// G演算の際に使われる前回測定した波形データ
        /// </summary>
        private double[] measAforCalcG;

        /// <summary>
        /// G演算の際に使われる前回測定した波形データ
        /// </summary>
        private double[] measBforCalcG;

        /// <summary>
        /// Builds a fresh TimeStreatchedPulse from the same parameter. The stored A/B waves and
        /// lastTransmittedLength are not carried over.
        /// </summary>
        public MeasConditionG GetDeepCopy()
        {
            MeasConditionG item;
            if (Tsp == null)
            {
                item = new MeasConditionG(Name, null);   
            }
            else {
                item = new MeasConditionG(Name, Tsp.Parameter);
            }
            return item;
        }

        public MeasConditionG(string name, TspParameter param)
        {
            this.Name = name;
            if (param != null)
            {
                Tsp = new TimeStreatchedPulse(param);
            }

            measAforCalcG = null;
            measBforCalcG = null;
        }

        /// <summary>
        /// ピンクノイズから残響時間を測定
        /// </summary>
        /// <returns></returns>
        internal MeasResultG MeasReverbTimeFromPinkNoize()
        {
            TspParameter param = Tsp.Parameter;

            // Pink noise sized to the TSP's FFT length, sent through the same path as the TSP
            // measurement.
            Complex[] originalWave = PinkNoize.Create(param.SamplingRate, param.FftPoint);
            
            return measReverbTime(originalWave);
        }

        /// <summary>
        /// TSPから計算後の残響時間を求める
        /// </summary>
        public MeasResultG MeasReverbTime()
        {
            return measReverbTime(Tsp.GetWaveOnTime());
        }
        
        /// <summary>
        /// Shared by both reverb measurements. It transfers the given wave, averages the measured
        /// A/B waves and returns them without windowing or a G calculation, so WaveG stays null. It
        /// returns null when cancelled.
        /// </summary>
        private MeasResultG measReverbTime(Complex[] originalWave)
        {
            TspParameter param = Tsp.Parameter;
            MeasResultG result = new MeasResultG();

            MessageTransfer.ShowGeneralMessage(this.Name + "の測定を実行。各レンジ送信、TSP転送、測定、演算結果を保存",true);

            var sw = System.Diagnostics.Stopwatch.StartNew(); 
            
            // Replaces the wave held by Tsp with the stimulus, so pink-noise runs leave Tsp
            // holding the noise afterwards.
            Tsp.SetWaveTime(originalWave);

            // サンプリング周波数をTSPに合わせる
            
            App2504.SetSamplingRate(Tsp.Parameter.SamplingRate);

            WaveWithBlank waveTsp = new WaveWithBlank(originalWave);
            
            // The wave is sent wrapped in WaveWithBlank, and waveTsp.Length, not Tsp.Length, sets
            // the period used when reading back.
            lastTransmittedLength = App2504.TransferWave(param.SamplingRate, waveTsp.GetTimeWave(), CountParam.SwLoopCount);

            // Samples to read: a leading margin plus SwLoopCount periods. For example, a margin of
            // 100, 4 loops and length 8192 give 32868.
            int sizeFromStart = CountParam.MarginSizeChAB + CountParam.SwLoopCount * waveTsp.Length;

            // 加算していって後で平均をとるためのキャリブレーション後の波形

            double[] measA = new double[waveTsp.Length];
            double[] measB = new double[waveTsp.Length];

            for (int i = 0; i < CountParam.AveragePoint; i++)
            {
                Application.DoEvents();
                if (ConstValues.CancelMeasuring)
                {
                    return null;
                }
                MessageTransfer.ShowGeneralMessage("測定開始：" + (i+1).ToString() + "/" + CountParam.AveragePoint.ToString() + "回目", false);
                Application.DoEvents();
                Thread.Sleep(10);

                App2504.Measure(true, true, true, false);

                // Time in ms for the hardware to play the transferred data HwLoopCount times. For
                // example, HwLoopCount 4, 32768 samples and fs 48000 give about 2730 ms.
                double loopTime = (double)(ConstValues.HwLoopCount)*lastTransmittedLength / Tsp.Parameter.SamplingRate.Value*1000;

                Thread.Sleep((int)(loopTime));
      
                // Optionally waits further, polling IsBusy every 10 ms until the device finishes.
                if (ConstValues.PollingMeasFinished){
                    while (App2504.IsBusy())
                    {
                        Thread.Sleep(10);
                    }
                }
                //これより速くするとスイッチング信号の影響が出る

                // Achのデータを計算する
                short[] measA1, measB1;

                App2504.GetWaveChannelAB(sizeFromStart, out measA1, out measB1);
                Model.MyDebug.WriteCsvFromSignal("CHA読み込みデータ.csv", measA1);

                // Skips the margin, then adds sample k of every period j into slot k, folding all
                // repetitions onto one period.
                for (int j = 0; j < CountParam.SwLoopCount; j++)
                {
                    for (int k = 0; k < waveTsp.Length; k++)
                    {
                        measA[k] += ChACal.GetNormalizedValue(measA1[CountParam.MarginSizeChAB +j*waveTsp.Length  + k]);
                        measB[k] += ChBCal.GetNormalizedValue(measB1[CountParam.MarginSizeChAB + j * waveTsp.Length + k]);
                    }
                }
            }

            // Divides by the total number of folded periods. For example, AveragePoint 3 and
            // SwLoopCount 4 divide each sum by 12.
            for (int i = 0; i < waveTsp.Length; i++)
            {
                // 平均をとって更新
                measA[i] = measA[i] / (CountParam.AveragePoint * CountParam.SwLoopCount);
                measB[i] = measB[i] / (CountParam.AveragePoint * CountParam.SwLoopCount);
            }
            LevelMeter.ChA.SetWave(measA);
            LevelMeter.ChB.SetWave(measB);

            result.WaveA = new ComplexWave(measA);
            result.WaveB = new ComplexWave(measB);

            Application.DoEvents();

            sw.Stop();
            long time = sw.ElapsedMilliseconds;

            MessageTransfer.ShowGeneralMessage("測定終了！　測定＋データ転送時間：" + time.ToString() + "[msec]",true);

            return result;
        }

        /// <summary>
        /// Sends the bare TSP time wave in one transfer, without the blank wrapper or loop count,
        /// after zeroing ManualSampleNumber.
        /// </summary>
        public void SimpleTransfer()
        {
            CountParam.ManualSampleNumber = 0;

            double[] tsp = Tsp.getTspWaveOnT(true); ;

            App2504.TransferWaveSimple(Tsp.Parameter.SamplingRate, tsp);
        }

        /// <summary>
        /// テスト駆動
        /// </summary>
        /// <param name="count"></param>
        internal void TestDriving(int count)
        {
            // Casting to byte keeps only the low 8 bits, so a count of 256 becomes 0.
            App2504.SetLoopCount((byte)count, true);
            App2504.Measure(true, false, false, false);
        }

        /// <summary>
        /// ループドライブを開始
        /// </summary>
        internal void StartLoopDriving()
        {
            // Loop count 0 together with the fourth Measure flag starts continuous driving.
            // StopLoopDriving sends all flags false to end it.
            App2504.SetLoopCount(0, false);
            bool isLoop = true;
            App2504.Measure(true, false ,false ,isLoop);
        }

        /// <summary>
        /// ループドライブを終了
        /// </summary>
        internal void StopLoopDriving()
        {
            App2504.Measure(false, false,false, false);
        }

        internal MeasResultG MeasureG(VirtualZ virtualZ)
        {
            TspParameter param = Tsp.Parameter;
            MeasResultG result = new MeasResultG();

            MessageTransfer.ShowGeneralMessage(this.Name + "の測定を実行。各レンジ送信、TSP転送、測定、演算結果を保存",true);
            var sw = System.Diagnostics.Stopwatch.StartNew(); 

            // サンプリング周波数をTSPに合わせる
            App2504.SetSamplingRate(Tsp.Parameter.SamplingRate);
            double powerNormFactor = 1.0;// 1だと最大1.席を意味する。一応正規化しておいてソフトの最大ドライバ入力値にまとめるようにしている。

            // Tsp.Transfer performs the upload and returns the length used for timing in measureG.
            lastTransmittedLength = Tsp.Transfer(powerNormFactor, true, CountParam.SwLoopCount);

            measureG(result, virtualZ);

            Application.DoEvents();
            
            // On cancellation the result is returned without G, and WaveA/WaveB are still null if
            // measureG stopped inside its loop. This differs from measReverbTime, which returns
            // null.
            if (ConstValues.CancelMeasuring)
            {
                MessageTransfer.ShowGeneralMessage("測定がキャンセルされました",true);
                return result;
            }
            sw.Stop();
            long time = sw.ElapsedMilliseconds;

            MessageTransfer.ShowGeneralMessage("測定終了！　測定＋データ転送時間：" + time.ToString() + "[msec]",true);
        
            sw.Restart();
            calcG(result, virtualZ);

            sw.Stop();
            long time2 = sw.ElapsedMilliseconds;

            MessageTransfer.ShowGeneralMessage("G=B/A演算終了！　演算時間：" + time2.ToString() + "[msec]",true);
            
            return result;
        }

        /// <summary>
        /// 測定前のデータ転送はここでは行わない。そのため前もって送信処理をしておくこと。
        /// </summary>
        private void measureG(MeasResultG result, VirtualZ virtualZ)
        {
            // Offline mode fills A, B and G itself. calcG calls offlineMeasure again, so the
            // offline result is computed twice and the second run overwrites the first.
            if (ConstValues.IoDevice == ConstValues.IoDeviceType.OffLogicDevice)
            {
                offlineMeasure(result, virtualZ);
                return;
            }

            // Same read layout as measReverbTime, but the period here is Tsp.Length because the
            // TSP is sent without the blank wrapper.
            int sizeFromStart = CountParam.MarginSizeChAB + CountParam.SwLoopCount*Tsp.Length;
            
            double[] measA = new double[Tsp.Length];
            double[] measB = new double[Tsp.Length];

            // ドライブフラグがセットされてから50ms遅れてドライブが開始されるので、数えないように、サンプリングして平均をとる

            for (int i = 0; i < CountParam.AveragePoint; i++)
            {
                Application.DoEvents();
                if (ConstValues.CancelMeasuring)
                {
                    return;
                }
                MessageTransfer.ShowGeneralMessage("測定開始：" + (i+1).ToString() + "/" + CountParam.AveragePoint.ToString() + "回目",false);
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
                App2504.Measure(true, true, true, false);
                double loopTime = (double)(ConstValues.HwLoopCount) * lastTransmittedLength / Tsp.Parameter.SamplingRate.Value * 1000;

                // Waits a fixed 200 ms on top of the computed playback time before reading.
                System.Threading.Thread.Sleep((int)(200 + loopTime));
                if (ConstValues.PollingMeasFinished)
                {
                    while (App2504.IsBusy())
                    {
                        Thread.Sleep(10);
                    }
                }
                short[] measA1, measB1;
                App2504.GetWaveChannelAB(sizeFromStart, out measA1, out measB1);

               
                for (int j = 0; j < CountParam.SwLoopCount; j++)
                {
                    for (int k = 0; k < Tsp.Length; k++)
                    {
                        measA[k] += ChACal.GetNormalizedValue(measA1[CountParam.MarginSizeChAB + j * Tsp.Length + k]);
                        measB[k] += ChBCal.GetNormalizedValue(measB1[CountParam.MarginSizeChAB + j * Tsp.Length + k]);
                    }
                }
            }
            for (int i = 0; i < Tsp.Length; i++)
            {
                // 平均をとって更新
                measA[i] = measA[i] / (CountParam.AveragePoint * CountParam.SwLoopCount);
                measB[i] = measB[i] / (CountParam.AveragePoint * CountParam.SwLoopCount);
            }

            
            LevelMeter.ChA.SetWave(measA);
            LevelMeter.ChB.SetWave(measB);

            // Windowing happens after the level meters are updated, so the meters show the
            // unwindowed average.
            WindowFunctions windowFunctions = new WindowFunctions();
            measA = windowFunctions.ExeWindow(measA,ConstValues.WindowFunction);
            measB = windowFunctions.ExeWindow(measB, ConstValues.WindowFunction);

            // calcG reads these copies, not result.WaveA/WaveB. A fresh instance has them null
            // until a full measureG completes.
            measAforCalcG = new double[measA.Length];
            measA.CopyTo(measAforCalcG,0);
            measBforCalcG = new double[measB.Length];
            measB.CopyTo(measBforCalcG, 0);

            result.WaveA = new ComplexWave(measA);
            result.WaveB = new ComplexWave(measB);
            result.WaveG = null;
        }

        /// <summary>
        /// Forms G from the data kept by the last measureG.
        /// </summary>
        private void calcG(MeasResultG result, VirtualZ virtualZ)
        {
            if (ConstValues.IoDevice == ConstValues.IoDeviceType.OffLogicDevice)
            {
                offlineMeasure(result, virtualZ);
                return;
            }

            ComplexWave measA = new ComplexWave(measAforCalcG);
            ComplexWave measB = new ComplexWave(measBforCalcG);

            // B is divided by A with filtering, then the two cancellation steps are applied in
            // order, each taking the previous output.
            result.WaveG = Tsp.DivisionAndFilter(measB, measA);
            result.WaveG = Tsp.CancelForManualFrequency(result.WaveG);
            result.WaveG = Tsp.CancelForBrirotro(result.WaveG);
        }
        
        /// <summary>
        /// Simulates a measurement. A is the TSP, B is A multiplied by the spectrum from virtualZ,
        /// and optional noise is added to B's real time samples before G = B/A.
        /// </summary>
        private void offlineMeasure(MeasResultG result, VirtualZ virtualZ)
        {
            var param = Tsp.Parameter;
            // Aはキャリブレーション済みの入力信号。大きさは適当。
            var calibV = virtualZ.GetComplexWave(param.FftPoint, param.SamplingRate);

            result.WaveA = new ComplexWave(param.FftPoint);
            result.WaveA.SetWaveTime(Tsp.getTspWaveOnT(true));
            result.WaveB = ComplexWave.Multiply(result.WaveA, calibV);
            Random rand = new Random();
            double noizeScale = 0.0;// ノイズを加えるならここを0 以上にする　式が家 ｂ＝A（ｚｔ＋ｎｏｉｚｅ）
            Complex[] nb = result.WaveB.GetWaveOnTime();
            for (int i = 0; i < nb.Length; i++)
            {
                // NextDouble is in [0, 1), so each sample gets noise in [-noizeScale, noizeScale).
                // With the scale at 0 the data is left unchanged.
                nb[i].R += noizeScale * (-1 + 2 * rand.NextDouble());
                
            }
            result.WaveB.SetWaveTime(nb);
            result.WaveG = Tsp.DivisionAndFilter(result.WaveB, result.WaveA);
        }

        /// <summary>
        /// TspParameter に合わせて信号を送る
        /// </summary>
        /// <param name="fs"></param>
        public void Debug1(SamplingRate fs)
        {
            // Sets the sampling rate and a begin/end range of 0 to 255 on the device.
            App2504.SetSamplingRate(fs);
            App2504.SetBegin(0);
            App2504.SetEnd(255);
        }

        /// <summary>
        /// Debug1の状態を、アドレスだけ変更
        /// </summary>
        /// <param name="end"></param>
        public void Debug2(int end)
        {
            App2504.SetBegin(0);
            // end is cast to byte, so only values 0 to 255 survive unchanged.
            App2504.SetEnd((byte)end);
        }

    }
}
