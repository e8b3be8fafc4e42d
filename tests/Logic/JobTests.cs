/*
 * Exercises each Logic job through its public calls. Before every phase that depends on the
 * device, it reopens the IO device with LogicRig.Open as either Model2504 or Offline. The device
 * registers, GuiInterface state and the message receiver are static, so the tests share state and
 * rely on the Logic collection to run one at a time. Most expectations rest on LogicRig.SmallTsp,
 * a 4096-point frame at 48 kHz, where bin k lies at k·48000/4096 Hz and bin 85 is about 996 Hz.
 * Offline results are compared with LogicRig.LowPassAbs, and device results with the TSP passed
 * through SgCal codes and ChACal normalization.
 */
using System;
using System.IO;
using System.Linq;
using Logic;
using Logic.MeasAb;
using Logic.MeasG;
using Logic.MeasSingle;
using Logic.MeasSpeakerZ;
using Logic.Tsp;
using Logic.WelmeNia;
using Model;
using Model.Model2504;
using Xunit;
using Io = Model.ConstValues.IoDeviceType;

namespace Tests.Logic
{
    // L1-L10: 各ジョブをその公開呼び出しから、オフラインと装置 (CyUSB の代役) で
    [Collection("Logic")]
    public class JobTests
    {
        [Fact]
        public void L1_Device_RegistersMemoryAndReport()
        {
            // Each phase opens its device first because an earlier test may have left the static
            // device in either mode.
            LogicRig.Open(Io.Model2504);
            App2504.SetSamplingRate(SamplingRate.Rate96kHz);
            App2504.SetLoopCount(5, true);
            App2504.SetSinSignal(48000, 1000, 0.5, 8);
            // The expected 0x85 is 0x80 | 5 for the count 5 passed with true; L6 expects 0x83
            // after TestDriving(3) in the same form.
            Assert.Equal(0x85, App2504.GetLoopCount());
            // At 48000 Hz a 1000 Hz sine takes 48 samples per cycle, so sample 1 is
            // 0.5·32767·sin(2π/48) ≈ 2138.5, which the short cast truncates to 2138.
            Assert.Equal((short)(0.5 * 32767 * Math.Sin(2 * Math.PI / 48)), App2504.GetWaveChannelC(0, 8)[1]);
            Assert.Contains("Fs:\t96kHz", GuiInterface.GetLastResisterInfo());
            // After ClearMemory the same eight samples read back as zeros, so the sine written
            // above is gone from channel C.
            GuiInterface.ClearMemory();
            Assert.Equal(new short[8], App2504.GetWaveChannelC(0, 8));

            // In offline mode the rate request is not reflected: the register report still reads
            // 48kHz after asking for 96kHz.
            LogicRig.Open(Io.Offline);
            App2504.SetSamplingRate(SamplingRate.Rate96kHz);
            Assert.Contains("Fs:\t48kHz", GuiInterface.GetLastResisterInfo());
            // The exception must keep both its message and the TimeoutException as its
            // InnerException.
            var e = new Model3208IoException("読込失敗", new TimeoutException());
            Assert.Equal(("読込失敗", true), (e.Message, e.InnerException is TimeoutException));
        }

        /// <summary>
        /// Initialize must find the default TSP file under SystemPath\Tsp, so the shipped files are
        /// copied there first. The loaded parameter object is then shared by reference with the G
        /// and Single conditions.
        /// </summary>
        [Fact]
        public void L2_Initialize_LoadsTheShippedDefaultTspIntoEveryCondition()
        {
            LogicRig.ShipTspFiles();
            Assert.Contains(ConstValues.DefaultTspName + ".xml", Directory.GetFiles(ConstValues.SystemPath + @"\Tsp").Select(Path.GetFileName));
            LogicRig.Open(Io.Offline);
            GuiInterface.Initialize();
            TspParameter p = GuiInterface.AllTsp.Default.Parameter;
            Assert.Equal(ConstValues.DefaultTspName, p.FileName);
            Assert.Same(SamplingRate.Rate48kHz, p.SamplingRate);
            Assert.True(GuiInterface.AllTsp[p.FileName].IsCreated);
            Assert.Same(p, GuiInterface.MeasSetG.ConditionG.Tsp.Parameter);
            Assert.Same(p, GuiInterface.MeasSetSingle.Condition.Tsp.Parameter);
            // The speaker impedance condition holds a 65536-point (2^16) TSP, checked by length
            // rather than by sharing the default parameter.
            Assert.Equal(65536, GuiInterface.MeasSetZsp.ConditionZsp.Tsp.Length);
        }

