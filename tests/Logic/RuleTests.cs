/*
 * Checks the rules the Logic jobs rely on and how they fail on bad input, using the same static
 * device and settings as the job tests. Static switches such as CountParam and
 * ConstValues.CancelMeasuring are set inside try blocks and put back in finally. As a result,
 * later tests in the Logic collection start again from 1 and false.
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
using Model;
using Model.Model2504;
using Xunit;
using Io = Model.ConstValues.IoDeviceType;

namespace Tests.Logic
{
    // ジョブが頼る規則と異常系
    [Collection("Logic")]
    public class RuleTests
    {
        // 装置でのG測定は AveragePoint 回 × SwLoopCount 周期を足して、その数で割る
        [Fact]
        public void DeviceGMeasurement_AveragesEveryPeriodOfEveryPass()
        {
            LogicRig.Open(Io.Model2504);
            var set = new MeasSetG { ConditionG = new MeasConditionG("G", LogicRig.SmallTsp()) };
            set.Measure();
            double[] once = set.ResultG.WaveA.GetDoubleArrayOnTime();
            // Messages are cleared so that the check below sees only this run's messages.
            LogicRig.Messages.Clear();
            // Restoring both to 1 in finally keeps a failing run from leaking the averaging counts
            // into other tests.
            CountParam.AveragePoint = CountParam.SwLoopCount = 2;
            try { set.Measure(); }
            finally { CountParam.AveragePoint = CountParam.SwLoopCount = 1; }
            // Averaging four identical periods (2 passes × 2 periods) must give the same wave as
            // one pass.
            Assert.Equal(once, set.ResultG.WaveA.GetDoubleArrayOnTime());
            Assert.Equal(1, set.ResultG.WaveG.GetWaveOnFreuency()[85].abs, 9);
            Assert.Contains("測定開始：2/2回目", LogicRig.Messages);
        }

        [Fact]
        public void CancelledGMeasurement_ReturnsWithoutWaves()
        {
            LogicRig.Open(Io.Model2504);
            var set = new MeasSetG { ConditionG = new MeasConditionG("G", LogicRig.SmallTsp()) };
            // Cancellation is requested before Measure starts, so Measure returns with both waves
            // still null.
            ConstValues.CancelMeasuring = true;
            try { set.Measure(); }
            finally { ConstValues.CancelMeasuring = false; }
            Assert.Null(set.ResultG.WaveA);
            Assert.Null(set.ResultG.WaveG);
            Assert.Contains("測定がキャンセルされました", LogicRig.Messages);
        }

        [Fact]
        public void SingleAndAb_RefuseAveraging()
        {
            LogicRig.Open(Io.Model2504);
            var tsp = new TimeStreatchedPulse(LogicRig.SmallTsp());
            var single = new MeasSetSingle { Condition = new MeasConditionSingle("S", LogicRig.SmallTsp()) };
            var ab = new MeasSetAb { Condition = new MeasConditionAb { Tsp = tsp } };
            // An averaging count of 2 alone is enough for both the single and the AB measurement
            // to throw ArgumentException.
            CountParam.AveragePoint = 2;
            try
            {
                Assert.Throws<ArgumentException>(() => single.Measure());
                Assert.Throws<ArgumentException>(() => ab.Measure());
            }
            finally { CountParam.AveragePoint = 1; }
        }

        // Spectrum の長さは波形から決まる: 同じ TspParameter でも長さの違う波形は平均できない
        [Fact]
        public void Averages_RefuseMixedLengthsRatesAndNothing()
        {
            TspParameter p = LogicRig.SmallTsp();
            var avg1 = new AverageSpectrum1();
            var avg2 = new AverageSpectrum2();
            // Averaging nothing throws. Once a 4096-point wave is added, a 2048-point wave or a
            // parameter with another sampling rate is refused.
            Assert.Throws<ArgumentException>(() => avg1.GetAverage());
            Assert.Throws<ArgumentException>(() => avg2.GetAverage());
            avg1.AddSpec(p, new ComplexWave(new double[4096]));
            avg2.AddWave(p, new ComplexWave(new double[4096]));
            Assert.Throws<ArgumentException>(() => avg1.AddSpec(p, new ComplexWave(new double[2048])));
            Assert.Throws<ArgumentException>(() => avg2.AddWave(p, new ComplexWave(new double[2048])));
            var other = new TspParameter { SamplingRate = SamplingRate.Rate96kHz };
            Assert.Throws<ArgumentException>(() => avg1.AddSpec(other, new ComplexWave(new double[4096])));
        }

        // CSVのインパルス応答はオフラインのGになり、デバッグ用の応答は rTime で -60dB に減衰する
        [Fact]
        public void ImpulseResponse_FromCsvBecomesOfflineG_AndDebugResponseDecays60dB()
        {
            LogicRig.Open(Io.Offline);
            var set = new MeasSetG { ConditionG = new MeasConditionG("I", LogicRig.SmallTsp()) };
            string csv = Path.Combine(Path.GetTempPath(), "impulse.csv");
            // The CSV holds one impulse of 0.5 at sample 3 among 4096 samples.
            File.WriteAllLines(csv, new[] { "n,v" }.Concat(Enumerable.Range(0, 4096).Select(i => i + "," + (i == 3 ? 0.5 : 0))));
            Assert.True(set.LoadImpulseResponseCsvFile(csv));
            set.Measure();
            // An impulse has a flat magnitude, here expected as 0.5/4096 ≈ 0.000122 at bin 85.
            Assert.Equal(0.5 / 4096, set.ResultG.WaveG.GetWaveOnFreuency()[85].abs, 12);

            set.CreateDebugImpulseResponse(0.02);
            // At 48 kHz, sample 960 is 0.02 s, the time passed in; there the curve must lie within
            // 3 dB of -60 dB.
            Assert.InRange(set.ResultG.ReverbTimeWave[960], -63, -57);

            File.WriteAllLines(csv, new[] { "n,v", "0,1" });
            // A file with a single data row is refused with false.
            Assert.False(set.LoadImpulseResponseCsvFile(csv));
        }

        [Fact]
        public void App2504_ClampsLoopCountAndRefusesAWaveBeyondMemory()
        {
            LogicRig.Open(Io.Model2504);
            App2504.SetLoopCount(200, false);
            // 200 is clamped to 127, the largest value that fits in seven bits.
            Assert.Equal(127, App2504.GetLoopCount());
            // A wave of 256·2048 = 524288 samples is refused with an exception whose message
            // starts with 不正なEND値.
            Exception e = Assert.Throws<Exception>(() => App2504.TransferWave(SamplingRate.Rate48kHz, new double[256 * 2048], 1));
            Assert.StartsWith("不正なEND値", e.Message);
        }

        [Fact]
        public void CalibrationFiles_RefuseUnknownHeadersAndOtherExtensions()
        {
            string file = Path.Combine(Path.GetTempPath(), "cal.csv");
            File.WriteAllText(file, "何か\n");
            // A file whose first line is not a known header throws IOException, while both Load
            // methods return null, for a .txt path and for this file.
            Assert.Throws<IOException>(() => AbstractCalibration.CreateFromFile(file));
            Assert.Null(CalibrationR.Load(Path.ChangeExtension(file, ".txt")));
            Assert.Null(CalibrationZ.Load(file));
        }
    }
}
