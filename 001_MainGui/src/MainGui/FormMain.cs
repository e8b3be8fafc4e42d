/*
 * Drives one window that ties an ASIO audio interface, the signal settings and FFT analysis
 * together. Recording and level measurement both build one frame of fftPoints samples with
 * createWaveData, then play it while recording through MyAudioInterface. Both poll IsRecording on
 * the UI thread with DoEvents, so the window stays responsive but all work runs on a single
 * thread. Analysis reads a 24-bit mono WAV, averages consecutive blocks in the time domain with
 * editTimeWave, and transforms the result. Power rows up to 80 kHz go to a tab-separated file, the
 * clipboard and BodeGraph windows. The level loop can write its measured peak into
 * nudLogBaseShift, which fftWav subtracts so that peak shows as 0 dB.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Logic;
using Logic.Tsp;
using MainGui.Graph;
using MainGui.WelmeNia.NAudioLib;
using Model;
using Model.Model2504;
using WaveFileLib;
using static Model.WindowFunctions;

namespace MainGui
{
    /// <summary>
    /// Main window. Every handler reads its settings from the controls at the moment it runs, so
    /// changing a control takes effect on the next click without any stored copy.
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// Designer-created controls. The group boxes gbxAsio, gbxSg, gbxMeas, gbxLevel and
        /// gbxAnalize are switched on and off as whole units to block conflicting actions while
        /// audio is running.
        /// </summary>
        private Button btnFftAverage;
        private GroupBox gbxAnalize;
        private Label label8;
        private CheckBox cbxAverageB;
        private NumericUpDown nudAverageB;
        private Label label6;
        private CheckBox cbxAverageA;
        private NumericUpDown nudAverageA;
        private Label label9;
        private CheckBox cbxAverageC;
        private NumericUpDown nudAverageC;
        private Button btnRecord;
        private GroupBox gbxMeas;
        private Label label12;
        private NumericUpDown nudRecDulation;
        private GroupBox gbxAsio;
        private ComboBox cbxPlayDevice;
        private TextBox tbxDisplay;
        private CheckBox cbxDefaultRecordingWavFile;
        private CheckBox cbxDefaultLoadWaveFile;
        private Label label11;
        private Label label10;
        private NumericUpDown nudLogBaseShift;
        private GroupBox gbxLevel;
        private Label lblPeakPowerMeter;
        private Button btnStopMeasLevel;
        private Button btnMeasLevel;
        private Label label13;
        private TextBox tbxSgFreq;
        private Label label16;
        private Label label17;
        private Label label18;
        private NumericUpDown nudSamplingRate;
        private Button btnSet1kHz;
        private Button btnSet10kHz;
        private Button btnSet100kHz;
        private GroupBox gbxSg;
        private Label lblAdcLevelMeter;
        private Label label1;
        private NumericUpDown nudFftPointsBit;
        private Label lblFftPoints;
        private Label lblSgTimeSpan;
        private Label lblFreqResolution;
        private CheckBox cbxAutoInput0dBc;
        private Button btnAsioControlPanel;

        public FormMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Used by createTimeWave for its noise. The seed is time-based, so generated values differ
        /// from run to run.
        /// </summary>
        private Random random = new Random();
        /// <summary>
        /// Relative paths, so these files are resolved against the process's current working
        /// directory, not the executable's folder.
        /// </summary>
        private string defaultWaveFileName = "default.wav";
        private string levelMeasPath = "levelMeas.wav";
        /// <summary>
        /// Set only by btnStopMeasLevel_Click and reset at the start of btnMeasLevel_Click. The
        /// level loop reads it once per pass.
        /// </summary>
        private bool stopMeasLevelFlag = false;
        /// <summary>
        /// Both graph windows are created on first use and reused afterwards. They are rebuilt only
        /// when the user has closed, and so disposed, the previous window.
        /// </summary>
        private BodeGraph levelGraph = null;
        private BodeGraph mainGraph = null;
        private IContainer components = null;

        private void FormMain_Load(object sender, EventArgs e)
        {
            // The list is read once at load time. Devices connected later do not appear until
            // restart.
            string[] asioDevices = MyAudioInterface.GetAsioDevices();
            if (asioDevices.Length == 0)
            {
                MessageBox.Show(
                    $"ASIO対応オーディオインターフェースがみつかりません。{Environment.NewLine}アプリケーションを終了します。",
                    "歪み解析");

                // Application.Exit does not end this method, so the remaining lines still run. The
                // check below keeps SelectedIndex from being set on an empty list.
                Application.Exit();
            }

            FormErrorMessage.Initialize();

            cbxPlayDevice.Items.Clear();
            for (int i = 0; i < asioDevices.Length; i++)
            {
                cbxPlayDevice.Items.Add(asioDevices[i]);
            }

            if (asioDevices.Length != 0)
            {
                cbxPlayDevice.SelectedIndex = 0;
            }
        }

        private void printLine(string line)
        {
            tbxDisplay.AppendText(line + Environment.NewLine);
            // DoEvents lets the text box repaint during the long, blocking loops that call this
            // method on the UI thread.
            Application.DoEvents();
        }

        /// <summary>
        /// Reads one WAV file and writes a time-domain CSV and a spectrum CSV next to it, using a
        /// single rectangular-window block starting at sample 1024.
        /// </summary>
        private void analyze(string inputFilePath, int fftPoints)
        {
            string baseDir = Path.GetDirectoryName(inputFilePath);
            string baseName = Path.GetFileNameWithoutExtension(inputFilePath);

            int averageCount = 1;
            string timeFileName = baseDir + @"\\" + baseName + "_時間波形" + averageCount.ToString() + ".csv";
            string freqFileName = baseDir + @"\\" + baseName + "_周波数応答" + averageCount.ToString() + ".csv";

            int fs = (int)((double)nudSamplingRate.Value * 1000);
            // The out parameter replaces the sampling rate taken from the control with the rate
            // stored in the WAV header.
            double[] originalTimeWave = loadWaveFile24(inputFilePath, out fs);
            double deltaTime = 1.0 / fs;

            // The fftPoints argument is overwritten here, so this path always works on
            // 262144-point blocks.
            fftPoints = 262144;
            int sg吹く回数 = originalTimeWave.Length / fftPoints;

            int shift = fftPoints * averageCount;
            WindowEnum window = WindowEnum.Rectanguler;
            double[] timeWave = editTimeWave(window, originalTimeWave, fftPoints, 1024, averageCount);

            writeTimeCsvFile(timeWave, deltaTime, timeFileName);

            analyze2(timeWave, fs, fftPoints, freqFileName);
        }

        /// <summary>
        /// Returns the sample-by-sample mean of averageCount consecutive blocks of fftPoints
        /// samples, starting at offset shift, each multiplied by the window. Anything that repeats
        /// exactly every fftPoints samples adds up in phase, while parts that do not line up partly
        /// cancel. The input must hold shift + averageCount*fftPoints samples, or the indexer
        /// throws. For example, 2048 + 40*262144 = 10,487,808 samples is about 54.6 s at 192 kHz.
        /// </summary>
        private double[] editTimeWave(WindowEnum windowType, double[] input, int fftPoints, int shift, int averageCount)
        {
            double[] window = getWindow(fftPoints, windowType);
            double[] timeWave = new double[fftPoints];
            for (int count = 0; count < averageCount; count++)
            {
                for (int i = 0; i < fftPoints; i++)
                {
                    // Dividing inside the loop, rather than once at the end, gives the same mean
                    // and keeps the running sum at the scale of a single sample.
                    timeWave[i] += window[i] * input[i + shift + count * fftPoints] / averageCount;
                }
            }
            return timeWave;
        }
        /// <summary>
        /// Builds a sine of fixed frequency and amplitude 1, plus uniform noise in ±noiseAmp. With
        /// noiseAmp at 0 the result is a pure sine.
        /// </summary>
        private double[] createTimeWave(int length, double timeResolution)
        {
            double[] timeWave = new double[length];
            double freq = 996.8261719;
            double amp = 1;
            double noiseAmp = 0;
            for (int i = 0; i < timeWave.Length; i++)
            {
                double time = i * timeResolution;
                timeWave[i] = 2 * noiseAmp * random.NextDouble() - noiseAmp
                    + amp * Math.Sin(2 * Math.PI * freq * time);
            }
            return timeWave;
        }
        /// <summary>
        /// Copies the loaded samples into a new double array and reports the file's own sampling
        /// rate through fs.
        /// </summary>
        private double[] loadWaveFile24(string inputFilePath, out int fs)
        {
            WaveFileMono24 wave = new WaveFileMono24();
            wave.Load(inputFilePath);
            fs = wave.SamplingRate;
            double[] data = new double[wave.Contents.Length];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = wave.Contents[i];
            }
            return data;
        }

        private void writeTimeCsvFile(double[] timeWave, double timeResolution, string timeFileName)
        {
            // The check breaks once i exceeds this value, so rows 0 through 1024*1024 are written,
            // which is 1,048,577 data rows at most.
            int maxTimeCSV = 1024 * 1024;
            System.Text.StringBuilder sbTime = new System.Text.StringBuilder("n,time[sec],value" + "\n");

            for (int i = 0; i < timeWave.Length; i++)
            {
                if (maxTimeCSV < i)
                {
                    // データ量が多すぎるので抑制する
                    break;
                }

                sbTime.AppendLine(i.ToString() + "," + (i * timeResolution) + "," + timeWave[i]);
            }

            using (var writer = new StreamWriter(timeFileName))
            {
                writer.Write(sbTime.ToString());
            }
        }

        /// <summary>
        /// Transforms one block and writes bins up to 80 kHz, with each power given in dB relative
        /// to the strongest bin in that range. That peak row therefore reads 0 dB.
        /// </summary>
        private void analyze2(double[] timeWave, double fs, int fftPoints, string freqFileName)
        {
            System.Text.StringBuilder freqCsv = new System.Text.StringBuilder();
            double deltaFreq = fs / fftPoints;
            Complex[] compWave = new Complex[fftPoints];
            for (int i = 0; i < fftPoints; i++)
            {
                // Shorter input is padded with zeros up to fftPoints, so the transform length
                // stays fixed.
                if (i < timeWave.Length)
                {
                    compWave[i] = new Complex(timeWave[i], 0);
                }
                else
                {
                    compWave[i] = new Complex();
                }
            }

            var fftEngine = new global::WelmeNia.Dsp.Fft(fftPoints);
            Complex[] fftResult = fftEngine.ExeFft(compWave);

            // ピーク探索
            double maxPower = double.MinValue;
            double maxFreq = 80000;
            int maxIndex = 0;
            for (int i = 0; i < fftPoints; i++)
            {
                // The search stops at the first bin above 80 kHz. At 192 kHz and 262144 points,
                // deltaFreq is 0.732421875 Hz, so bins 0 to 109226 are searched.
                if (maxFreq < i * deltaFreq)
                {
                    break;
                }

                double power = fftResult[i].GetPower();
                if (maxPower < power)
                {
                    maxPower = power;
                    maxIndex = i;
                }
            }

            freqCsv.Append("n,freq[Hz],power,power[dB]" + "\n");
            for (int i = 0; i < fftPoints / 2; i++)
            {
                if (maxFreq < i * deltaFreq)
                {
                    break;
                }

                freqCsv.AppendLine(i.ToString() + "," +
                    (i * deltaFreq) + "," +
                    fftResult[i].GetPower() + "," +
                    (10 * Math.Log10(fftResult[i].GetPower() / maxPower)));
            }

            using (var writer = new StreamWriter(freqFileName))
            {
                writer.Write(freqCsv.ToString());
            }
        }

        /// <summary>
        /// Returns the strongest spectral power between half and twice targetFreq, in dB relative
        /// to a power of 0.25. Through out parameters it also returns the block's ComplexWave and
        /// the largest absolute sample in dB relative to 1.0. Only the first fftPoints samples are
        /// used, with a rectangular window.
        /// </summary>
        private double getMaxDb(double[] inputTimeWave, double targetFreq, double samplingRate, int fftPoints, out ComplexWave cWave, out double adcMaxDb)
        {
            WindowEnum window = WindowEnum.Rectanguler;
            double[] timeWave = editTimeWave(window, inputTimeWave, fftPoints, 0, 1);
            double deltaFreq = samplingRate / fftPoints;

            // 最大デシベルを求める
            double maxPowForDb = 0;
            for (int i = 0; i < timeWave.Length; i++)
            {
                if (maxPowForDb < Math.Abs(timeWave[i]))
                {
                    maxPowForDb = Math.Abs(timeWave[i]);
                }
            }
            // An input whose samples are all zero gives Log10(0), so adcMaxDb becomes negative
            // infinity.
            adcMaxDb = 20 * Math.Log10(maxPowForDb / 1.0);

            cWave = new ComplexWave(timeWave);
            Complex[] spec = cWave.GetWaveOnFreuency();
            double maxPower = double.MinValue;
            double maxPeakFreq = 0;
            for (int i = 0; i < fftPoints; i++)
            {
                double frequency = i * deltaFreq;
                // サーチ範囲を目標周波数前後の半分～倍
                if (targetFreq / 2 < frequency && frequency < 2 * targetFreq)
                {
                    double power = spec[i].GetPower();
                    if (maxPower < power)
                    {
                        maxPower = power;
                        maxPeakFreq = frequency;
                    }
                }
            }
            double tmp0dBc = 0.25;
            // fftWav converts powers to dB with the same 0.25 reference. Feeding this value into
            // nudLogBaseShift therefore makes a peak at this level read 0 dB in the averaged
            // output.
            double maxDb = 10 * Math.Log10(maxPower / tmp0dBc);

            return maxDb;
        }

        /// <summary>
        /// Any exception from loading, analysis or writing is caught here and reported only as a
        /// generic message, so the details are lost.
        /// </summary>
        private void btnFftAverage_Click(object sender, EventArgs e)
        {
            double logBaseShift = 0;
            try
            {
                logBaseShift = (double)nudLogBaseShift.Value;

                if (cbxDefaultLoadWaveFile.Checked)
                {
                    fftWav(defaultWaveFileName, logBaseShift);
                    printLine("FFT完了");
                }
                else
                {
                    using (var ofd = new OpenFileDialog())
                    {
                        if (DialogResult.OK == ofd.ShowDialog())
                        {
                            fftWav(ofd.FileName, logBaseShift);
                            printLine("FFT完了");
                        }
                    }
                }
            }
            catch (Exception)
            {
                FormErrorMessage.ShowMessage("FFT解析中にエラーが発生しました。");
            }
        }

        /// <summary>
        /// Builds a table with a frequency column followed by one column per averaging count,
        /// writes it to a file and copies it to the clipboard. It can also show one column as a
        /// graph.
        /// </summary>
        private void fftWav(string inputFilePath, double logBaseShift)
        {
            int fftPointsPow2 = (int)nudFftPointsBit.Value;
            int fftPoints = (int)Math.Pow(2, fftPointsPow2);
            string baseName = Path.GetFileNameWithoutExtension(inputFilePath);
            // Only the file name without its directory is used, so the result is written to the
            // current working directory whatever folder the WAV came from.
            string freqFileName = baseName + "_周波数応答(Ave).csv";
            int fs = (int)((double)nudSamplingRate.Value * 1000);
            double[] originalTimeWave = loadWaveFile24(inputFilePath, out fs);

            bool showGraphA, showGraphB, showGraphC;
            // Exactly one column is graphed: C if it is checked, otherwise B if checked, otherwise
            // A.
            if (cbxAverageC.Checked)
            {
                showGraphA = false;
                showGraphB = false;
                showGraphC = true;
            }
            else if (cbxAverageB.Checked)
            {
                showGraphA = false;
                showGraphB = true;
                showGraphC = false;
            }
            else
            {
                showGraphA = true;
                showGraphB = false;
                showGraphC = false;
            }

            var fftData = new List<List<string>>();
            addFreqColumn();

            // Column A is always computed; the state of cbxAverageA is never read.
            addAverageColumn((int)nudAverageA.Value, showGraphA, "アベレージング回数:" + nudAverageA.Value.ToString());
            if (cbxAverageB.Checked)
            {
                addAverageColumn((int)nudAverageB.Value, showGraphB, "アベレージング回数:" + nudAverageB.Value.ToString());
            }
            if (cbxAverageC.Checked)
            {
                addAverageColumn((int)nudAverageC.Value, showGraphC, "アベレージング回数:" + nudAverageC.Value.ToString());
            }

            System.Text.StringBuilder freqCsv = new System.Text.StringBuilder();
            // All columns share the same row count, because each one uses the same fs, fftPoints
            // and 80 kHz cut-off. Row indexing across columns depends on that.
            for (int row = 0; row < fftData[0].Count; row++)
            {
                System.Text.StringBuilder line = new System.Text.StringBuilder();
                for (int column = 0; column < fftData.Count; column++)
                {
                    // Each cell already contains a tab, so every column fills two spreadsheet
                    // columns, and the file is tab-separated despite its .csv extension.
                    line.Append(fftData[column][row]).Append("\t");
                }
                freqCsv.AppendLine(line.ToString());
            }

            using (var writer = new StreamWriter(freqFileName))
            {
                writer.Write(freqCsv.ToString());
            }
            Clipboard.SetText(freqCsv.ToString());

            // Local function that captures fs, fftPoints and fftData. It must run before
            // addAverageColumn so the frequency column comes first. Its three header rows match
            // the three header rows each average column adds.
            void addFreqColumn()
            {
                double maxFreq = 80000;
                double deltaFreq = (double)fs / fftPoints;
                var column = new List<string>();
                column.Add(" \t ");
                column.Add(" \t ");
                column.Add("n\tfreq[Hz]");
                // Bin 0 (DC) is skipped here and in addAverageColumn, so the first data row is bin
                // 1.
                for (int i = 1; i < fftPoints / 2; i++)
                {
                    if (maxFreq < i * deltaFreq)
                    {
                        break;
                    }
                    column.Add(i.ToString() + "\t" + (i * deltaFreq));
                }
                fftData.Add(column);
            }

            void addAverageColumn(int averageCount, bool isShowGraph, string title)
            {
                WindowEnum window = WindowEnum.Rectanguler;
                // Analysis starts 2048 samples into the file and needs 2048 +
                // averageCount*fftPoints samples. A recording that is too short throws, and the
                // click handler reports the error.
                double[] timeWave = editTimeWave(window, originalTimeWave, fftPoints, 2048, averageCount);
                double deltaFreq = (double)fs / fftPoints;
                var cWave = new ComplexWave(timeWave);
                Complex[] spec = cWave.GetWaveOnFreuency();
                double maxFreq = 80000;

                if (isShowGraph)
                {
                    if (mainGraph == null)
                    {
                        mainGraph = new BodeGraph("メイン測定");
                    }
                    else
                    {
                        if (mainGraph.IsDisposed) { mainGraph = new BodeGraph("メイン測定"); }
                    }
                    var param = new TspParameter();
                    // The graph's sampling rate comes from the control, while the table's
                    // frequency axis uses the rate read from the file.
                    param.SamplingRate = SamplingRate.ParseHz(((double)nudSamplingRate.Value * 1000).ToString());
                    var spectrum = new Spectrum(cWave, param);
                    mainGraph.SetGraphData(spectrum, LogBaseLine.Power, logBaseShift);
                    mainGraph.Text = title;
                    mainGraph.Show();
                }

                double tmp0dBc = 0.25;
                var column = new List<string>();
                column.Add(averageCount.ToString() + "\t ");
                column.Add(" \t ");
                column.Add("power\tpower[dB]");
                for (int i = 1; i < fftPoints / 2; i++)
                {
                    if (maxFreq < i * deltaFreq)
                    {
                        break;
                    }
                    // Subtracting logBaseShift moves the reference so that a power equal to the
                    // stored 0 dBc level reads 0 dB. With the default shift of -40, such a peak
                    // instead reads +40 dB.
                    double powerDb = 10 * Math.Log10(spec[i].GetPower() / tmp0dBc) - logBaseShift;
                    column.Add(spec[i].GetPower().ToString() + "\t" + powerDb.ToString());
                }
                fftData.Add(column);
            }
        }

        /// <summary>
        /// The finally block re-enables the controls even if recording throws. The exception itself
        /// still propagates to the caller.
        /// </summary>
        private void btnRecord_Click(object sender, EventArgs e)
        {
            try
            {
                gbxAsio.Enabled = false;
                gbxSg.Enabled = false;
                gbxLevel.Enabled = false;
                gbxAnalize.Enabled = false;
                btnRecord.Enabled = false;
                if (cbxDefaultRecordingWavFile.Checked)
                {
                    record(defaultWaveFileName);
                }
                else
                {
                    using (var sfd = new SaveFileDialog())
                    {
                        // If the dialog is cancelled, nothing is recorded.
                        if (DialogResult.OK == sfd.ShowDialog())
                        {
                            record(sfd.FileName);
                        }
                    }
                }
            }
            finally
            {
                gbxAsio.Enabled = true;
                gbxSg.Enabled = true;
                gbxLevel.Enabled = true;
                gbxAnalize.Enabled = true;
                btnRecord.Enabled = true;
            }
        }

        /// <summary>
        /// Plays the generated frame while recording to path, then blocks the UI thread in a 100 ms
        /// polling loop until the interface reports that recording has ended.
        /// </summary>
        private void record(string path)
        {
            WaveData inputDat = createWaveData();
            string playDevice = cbxPlayDevice.Text;
            using (var audio = new MyAudioInterface(playDevice))
            {
                double seconds = (double)nudRecDulation.Value;
                // The recording path is set before PlayAndRecord starts the transfer.
                audio.SetRecordingFilePath(path);
                audio.PlayAndRecord(inputDat, seconds);
                printLine("録音開始");
                while (true)
                {
                    // DoEvents keeps the window painting and responsive while this loop waits.
                    Application.DoEvents();
                    Thread.Sleep(100);
                    if (audio.IsRecording == false)
                    {
                        // Stop is called once recording has ended. The using block then disposes
                        // the interface before control returns.
                        audio.Stop();
                        printLine("録音完了");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a buffer exactly one FFT frame long, with fftPoints samples at the control's
        /// sampling rate. double.Parse throws if the frequency box does not hold a number.
        /// </summary>
        private WaveData createWaveData()
        {
            int fftPointsPow2 = (int)nudFftPointsBit.Value;
            int fftPoints = (int)Math.Pow(2, fftPointsPow2);

            double sgFreq = double.Parse(tbxSgFreq.Text);
            // 添字x[i]より時刻t[秒]を求める式  t=iΔt
            double[] forWaveData = new double[fftPoints];
            double samplingRate = (double)nudSamplingRate.Value * 1000;
            for (int i = 0; i < forWaveData.Length; i++)
            {
                double time = i / samplingRate;
                forWaveData[i] = Math.Sin(2 * Math.PI * sgFreq * time);
            }

            WaveData inputDat = new WaveData(
                (int)samplingRate,
                forWaveData
                );
            return inputDat;
        }



        /// <summary>
        /// On close, kills every running process named "Sg", including ones not started by this
        /// program.
        /// </summary>
        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            Process[] processes = Process.GetProcesses();
            for (int i = 0; i < processes.Length; i++)
            {
                if (processes[i].ProcessName == "Sg")
                {
                    processes[i].Kill();
                }
            }
        }

        /// <summary>
        /// Runs an endless measure-and-display loop on the UI thread. Each pass plays and records
        /// one frame, analyzes it, and updates the labels and the graph. The loop ends only when
        /// stopMeasLevelFlag is found set at the top of a pass. gbxLevel stays enabled so the stop
        /// button can still be clicked.
        /// </summary>
        private void btnMeasLevel_Click(object sender, EventArgs e)
        {
            gbxAsio.Enabled = false;
            gbxSg.Enabled = false;
            gbxMeas.Enabled = false;
            gbxAnalize.Enabled = false;
            btnMeasLevel.Enabled = false;
            Application.DoEvents();

            var playDevice = cbxPlayDevice.Text;
            stopMeasLevelFlag = false;

            int fftPointsPow2 = (int)nudFftPointsBit.Value;
            int fftPoints = (int)Math.Pow(2, fftPointsPow2);
            int samplingRate = ((int)nudSamplingRate.Value) * 1000;
            double deltaTime = 1.0 / samplingRate;
            double targetFreq = double.Parse(tbxSgFreq.Text);
            double tMeasSec = 1000 * fftPoints * deltaTime;
            // この時間で、音を出して測定し終わること。
            double seconds = fftPoints * deltaTime;

            while (true)
            {
                try
                {
                    if (stopMeasLevelFlag)
                    {
                        return;
                    }

                    using (var audio = new MyAudioInterface(playDevice))
                    {
                        WaveData inputDat = createWaveData();

                        // 入出力する
                        audio.PlayAndRecord(levelMeasPath, inputDat, seconds);
                        while (true)
                        {
                            Application.DoEvents();
                            Thread.Sleep(100);
                            if (audio.IsRecording == false)
                            {
                                audio.Stop();
                                break;
                            }
                        }
                    }

                    // Overwrites samplingRate with the WAV header's rate, which is what getMaxDb
                    // then uses.
                    double[] inputTimeWave = loadWaveFile24(levelMeasPath, out samplingRate);
                    double adcMaxDb;
                    ComplexWave cw = null;
                    double maxDb = getMaxDb(inputTimeWave, targetFreq, samplingRate, fftPoints, out cw, out adcMaxDb);
                    lblAdcLevelMeter.Text = "時間信号入力:" + adcMaxDb.ToString("0.00") + "[dB]";
                    lblPeakPowerMeter.Text = "f得ピーク値:" + maxDb.ToString("0.00") + "[dB]";
                    // When auto-input is on, every pass overwrites the 0 dBc reference with the
                    // latest peak.
                    if (cbxAutoInput0dBc.Checked)
                    {
                        setBaseLine(maxDb);
                    }

                    // 画面反映
                    var param = new TspParameter();
                    param.SamplingRate = SamplingRate.ParseHz(((double)nudSamplingRate.Value * 1000).ToString());

                    var spec = new Spectrum(cw, param);

                    if (levelGraph == null)
                    {
                        levelGraph = new BodeGraph("基準レベル");
                    }
                    else
                    {
                        if (levelGraph.IsDisposed) { levelGraph = new BodeGraph("基準レベル"); }
                    }
                    levelGraph.SetGraphData(spec, LogBaseLine.Power, 0);
                    levelGraph.Show();
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                catch (Exception)
                {
                    MessageBox.Show("レベル調整中にエラーが発生しました。レベル調整を中断します。");
                    // Calling the stop handler sets the flag, so the next pass returns instead of
                    // repeating the failure.
                    btnStopMeasLevel_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Writes maxDb into the reference only when it lies strictly inside the control's range,
        /// -1000 to 1000. A NaN or infinite value makes the decimal cast throw. The empty catch
        /// then leaves the previous value in place.
        /// </summary>
        private void setBaseLine(double maxDb)
        {
            try
            {
                decimal autoLevel = (decimal)maxDb;
                if ((nudLogBaseShift.Minimum < autoLevel) && (autoLevel < nudLogBaseShift.Maximum))
                {
                    nudLogBaseShift.Value = autoLevel;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only sets the flag. A pass already running finishes its recording and display before the
        /// loop sees the flag and returns.
        /// </summary>
        private void btnStopMeasLevel_Click(object sender, EventArgs e)
        {
            stopMeasLevelFlag = true;
            gbxAsio.Enabled = true;
            gbxSg.Enabled = true;
            gbxMeas.Enabled = true;
            gbxAnalize.Enabled = true;
            btnMeasLevel.Enabled = true;
        }

        private void btnSet1kHz_Click(object sender, EventArgs e)
        {
            tbxSgFreq.Text = calcFreq(1 * 1000).ToString();
        }

        private void btnSet10kHz_Click(object sender, EventArgs e)
        {
            tbxSgFreq.Text = calcFreq(10 * 1000).ToString();
        }

        private void btnSet100kHz_Click(object sender, EventArgs e)
        {
            tbxSgFreq.Text = calcFreq(100).ToString();   // 100Hzのサイン波

            FormErrorMessage.AddMessage("ok");
        }

        /// <summary>
        /// Returns a frequency that is an exact multiple of the bin width fs/fftPoints, rounded
        /// down from targetFreq. For 2^18 points at 192 kHz it returns stored values for the three
        /// preset targets instead.
        /// </summary>
        private double calcFreq(double targetFreq)
        {
            int fftPoints = (int)Math.Pow(2, (int)nudFftPointsBit.Value);
            double fs = ((double)nudSamplingRate.Value) * 1000.0;
            if (fftPoints == 262144)
            {
                if (fs == 192000)
                {
                    if (targetFreq == 1000)
                    {
                        return 996.8261719;
                    }
                    else if (targetFreq == 10000)
                    {
                        return 9985.107422;
                    }
                    else if (targetFreq == 100)    // 100Hzのサイン波
                    {
                        return 95.94726563;
                    }
                }
            }
            double deltaTime = fs / targetFreq;                 //targetFreqの時間刻み;
            // Example: 1000 Hz at 48 kHz with 65536 points gives deltaTime 48, and step =
            // (int)1365.33 = 1365. The result is 48000*1365/65536 ≈ 999.756 Hz, which is exactly
            // bin 1365.
            int step = (int)(fftPoints / deltaTime);                //最も誤差が少なくなるstep
            // If targetFreq is below one bin width, step is 0, setFs becomes +Infinity and the
            // returned frequency is 0.
            double setFs = fftPoints / (double)step;            //セットするfs
            double setTargetFreq = fs / setFs;                  //実際にSGでセットできる周波数
            return setTargetFreq;
        }

        private void nudFftPointsBit_ValueChanged(object sender, EventArgs e)
        {
            calcSgTimeSpan();
        }

        private void nudSamplingRate_ValueChanged(object sender, EventArgs e)
        {
            calcSgTimeSpan();
        }

        /// <summary>
        /// Example: 18 bits at 192 kHz gives 262144 points, a 1.365 s frame and a 0.732 Hz
        /// resolution. It runs only from the two ValueChanged handlers.
        /// </summary>
        private void calcSgTimeSpan()
        {
            int fftPointsPow2 = (int)nudFftPointsBit.Value;
            int fftPoints = (int)Math.Pow(2, fftPointsPow2);
            lblFftPoints.Text = "[bit] -> " + fftPoints;
            double fs = ((double)(nudSamplingRate.Value)) * 1000;
            double timeSpan = fftPoints / fs;
            lblSgTimeSpan.Text = "時間長：" + timeSpan.ToString("0.000") + "[sec]";
            double freqSpan = fs / fftPoints;
            lblFreqResolution.Text = "周波数分解能：" + freqSpan.ToString("0.000") + "[Hz]";
        }

        /// <summary>
        /// The button that triggers this handler is created with Visible set to false.
        /// </summary>
        private void btnAsioControlPanel_Click(object sender, EventArgs e)
        {
            string playDevice = cbxPlayDevice.Text;
            MyAudioInterface.ShowControlPanel(playDevice);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and limits of the controls. FFT size runs from 8 to 18 bits, which is 256 to
        /// 262144 points. The sampling rate runs from 48 to 192 kHz. Averaging counts run from 1 to
        /// 256. Recording length is 1 to 600 s with a default of 60. The 0 dBc shift runs from
        /// -1000 to 1000 with a default of -40; an int.MinValue fourth element sets the decimal's
        /// sign bit.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnFftAverage = new System.Windows.Forms.Button();
            this.gbxAnalize = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.nudLogBaseShift = new System.Windows.Forms.NumericUpDown();
            this.cbxDefaultLoadWaveFile = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cbxAverageC = new System.Windows.Forms.CheckBox();
            this.nudAverageC = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.cbxAverageB = new System.Windows.Forms.CheckBox();
            this.nudAverageB = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.cbxAverageA = new System.Windows.Forms.CheckBox();
            this.nudAverageA = new System.Windows.Forms.NumericUpDown();
            this.btnRecord = new System.Windows.Forms.Button();
            this.gbxMeas = new System.Windows.Forms.GroupBox();
            this.cbxDefaultRecordingWavFile = new System.Windows.Forms.CheckBox();
            this.nudRecDulation = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.tbxDisplay = new System.Windows.Forms.TextBox();
            this.btnSet10kHz = new System.Windows.Forms.Button();
            this.btnSet1kHz = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.tbxSgFreq = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.nudSamplingRate = new System.Windows.Forms.NumericUpDown();
            this.gbxAsio = new System.Windows.Forms.GroupBox();
            this.btnAsioControlPanel = new System.Windows.Forms.Button();
            this.cbxPlayDevice = new System.Windows.Forms.ComboBox();
            this.gbxLevel = new System.Windows.Forms.GroupBox();
            this.cbxAutoInput0dBc = new System.Windows.Forms.CheckBox();
            this.lblAdcLevelMeter = new System.Windows.Forms.Label();
            this.btnStopMeasLevel = new System.Windows.Forms.Button();
            this.btnMeasLevel = new System.Windows.Forms.Button();
            this.lblPeakPowerMeter = new System.Windows.Forms.Label();
            this.btnSet100kHz = new System.Windows.Forms.Button();
            this.gbxSg = new System.Windows.Forms.GroupBox();
            this.lblFreqResolution = new System.Windows.Forms.Label();
            this.lblSgTimeSpan = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.nudFftPointsBit = new System.Windows.Forms.NumericUpDown();
            this.lblFftPoints = new System.Windows.Forms.Label();
            this.gbxAnalize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLogBaseShift)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAverageC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAverageB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAverageA)).BeginInit();
            this.gbxMeas.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRecDulation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSamplingRate)).BeginInit();
            this.gbxAsio.SuspendLayout();
            this.gbxLevel.SuspendLayout();
            this.gbxSg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudFftPointsBit)).BeginInit();
            this.SuspendLayout();
            // 
            // btnFftAverage
            // 
            this.btnFftAverage.Location = new System.Drawing.Point(396, 96);
            this.btnFftAverage.Margin = new System.Windows.Forms.Padding(7);
            this.btnFftAverage.Name = "btnFftAverage";
            this.btnFftAverage.Size = new System.Drawing.Size(135, 65);
            this.btnFftAverage.TabIndex = 3;
            this.btnFftAverage.Text = "FFT";
            this.btnFftAverage.UseVisualStyleBackColor = true;
            this.btnFftAverage.Click += new System.EventHandler(this.btnFftAverage_Click);
            // 
            // gbxAnalize
            // 
            this.gbxAnalize.Controls.Add(this.label11);
            this.gbxAnalize.Controls.Add(this.label10);
            this.gbxAnalize.Controls.Add(this.nudLogBaseShift);
            this.gbxAnalize.Controls.Add(this.cbxDefaultLoadWaveFile);
            this.gbxAnalize.Controls.Add(this.label9);
            this.gbxAnalize.Controls.Add(this.cbxAverageC);
            this.gbxAnalize.Controls.Add(this.nudAverageC);
            this.gbxAnalize.Controls.Add(this.label8);
            this.gbxAnalize.Controls.Add(this.cbxAverageB);
            this.gbxAnalize.Controls.Add(this.btnFftAverage);
            this.gbxAnalize.Controls.Add(this.nudAverageB);
            this.gbxAnalize.Controls.Add(this.label6);
            this.gbxAnalize.Controls.Add(this.cbxAverageA);
            this.gbxAnalize.Controls.Add(this.nudAverageA);
            this.gbxAnalize.Location = new System.Drawing.Point(589, 150);
            this.gbxAnalize.Margin = new System.Windows.Forms.Padding(2);
            this.gbxAnalize.Name = "gbxAnalize";
            this.gbxAnalize.Padding = new System.Windows.Forms.Padding(2);
            this.gbxAnalize.Size = new System.Drawing.Size(579, 318);
            this.gbxAnalize.TabIndex = 6;
            this.gbxAnalize.TabStop = false;
            this.gbxAnalize.Text = "解析";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(322, 250);
            this.label11.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(148, 27);
            this.label11.TabIndex = 32;
            this.label11.Text = "[dB] of ADF";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(28, 248);
            this.label10.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(138, 27);
            this.label10.TabIndex = 31;
            this.label10.Text = "0dBc定義：";
            // 
            // nudLogBaseShift
            // 
            this.nudLogBaseShift.DecimalPlaces = 2;
            this.nudLogBaseShift.Location = new System.Drawing.Point(176, 248);
            this.nudLogBaseShift.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.nudLogBaseShift.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudLogBaseShift.Minimum = new decimal(new int[] { 1000, 0, 0, int.MinValue });
            this.nudLogBaseShift.Name = "nudLogBaseShift";
            this.nudLogBaseShift.Size = new System.Drawing.Size(136, 34);
            this.nudLogBaseShift.TabIndex = 30;
            this.nudLogBaseShift.Value = new decimal(new int[] { 40, 0, 0, int.MinValue });
            // 
            // cbxDefaultLoadWaveFile
            // 
            this.cbxDefaultLoadWaveFile.AutoSize = true;
            this.cbxDefaultLoadWaveFile.Checked = true;
            this.cbxDefaultLoadWaveFile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxDefaultLoadWaveFile.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.cbxDefaultLoadWaveFile.Location = new System.Drawing.Point(402, 48);
            this.cbxDefaultLoadWaveFile.Name = "cbxDefaultLoadWaveFile";
            this.cbxDefaultLoadWaveFile.Size = new System.Drawing.Size(104, 24);
            this.cbxDefaultLoadWaveFile.TabIndex = 29;
            this.cbxDefaultLoadWaveFile.Text = "デフォルト";
            this.cbxDefaultLoadWaveFile.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(231, 179);
            this.label9.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(57, 27);
            this.label9.TabIndex = 22;
            this.label9.Text = "[回]";
            // 
            // cbxAverageC
            // 
            this.cbxAverageC.AutoSize = true;
            this.cbxAverageC.Checked = true;
            this.cbxAverageC.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxAverageC.Location = new System.Drawing.Point(33, 176);
            this.cbxAverageC.Margin = new System.Windows.Forms.Padding(2);
            this.cbxAverageC.Name = "cbxAverageC";
            this.cbxAverageC.Size = new System.Drawing.Size(52, 31);
            this.cbxAverageC.TabIndex = 21;
            this.cbxAverageC.Text = "C";
            this.cbxAverageC.UseVisualStyleBackColor = true;
            // 
            // nudAverageC
            // 
            this.nudAverageC.Location = new System.Drawing.Point(98, 176);
            this.nudAverageC.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.nudAverageC.Maximum = new decimal(new int[] { 256, 0, 0, 0 });
            this.nudAverageC.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudAverageC.Name = "nudAverageC";
            this.nudAverageC.Size = new System.Drawing.Size(114, 34);
            this.nudAverageC.TabIndex = 20;
            this.nudAverageC.Value = new decimal(new int[] { 40, 0, 0, 0 });
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(231, 115);
            this.label8.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(57, 27);
            this.label8.TabIndex = 19;
            this.label8.Text = "[回]";
            // 
            // cbxAverageB
            // 
            this.cbxAverageB.AutoSize = true;
            this.cbxAverageB.Checked = true;
            this.cbxAverageB.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxAverageB.Location = new System.Drawing.Point(33, 111);
            this.cbxAverageB.Margin = new System.Windows.Forms.Padding(2);
            this.cbxAverageB.Name = "cbxAverageB";
            this.cbxAverageB.Size = new System.Drawing.Size(51, 31);
            this.cbxAverageB.TabIndex = 18;
            this.cbxAverageB.Text = "B";
            this.cbxAverageB.UseVisualStyleBackColor = true;
            // 
            // nudAverageB
            // 
            this.nudAverageB.Location = new System.Drawing.Point(98, 111);
            this.nudAverageB.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.nudAverageB.Maximum = new decimal(new int[] { 256, 0, 0, 0 });
            this.nudAverageB.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudAverageB.Name = "nudAverageB";
            this.nudAverageB.Size = new System.Drawing.Size(114, 34);
            this.nudAverageB.TabIndex = 17;
            this.nudAverageB.Value = new decimal(new int[] { 16, 0, 0, 0 });
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(231, 52);
            this.label6.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(57, 27);
            this.label6.TabIndex = 16;
            this.label6.Text = "[回]";
            // 
            // cbxAverageA
            // 
            this.cbxAverageA.AutoSize = true;
            this.cbxAverageA.Checked = true;
            this.cbxAverageA.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxAverageA.Location = new System.Drawing.Point(33, 48);
            this.cbxAverageA.Margin = new System.Windows.Forms.Padding(2);
            this.cbxAverageA.Name = "cbxAverageA";
            this.cbxAverageA.Size = new System.Drawing.Size(51, 31);
            this.cbxAverageA.TabIndex = 12;
            this.cbxAverageA.Text = "A";
            this.cbxAverageA.UseVisualStyleBackColor = true;
            // 
            // nudAverageA
            // 
            this.nudAverageA.Location = new System.Drawing.Point(98, 48);
            this.nudAverageA.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.nudAverageA.Maximum = new decimal(new int[] { 256, 0, 0, 0 });
            this.nudAverageA.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudAverageA.Name = "nudAverageA";
            this.nudAverageA.Size = new System.Drawing.Size(114, 34);
            this.nudAverageA.TabIndex = 11;
            this.nudAverageA.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // btnRecord
            // 
            this.btnRecord.Location = new System.Drawing.Point(262, 50);
            this.btnRecord.Margin = new System.Windows.Forms.Padding(2);
            this.btnRecord.Name = "btnRecord";
            this.btnRecord.Size = new System.Drawing.Size(135, 34);
            this.btnRecord.TabIndex = 8;
            this.btnRecord.Text = "測定";
            this.btnRecord.UseVisualStyleBackColor = true;
            this.btnRecord.Click += new System.EventHandler(this.btnRecord_Click);
            // 
            // gbxMeas
            // 
            this.gbxMeas.Controls.Add(this.cbxDefaultRecordingWavFile);
            this.gbxMeas.Controls.Add(this.nudRecDulation);
            this.gbxMeas.Controls.Add(this.label12);
            this.gbxMeas.Controls.Add(this.btnRecord);
            this.gbxMeas.Location = new System.Drawing.Point(589, 21);
            this.gbxMeas.Name = "gbxMeas";
            this.gbxMeas.Size = new System.Drawing.Size(579, 111);
            this.gbxMeas.TabIndex = 9;
            this.gbxMeas.TabStop = false;
            this.gbxMeas.Text = "本測定";
            // 
            // cbxDefaultRecordingWavFile
            // 
            this.cbxDefaultRecordingWavFile.AutoSize = true;
            this.cbxDefaultRecordingWavFile.Checked = true;
            this.cbxDefaultRecordingWavFile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxDefaultRecordingWavFile.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.cbxDefaultRecordingWavFile.Location = new System.Drawing.Point(429, 57);
            this.cbxDefaultRecordingWavFile.Name = "cbxDefaultRecordingWavFile";
            this.cbxDefaultRecordingWavFile.Size = new System.Drawing.Size(104, 24);
            this.cbxDefaultRecordingWavFile.TabIndex = 28;
            this.cbxDefaultRecordingWavFile.Text = "デフォルト";
            this.cbxDefaultRecordingWavFile.UseVisualStyleBackColor = true;
            // 
            // nudRecDulation
            // 
            this.nudRecDulation.DecimalPlaces = 1;
            this.nudRecDulation.Location = new System.Drawing.Point(23, 52);
            this.nudRecDulation.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.nudRecDulation.Maximum = new decimal(new int[] { 600, 0, 0, 0 });
            this.nudRecDulation.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudRecDulation.Name = "nudRecDulation";
            this.nudRecDulation.Size = new System.Drawing.Size(114, 34);
            this.nudRecDulation.TabIndex = 26;
            this.nudRecDulation.Value = new decimal(new int[] { 60, 0, 0, 0 });
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(163, 54);
            this.label12.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(70, 27);
            this.label12.TabIndex = 27;
            this.label12.Text = "[sec]";
            // 
            // tbxDisplay
            // 
            this.tbxDisplay.Location = new System.Drawing.Point(602, 514);
            this.tbxDisplay.Multiline = true;
            this.tbxDisplay.Name = "tbxDisplay";
            this.tbxDisplay.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbxDisplay.Size = new System.Drawing.Size(566, 222);
            this.tbxDisplay.TabIndex = 12;
            // 
            // btnSet10kHz
            // 
            this.btnSet10kHz.Font = new System.Drawing.Font("MS UI Gothic", 14F);
            this.btnSet10kHz.Location = new System.Drawing.Point(386, 291);
            this.btnSet10kHz.Name = "btnSet10kHz";
            this.btnSet10kHz.Size = new System.Drawing.Size(130, 38);
            this.btnSet10kHz.TabIndex = 43;
            this.btnSet10kHz.Text = "約10kHz";
            this.btnSet10kHz.UseVisualStyleBackColor = true;
            this.btnSet10kHz.Click += new System.EventHandler(this.btnSet10kHz_Click);
            // 
            // btnSet1kHz
            // 
            this.btnSet1kHz.Font = new System.Drawing.Font("MS UI Gothic", 14F);
            this.btnSet1kHz.Location = new System.Drawing.Point(239, 291);
            this.btnSet1kHz.Name = "btnSet1kHz";
            this.btnSet1kHz.Size = new System.Drawing.Size(130, 38);
            this.btnSet1kHz.TabIndex = 42;
            this.btnSet1kHz.Text = "約1kHz";
            this.btnSet1kHz.UseVisualStyleBackColor = true;
            this.btnSet1kHz.Click += new System.EventHandler(this.btnSet1kHz_Click);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(16, 243);
            this.label13.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(60, 27);
            this.label13.TabIndex = 41;
            this.label13.Text = "SG：";
            // 
            // tbxSgFreq
            // 
            this.tbxSgFreq.Location = new System.Drawing.Point(88, 240);
            this.tbxSgFreq.Name = "tbxSgFreq";
            this.tbxSgFreq.Size = new System.Drawing.Size(210, 34);
            this.tbxSgFreq.TabIndex = 30;
            this.tbxSgFreq.Text = "996.826171875";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(218, 83);
            this.label16.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(71, 27);
            this.label16.TabIndex = 34;
            this.label16.Text = "[kHz]";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(325, 243);
            this.label17.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(59, 27);
            this.label17.TabIndex = 36;
            this.label17.Text = "[Hz]";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(16, 83);
            this.label18.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(53, 27);
            this.label18.TabIndex = 32;
            this.label18.Text = "Fs：";
            // 
            // nudSamplingRate
            // 
            this.nudSamplingRate.Location = new System.Drawing.Point(88, 82);
            this.nudSamplingRate.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.nudSamplingRate.Maximum = new decimal(new int[] { 192, 0, 0, 0 });
            this.nudSamplingRate.Minimum = new decimal(new int[] { 48, 0, 0, 0 });
            this.nudSamplingRate.Name = "nudSamplingRate";
            this.nudSamplingRate.Size = new System.Drawing.Size(114, 34);
            this.nudSamplingRate.TabIndex = 33;
            this.nudSamplingRate.Value = new decimal(new int[] { 192, 0, 0, 0 });
            this.nudSamplingRate.ValueChanged += new System.EventHandler(this.nudSamplingRate_ValueChanged);
            // 
            // gbxAsio
            // 
            this.gbxAsio.Controls.Add(this.btnAsioControlPanel);
            this.gbxAsio.Controls.Add(this.cbxPlayDevice);
            this.gbxAsio.Font = new System.Drawing.Font("MS UI Gothic", 14F);
            this.gbxAsio.Location = new System.Drawing.Point(23, 21);
            this.gbxAsio.Name = "gbxAsio";
            this.gbxAsio.Size = new System.Drawing.Size(539, 140);
            this.gbxAsio.TabIndex = 11;
            this.gbxAsio.TabStop = false;
            this.gbxAsio.Text = "ASIOオーディオインターフェースの選択";
            // 
            // btnAsioControlPanel
            // 
            this.btnAsioControlPanel.Font = new System.Drawing.Font("MS UI Gothic", 12F);
            this.btnAsioControlPanel.Location = new System.Drawing.Point(281, 93);
            this.btnAsioControlPanel.Margin = new System.Windows.Forms.Padding(7);
            this.btnAsioControlPanel.Name = "btnAsioControlPanel";
            this.btnAsioControlPanel.Size = new System.Drawing.Size(235, 34);
            this.btnAsioControlPanel.TabIndex = 4;
            this.btnAsioControlPanel.Text = "ASIOコントロールパネル";
            this.btnAsioControlPanel.UseVisualStyleBackColor = true;
            this.btnAsioControlPanel.Visible = false;
            this.btnAsioControlPanel.Click += new System.EventHandler(this.btnAsioControlPanel_Click);
            // 
            // cbxPlayDevice
            // 
            this.cbxPlayDevice.FormattingEnabled = true;
            this.cbxPlayDevice.Location = new System.Drawing.Point(23, 52);
            this.cbxPlayDevice.Name = "cbxPlayDevice";
            this.cbxPlayDevice.Size = new System.Drawing.Size(495, 31);
            this.cbxPlayDevice.TabIndex = 0;
            // 
            // gbxLevel
            // 
            this.gbxLevel.Controls.Add(this.cbxAutoInput0dBc);
            this.gbxLevel.Controls.Add(this.lblAdcLevelMeter);
            this.gbxLevel.Controls.Add(this.btnStopMeasLevel);
            this.gbxLevel.Controls.Add(this.btnMeasLevel);
            this.gbxLevel.Controls.Add(this.lblPeakPowerMeter);
            this.gbxLevel.Location = new System.Drawing.Point(23, 540);
            this.gbxLevel.Name = "gbxLevel";
            this.gbxLevel.Size = new System.Drawing.Size(539, 211);
            this.gbxLevel.TabIndex = 12;
            this.gbxLevel.TabStop = false;
            this.gbxLevel.Text = "レベル調整測定";
            // 
            // cbxAutoInput0dBc
            // 
            this.cbxAutoInput0dBc.AutoSize = true;
            this.cbxAutoInput0dBc.Checked = true;
            this.cbxAutoInput0dBc.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbxAutoInput0dBc.Location = new System.Drawing.Point(21, 165);
            this.cbxAutoInput0dBc.Margin = new System.Windows.Forms.Padding(2);
            this.cbxAutoInput0dBc.Name = "cbxAutoInput0dBc";
            this.cbxAutoInput0dBc.Size = new System.Drawing.Size(298, 31);
            this.cbxAutoInput0dBc.TabIndex = 23;
            this.cbxAutoInput0dBc.Text = "0dBc定義への自動入力";
            this.cbxAutoInput0dBc.UseVisualStyleBackColor = true;
            // 
            // lblAdcLevelMeter
            // 
            this.lblAdcLevelMeter.AutoSize = true;
            this.lblAdcLevelMeter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblAdcLevelMeter.Location = new System.Drawing.Point(21, 97);
            this.lblAdcLevelMeter.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblAdcLevelMeter.Name = "lblAdcLevelMeter";
            this.lblAdcLevelMeter.Size = new System.Drawing.Size(248, 29);
            this.lblAdcLevelMeter.TabIndex = 22;
            this.lblAdcLevelMeter.Text = "時間信号レベル：[dB]";
            this.lblAdcLevelMeter.Visible = false;
            // 
            // btnStopMeasLevel
            // 
            this.btnStopMeasLevel.Location = new System.Drawing.Point(399, 87);
            this.btnStopMeasLevel.Margin = new System.Windows.Forms.Padding(7);
            this.btnStopMeasLevel.Name = "btnStopMeasLevel";
            this.btnStopMeasLevel.Size = new System.Drawing.Size(117, 46);
            this.btnStopMeasLevel.TabIndex = 21;
            this.btnStopMeasLevel.Text = "停止";
            this.btnStopMeasLevel.UseVisualStyleBackColor = true;
            this.btnStopMeasLevel.Click += new System.EventHandler(this.btnStopMeasLevel_Click);
            // 
            // btnMeasLevel
            // 
            this.btnMeasLevel.Location = new System.Drawing.Point(401, 30);
            this.btnMeasLevel.Margin = new System.Windows.Forms.Padding(7);
            this.btnMeasLevel.Name = "btnMeasLevel";
            this.btnMeasLevel.Size = new System.Drawing.Size(117, 46);
            this.btnMeasLevel.TabIndex = 20;
            this.btnMeasLevel.Text = "測定";
            this.btnMeasLevel.UseVisualStyleBackColor = true;
            this.btnMeasLevel.Click += new System.EventHandler(this.btnMeasLevel_Click);
            // 
            // lblPeakPowerMeter
            // 
            this.lblPeakPowerMeter.AutoSize = true;
            this.lblPeakPowerMeter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblPeakPowerMeter.Location = new System.Drawing.Point(21, 47);
            this.lblPeakPowerMeter.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblPeakPowerMeter.Name = "lblPeakPowerMeter";
            this.lblPeakPowerMeter.Size = new System.Drawing.Size(172, 29);
            this.lblPeakPowerMeter.TabIndex = 19;
            this.lblPeakPowerMeter.Text = "f得ピーク：[dB]";
            // 
            // btnSet100kHz
            // 
            this.btnSet100kHz.Font = new System.Drawing.Font("MS UI Gothic", 14F);
            this.btnSet100kHz.Location = new System.Drawing.Point(88, 291);
            this.btnSet100kHz.Name = "btnSet100kHz";
            this.btnSet100kHz.Size = new System.Drawing.Size(130, 38);
            this.btnSet100kHz.TabIndex = 44;
            this.btnSet100kHz.Text = "約100Hz";
            this.btnSet100kHz.UseVisualStyleBackColor = true;
            this.btnSet100kHz.Click += new System.EventHandler(this.btnSet100kHz_Click);
            // 
            // gbxSg
            // 
            this.gbxSg.Controls.Add(this.lblFreqResolution);
            this.gbxSg.Controls.Add(this.lblSgTimeSpan);
            this.gbxSg.Controls.Add(this.label1);
            this.gbxSg.Controls.Add(this.nudFftPointsBit);
            this.gbxSg.Controls.Add(this.lblFftPoints);
            this.gbxSg.Controls.Add(this.btnSet100kHz);
            this.gbxSg.Controls.Add(this.label18);
            this.gbxSg.Controls.Add(this.btnSet10kHz);
            this.gbxSg.Controls.Add(this.nudSamplingRate);
            this.gbxSg.Controls.Add(this.btnSet1kHz);
            this.gbxSg.Controls.Add(this.label17);
            this.gbxSg.Controls.Add(this.label16);
            this.gbxSg.Controls.Add(this.label13);
            this.gbxSg.Controls.Add(this.tbxSgFreq);
            this.gbxSg.Location = new System.Drawing.Point(23, 187);
            this.gbxSg.Name = "gbxSg";
            this.gbxSg.Size = new System.Drawing.Size(539, 347);
            this.gbxSg.TabIndex = 13;
            this.gbxSg.TabStop = false;
            this.gbxSg.Text = "SG";
            // 
            // lblFreqResolution
            // 
            this.lblFreqResolution.AutoSize = true;
            this.lblFreqResolution.Location = new System.Drawing.Point(18, 186);
            this.lblFreqResolution.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblFreqResolution.Name = "lblFreqResolution";
            this.lblFreqResolution.Size = new System.Drawing.Size(296, 27);
            this.lblFreqResolution.TabIndex = 49;
            this.lblFreqResolution.Text = "周波数分解能：0.732[Hz]";
            // 
            // lblSgTimeSpan
            // 
            this.lblSgTimeSpan.AutoSize = true;
            this.lblSgTimeSpan.Location = new System.Drawing.Point(18, 136);
            this.lblSgTimeSpan.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblSgTimeSpan.Name = "lblSgTimeSpan";
            this.lblSgTimeSpan.Size = new System.Drawing.Size(226, 27);
            this.lblSgTimeSpan.TabIndex = 48;
            this.lblSgTimeSpan.Text = "時間長：1.368[sec]";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 37);
            this.label1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 27);
            this.label1.TabIndex = 45;
            this.label1.Text = "FFT：";
            // 
            // nudFftPointsBit
            // 
            this.nudFftPointsBit.Location = new System.Drawing.Point(88, 36);
            this.nudFftPointsBit.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.nudFftPointsBit.Maximum = new decimal(new int[] { 18, 0, 0, 0 });
            this.nudFftPointsBit.Minimum = new decimal(new int[] { 8, 0, 0, 0 });
            this.nudFftPointsBit.Name = "nudFftPointsBit";
            this.nudFftPointsBit.Size = new System.Drawing.Size(77, 34);
            this.nudFftPointsBit.TabIndex = 46;
            this.nudFftPointsBit.Value = new decimal(new int[] { 18, 0, 0, 0 });
            this.nudFftPointsBit.ValueChanged += new System.EventHandler(this.nudFftPointsBit_ValueChanged);
            // 
            // lblFftPoints
            // 
            this.lblFftPoints.AutoSize = true;
            this.lblFftPoints.Location = new System.Drawing.Point(175, 38);
            this.lblFftPoints.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblFftPoints.Name = "lblFftPoints";
            this.lblFftPoints.Size = new System.Drawing.Size(94, 27);
            this.lblFftPoints.TabIndex = 47;
            this.lblFftPoints.Text = "[bit] ->";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(14F, 27F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1182, 763);
            this.Controls.Add(this.gbxSg);
            this.Controls.Add(this.gbxLevel);
            this.Controls.Add(this.tbxDisplay);
            this.Controls.Add(this.gbxAsio);
            this.Controls.Add(this.gbxMeas);
            this.Controls.Add(this.gbxAnalize);
            this.Font = new System.Drawing.Font("MS UI Gothic", 16F);
            this.Margin = new System.Windows.Forms.Padding(7);
            this.Name = "FormMain";
            this.Text = "歪み解析";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.gbxAnalize.ResumeLayout(false);
            this.gbxAnalize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLogBaseShift)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAverageC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAverageB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAverageA)).EndInit();
            this.gbxMeas.ResumeLayout(false);
            this.gbxMeas.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRecDulation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSamplingRate)).EndInit();
            this.gbxAsio.ResumeLayout(false);
            this.gbxLevel.ResumeLayout(false);
            this.gbxLevel.PerformLayout();
            this.gbxSg.ResumeLayout(false);
            this.gbxSg.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudFftPointsBit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