        [Fact]
        public void L3_TspFiles_SaveLoadSingleSineAndTimeWave()
        {
            var current = new CurrentTsp();
            TspParameter p = LogicRig.SmallTsp();
            // HighCof is set before CreateTsp, and the reloaded file must report it as 5000 Hz.
            p.HighCof = new Frequency(5, FrequencyUnit.kHz);
            current.CreateTsp(p);
            // Type is changed after CreateTsp, yet the reloaded Type must equal it, so the test
            // expects SaveToXml to write the same parameter object that CreateTsp was given.
            p.Type = TspParameter.TspType.Custum2;
            string xml = Path.Combine(Path.GetTempPath(), "l3.xml");
            current.SaveToXml(xml);
            TspParameter back = new CurrentTsp().LoadFromXml(xml);
            Assert.Equal(new object[] { 12, 5000.0, "小", p.Type }, new object[] { back.FftPointBit, back.HighCof.GetValueOnHz(), back.FileName, back.Type });

            // A single sine at bin 10 gives a half-length spectrum of 2048 bins, with bin 10 at
            // 10·48000/4096 ≈ 117.19 Hz and amplitude 0.5.
            current.CreateSingleSign(p, 10);
            Spectrum spec = current.GetSpectrum();
            Assert.Equal(2048, spec.Length);
            Assert.Equal(10 * 48000.0 / 4096, spec[10].frequency);
            Assert.Equal(0.5, spec[10].amplitude, 9);

            string csv = Path.Combine(Path.GetTempPath(), "l3.csv");
            // The CSV has a column header, a SampFreq line and 4096 samples alternating between 2
            // and -4.
            File.WriteAllLines(csv, new[] { "NO,DATA", "SampFreq,10.0,MHz" }.Concat(Enumerable.Range(0, 4096).Select(i => i + "," + (i % 2 == 0 ? 2 : -4))));
            current.LoadFromTimeWave(csv, 0.5);
            // Loading with 0.5 gives 0.25 and -0.5. This is consistent with scaling the largest
            // magnitude, 4, to 0.5, a factor of 0.125.
            Assert.Equal(new[] { 0.25, -0.5 }, current.Tsp.GetDoubleArrayOnTime().Take(2));
        }

        [Fact]
        public void L4_GMeasurement_OfflineThroughVirtualZAndOnTheDevice()
        {
            var set = new MeasSetG();
            LogicRig.Open(Io.Offline);
            set.ConditionG = new MeasConditionG("G", LogicRig.SmallTsp());
            set.Measure();
            // At bin 85 (≈996.1 Hz) the first-order 1 kHz low-pass gives about 0.7085.
            Assert.Equal(LogicRig.LowPassAbs(85), set.ResultG.WaveG.GetWaveOnFreuency()[85].abs, 9);

            LogicRig.Open(Io.Model2504);
            set.Measure();
            // On the device the same set measures a flat G of 1 at bin 85.
            Assert.Equal(1, set.ResultG.WaveG.GetWaveOnFreuency()[85].abs, 9);
            var file = new MeasResultFile("l4.csv", set);
            Directory.CreateDirectory(file.Directory);
            file.Save(false);
            // The saved file has 4097 lines, one more than the 4096 frequency points.
            Assert.Equal(4097, File.ReadAllLines(file.FileFullPath).Length);

            set.ConditionG.Tsp.Parameter.IsEnableBrirotro = true; // 1kHz～2kHz (85～171点) だけ残す
            set.Measure();
            Complex[] g = set.ResultG.WaveG.GetWaveOnFreuency();
            // Index 4096−k mirrors bin k. The kept bin 85 keeps magnitude 1, while bin 172, just
            // above the 171-point limit, drops to 0.
            Assert.Equal(new[] { 1.0, 0 }, new[] { g[4096 - 85].abs, g[4096 - 172].abs });
        }

