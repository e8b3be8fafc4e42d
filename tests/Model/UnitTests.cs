/*
 * xUnit tests for the Model and MathLib types. They cover frequency and sampling-rate parsing,
 * low-pass filter lookup, window functions, the split-radix Fourier transform, and the summary
 * rows of calibration and check data. Each test builds its input inline and compares it with
 * hand-worked values. Only the last test touches disk: it writes a CSV under ConstValues.CalPath
 * and reads the lines back.
 */
using System;
using System.IO;
using System.Linq;
using BelraVan.MathLib;
using BelraVan.MathLib.OrthogonalTransform;
using Model;
using Model.Model2504;
using Xunit;

namespace Tests.Model
{
    public class UnitTests
    {
        [Fact]
        public void Frequency_WritesWhatParseReads()
        {
            var f = new Frequency(2.5, FrequencyUnit.kHz);
            Assert.Equal(2500, f.GetValueOnHz());
            Assert.Equal("2.5 kHz", f.ToString());
            // Round trip: the text "2.5 kHz" parses back to 2500 Hz, and Assert.Same shows the
            // unit is the shared kHz instance, not a copy.
            var back = Frequency.Parse(f.ToString());
            Assert.Equal(2500, back.GetValueOnHz());
            Assert.Same(FrequencyUnit.kHz, back.Unit);
            Assert.Equal(2500, f.DeepCopy().GetValueOnHz());
            Assert.Throws<ArgumentException>(() => Frequency.Parse("3 MHz"));
            Assert.Throws<ArgumentException>(() => Frequency.Parse("3"));
        }

        [Fact]
        public void SamplingRate_ParsesNamesCodesAndHertz()
        {
            Assert.Same(SamplingRate.Rate96kHz, SamplingRate.Parse("96kHz"));
            Assert.Same(SamplingRate.Rate750kHz, SamplingRate.Parse("750Hz"));
            Assert.Same(SamplingRate.GetDefault(), SamplingRate.Parse("none"));
            // Codes can be given in hex or decimal; 0x17 is 23.
            Assert.Same(SamplingRate.Rate48kHz, SamplingRate.ParseFromCode(0x17));
            Assert.Same(SamplingRate.Rate256kHz, SamplingRate.ParseFromCode(133));
            Assert.Same(SamplingRate.Rate48kHz, SamplingRate.ParseHz("48000"));
            // 12345 Hz matches no defined rate, so ParseHz throws instead of picking a nearest
            // rate.
            Assert.Throws<ArgumentException>(() => SamplingRate.ParseHz("12345"));
        }

        [Fact]
        public void LowPassFilter_ParsesAndGivesItsFrequency()
        {
            Assert.Same(LowPassFilter.Lpf8, LowPassFilter.Parse("8"));
            // An unrecognised name falls back to LpfNone1 instead of throwing.
            Assert.Same(LowPassFilter.LpfNone1, LowPassFilter.Parse("x"));
            Assert.Equal("8 Hz", LowPassFilter.Lpf8.ToFrequency().ToString());
        }

        [Fact]
        public void Windows_WeighTheFrameAndKeepTheInput()
        {
            var input = Enumerable.Repeat(1.0, 64).ToArray();
            var hanning = new WindowFunctions().ExeWindow(input, WindowFunctions.WindowEnum.Hanning);
            // The input still holding 1.0 shows ExeWindow returns a new array and leaves its
            // argument unweighted.
            Assert.Equal(1.0, input[0]);
            Assert.Equal(0, hanning[0], 9);
            Assert.Equal(1, hanning.Max(), 2);
            // A rectangular window gives a factor of exactly 1; a 64-point Hanning gives about
            // 0.5, checked to one decimal place.
            Assert.Equal(1, new WindowFunctions().CalcAcf(WindowFunctions.WindowEnum.Rectanguler, 64), 9);
            Assert.Equal(0.5, new WindowFunctions().CalcAcf(WindowFunctions.WindowEnum.Hanning, 64), 1);
            Assert.Equal(3.0, WindowFunction.Window_Rectanguler(3.0, 1, 8));
        }

        [Fact]
        public void FourieTransform_PutsASineIntoItsBin()
        {
            int n = 64;
            var a = new ComplexNew[n];
            // A cosine with exactly 5 cycles over 64 samples, so its frequency falls on bin 5.
            for (int i = 0; i < n; i++) a[i] = new ComplexNew(Math.Cos(Constants.PIx2 * 5 * i / n), 0);
            var result = FourieTransform.SplitRadixFourieTransform(n, a);
            // A real cosine splits between bins 5 and n-5, each with magnitude n/2 = 32, so the
            // transform is unscaled; bin 6 stays at zero because there is no leakage.
            Assert.Equal(n / 2, result[5].abs, 6);
            Assert.Equal(n / 2, result[n - 5].abs, 6);
            Assert.Equal(0, result[6].abs, 6);
            Assert.True(FourieTransform.Is2Power(64));
            Assert.False(FourieTransform.Is2Power(48));
        }

        [Fact]
        public void CalAndCheckData_SummariseAndWriteTheirRows()
        {
            var cal = new RawCalData(new double[] { 1, 3 }, new double[] { 2, 4, 6 });
            // Each set is written as mean, max, min and population standard deviation, each
            // followed by a comma. {1,3} gives 2,3,1,1 and {2,4,6} gives 4,6,2,sqrt(8/3)=1.63299….
            Assert.Equal("2,3,1,1,4,6,2,1.63299316185545,", cal.GetStringLine2());
            var check = new RawCheckData(5, new double[] { 1, 3 });
            Assert.Equal("5,2,3,1,1,", check.GetStringLine1());

            var file = new CheckFile("check-test.csv");
            file.SetComment("c");
            file.AddData("R1", check, check, check);
            file.Write();
            // The file name passed to CheckFile is placed under ConstValues.CalPath.
            var lines = File.ReadAllLines(Path.Combine(ConstValues.CalPath, "check-test.csv"));
            Assert.Equal("c", lines[0]);
            Assert.StartsWith("レンジ名,", lines[1]);
            // After the comment line and the header, each row starts with the range name, followed
            // by the check data's first line.
            Assert.Equal("R1,5,2,3,1,1,", lines[2]);
        }
    }
}