        [Fact]
        public void L5_Reverberation_RecordsSignalAndBlankAndWritesDecayCurves()
        {
            LogicRig.Open(Io.Model2504);
            var set = new MeasSetG { ConditionG = new MeasConditionG("R", LogicRig.SmallTsp()) };
            set.MeasReverbTime();
            double[] a = set.ResultG.WaveA.GetDoubleArrayOnTime();
            // The reverberation record is 8192 samples: a signal frame followed by a blank frame
            // of the same 4096-sample length.
            Assert.Equal(8192, a.Length);
            // A device sample equals the TSP value turned into an SG code and read back through
            // channel A normalization.
            Assert.Equal(ChACal.GetNormalizedValue(SgCal.GetCode(set.ConditionG.Tsp.GetDoubleArrayOnTime()[100])), a[100]);
            Assert.Equal(0, a[5000]);

            var file = new MeasResultFile("l5.csv", set);
            Directory.CreateDirectory(file.Directory);
            file.Save(true);
            var reverb = new ReverbTimeFile();
            // The file saved with true is read back here by ReverbTimeFile with the arguments 4096
            // and 7. The test expects the second line of the computed curves to start with three
            // zeros.
            reverb.Load(file.FileFullPath, 4096, 7);
            string curves = Path.Combine(Path.GetTempPath(), "l5_reverb.csv");
            reverb.Calc(curves);
            Assert.StartsWith("0,0,0,", File.ReadAllLines(curves)[1]);

            set.MeasReverbTimeFromPinkNoize();
            a = set.ResultG.WaveA.GetDoubleArrayOnTime();
            // With pink noise, the first 4096 samples peak at magnitude 1 to four decimals and the
            // blank half stays exactly zero.
            Assert.Equal(1, a.Take(4096).Max(Math.Abs), 4);
            Assert.Equal(0, a.Skip(4096).Max(Math.Abs));

            LogicRig.Open(Io.Offline);
            set.MeasReverbTime();
            // In offline mode, the B channel of the reverberation record is 8192 zeros.
            Assert.Equal(new double[8192], set.ResultG.WaveB.GetDoubleArrayOnTime());
        }

        [Fact]
        public void L6_SgDrive_TransfersTheTspAndStartsStopsTheLoop()
        {
            LogicRig.Open(Io.Model2504);
            var set = new MeasSetG { ConditionG = new MeasConditionG("D", LogicRig.SmallTsp()) };
            set.SimpleTransfer();
            double[] tsp = set.ConditionG.Tsp.getTspWaveOnT(true);
            // SimpleTransfer must write the TSP from getTspWaveOnT(true), as SG codes, into
            // channel C and set END to 1.
            Assert.Equal(tsp.Select(SgCal.GetCode), App2504.GetWaveChannelC(0, 4096));
            Assert.Equal(1, App2504.GetEnd());
            // Starting and stopping loop driving toggles the device busy flag.
            set.StartLoopDriving();
            Assert.True(App2504.IsBusy());
            set.StopLoopDriving();
            Assert.False(App2504.IsBusy());
            set.TestDriving(3);
            Assert.Equal(0x83, App2504.GetLoopCount());
        }

        [Fact]
        public void L7_SpeakerImpedance_MeasuresCalibratesAndKeepsCalFiles()
        {
            LogicRig.Open(Io.Offline);
            var set = new MeasSetZsp { ConditionZsp = new MeasConditionZsp("Z", LogicRig.SmallTsp()) };
            set.Measure(false);
            // In offline mode, the impedance result follows the same 1 kHz low-pass as the G
            // measurement.
            Assert.Equal(LogicRig.LowPassAbs(85), set.ResultZsp.WaveZ.GetWaveOnFreuency()[85].abs, 9);

            LogicRig.Open(Io.Model2504);
            set.Measure(false);
            // On the device, the resistance at bin 85 is 9.9; after SetCalZ, the calibrated
            // magnitude there is 6.
            Assert.Equal(9.9, set.ResultZsp.WaveZ.GetWaveOnFreuency()[85].R, 9);
            set.SetCalZ();
            set.Measure(true);
            Assert.Equal(6, set.ResultZsp.WaveCalibratedZ.GetWaveOnFreuency()[85].abs, 9);

            string dir = Path.GetTempPath().TrimEnd('/');
            var calZ = new CalibrationZ("l7", "z");
            // CalcCalValue with a true resistance of 6 stores it as TrueR and names the file after
            // the time of that measurement.
            calZ.CalcCalValue(6, set.ResultZsp.WaveZ.GetWaveOnFreuency(), 48000, 4096);
            Assert.Equal(6, calZ.TrueR);
            Assert.EndsWith(calZ.DateTimeMeasTrueR.ToString("HHmmss") + ".csv", calZ.FileName);
            // Both the condition's calibration and the new one must survive Save followed by
            // CreateFromFile, keeping the same concrete type and the same correction at bin 85.
            foreach (AbstractCalibration cal in new[] { set.ConditionZsp.calZ, calZ })
            {
                cal.Save(dir);
                AbstractCalibration back = AbstractCalibration.CreateFromFile(dir + "\\" + cal.FileName);
                Assert.IsType(cal.GetType(), back);
                Assert.Equal(cal.Cal(set.ResultZsp.WaveZ).GetWaveOnFreuency()[85].abs, back.Cal(set.ResultZsp.WaveZ).GetWaveOnFreuency()[85].abs, 9);
            }
        }

        [Fact]
        public void L8_SingleAndAb_CaptureTheTspOfflineAndOnChannelA()
        {
            LogicRig.Open(Io.Offline);
            var single = new MeasSetSingle { Condition = new MeasConditionSingle("S", LogicRig.SmallTsp()) };
            single.Measure();
            double[] tsp = single.Condition.Tsp.getTspWaveOnT(true);
            // In offline mode, the single measurement returns the TSP wave itself, sample for
            // sample.
            Assert.Equal(tsp, single.Result.Wave.GetDoubleArrayOnTime());

            LogicRig.Open(Io.Model2504);
            single.Measure();
            // On the device, the expected wave is the TSP through SG codes and channel A
            // normalization, followed by the configured window function.
            double[] expected = new WindowFunctions().ExeWindow(tsp.Select(x => ChACal.GetNormalizedValue(SgCal.GetCode(x))).ToArray(), ConstValues.WindowFunction);
            Assert.Equal(expected[100], single.Result.Wave.GetDoubleArrayOnTime()[100], 9);
            // The AB set reuses the same TSP object, so its wave must match the single result at
            // sample 100.
            var ab = new MeasSetAb { Condition = new MeasConditionAb { Tsp = single.Condition.Tsp } };
            ab.Measure();
            Assert.Equal(expected[100], ab.Result._dmy_Wave.GetDoubleArrayOnTime()[100], 9);
        }

        [Fact]
        public void L9_Spectra_AverageSaveUnwrapAndAnalyse()
        {
            TspParameter p = LogicRig.SmallTsp();
            var sine = new TimeStreatchedPulse(p, 32);
            // The second wave is the same bin-32 wave at half amplitude.
            var half = new ComplexWave(sine.GetDoubleArrayOnTime().Select(x => x / 2).ToArray());
            var avg1 = new AverageSpectrum1();
            var avg2 = new AverageSpectrum2();
            avg1.AddSpec(p, sine);
            avg1.AddSpec(p, half);
            avg2.AddWave(p, sine);
            avg2.AddWave(p, half);
            Spectrum s = avg1.GetAverage();
            // Averaging the amplitudes 0.5 and 0.25 gives (0.5 + 0.25) / 2 = 0.375 at bin 32, by
            // spectrum and by wave alike.
            Assert.Equal(0.375, s[32].amplitude, 9);
            Assert.Equal(0.375, avg2.GetAverage()[32].amplitude, 9);
            // power_ is expected to be the Vrms of 0.375 divided by the square root of the bin
            // width, 48000/4096 ≈ 11.72 Hz, times 3.6714.
            Assert.Equal(ConstValues.Model2504Level.GetVrms(0.375) / Math.Sqrt(48000.0 / 4096 * 3.6714), s[32].power_, 12);

            var file = new SpecFile(DateTime.Now, s);
            Directory.CreateDirectory(file.Directory);
            file.Save("l9.csv");
            // Bin 32 lies at 32·48000/4096 = 375 Hz, so its row begins with the bin, that
            // frequency and the amplitude 0.375.
            Assert.StartsWith("32\t375\t0.375\t", File.ReadAllLines(file.GetFileFullPath("l9.csv"))[38]);
            // SpecFile2 writes both averages side by side in the same folder, so the file is read
            // back through the first file's path helper.
            new SpecFile2(DateTime.Now, s, avg2.GetAverage()).Save("l9_2.csv");
            Assert.StartsWith("32\t375\t0.375\t0.375", File.ReadAllLines(file.GetFileFullPath("l9_2.csv"))[38]);

            // -1 + i lies in the second quadrant, at 3π/4.
            Assert.Equal(3 * Math.PI / 4, new Complex(-1, 1).GetPhase(), 12);
            // The phases 0.5k for k = 0…2000 wrap many times; unwrapping must restore a continuous
            // ramp ending at 0.5·2000 = 1000.
            Assert.Equal(1000, PhaseUtil.CalcContinusPhase(Enumerable.Range(0, 2001).Select(k => Complex.GetComplex(1, 0.5 * k)).ToArray()).Last(), 6);
            PhaseCorrection.Correct(s);
            // After PhaseCorrection, no two neighbouring bins may differ by more than π.
            Assert.All(Enumerable.Range(1, s.Length - 1), i => Assert.InRange(Math.Abs(s[i].phase - s[i - 1].phase), 0, Math.PI));

            var spectrogram = new Spectrogram(SamplingRate.Rate48kHz, sine.GetDoubleArrayOnTime());
            spectrogram.Calc(512, false);
            // 4096 samples cut into 512-point frames give 4096/512 = 8 time slices.
            Assert.Equal(8, spectrogram.TimeCount);
            // With 512 points each bin is 93.75 Hz wide, so the 375 Hz tone falls exactly on bin 4
            // and must be the loudest unit in slice 3.
            Assert.Equal(375, spectrogram.Units[3].OrderBy(u => u.AmpDb).Last().Freq);
            // The octave filter passes 1000 Hz with gain 1 and gives 0 at 50 Hz.
            Assert.Equal(1, new OctaveFilter2().GetValue(1000), 9);
            Assert.Equal(0, new OctaveFilter2().GetValue(50));
            LevelMeter.ChA.SetWave(sine.GetDoubleArrayOnTime());
            // The test expects this wave to read as a 100 percent peak on channel A.
            Assert.Equal(100, LevelMeter.ChA.GetPeakPercent(), 6);
        }

        [Fact]
        public void L10_Debug_ReadsDeviceMemoryAndWritesTextFiles()
        {
            LogicRig.Open(Io.Model2504);
            App2504.SetDebugSignal(new short[] { 1, 2, 3 });
            var debug = new DebugControl();
            // The SG memory must start with the debug signal written just before.
            Assert.Equal(new short[] { 1, 2, 3 }, debug.GetMemoryDataSg().Take(3));
            // Channel A memory must read as 524288 (2^19) samples.
            Assert.Equal(524288, debug.GetMemoryDataA().Length);

            // The folder is emptied first so that Single finds exactly the one file this writer
            // saves, whose name ends in _l10.csv after a prefix.
            if (Directory.Exists("DebugTextData")) Directory.Delete("DebugTextData", true);
            Directory.CreateDirectory("DebugTextData");
            var writer = new DebugTextWriter("l10.csv");
            writer.AddLine("a,b");
            writer.Save();
            Assert.Equal(new[] { "a,b" }, File.ReadAllLines(Directory.GetFiles("DebugTextData", "*_l10.csv").Single()));
        }
    }
}
