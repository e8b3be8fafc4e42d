/*
 * Opens and initializes a Model2504 through a helper, then writes registers and memory and reads
 * them back. Most checks go through the Io2504Abstract view, so the base-class calls are what is
 * exercised. Setting must mirror register writes, as with Begin and with the Fs and Lpc fields
 * that share the RATE register.
 */
using System.Collections.Generic;
using Model.Model2504;
using Xunit;
using Device = Model.Model2504.Model2504;

namespace Tests.Model
{
    public class Model2504Tests
    {
        /// <summary>
        /// Each test gets its own opened and initialized device.
        /// </summary>
        private static Device Open()
        {
            var m = new Device();
            m.Open();
            m.Initialize();
            return m;
        }

        // D1: レジスタとメモリの書き込みが Io2504Abstract 越しに読み戻せる; 装置の無い Dispose は落ちない
        [Fact]
        public void RegisterAndMemoryWrittenReadBack()
        {
            Io2504Abstract io = Open();
            io.WriteRegister(Register2504.BEGIN, 0x1234);
            io.WriteMemory(Register2504.ChCWrite, 0, new short[] { 1, -2, 300 });

            Assert.Equal(0x1234, io.ReadRegister(Register2504.BEGIN));
            // Setting.Begin must mirror the value written to BEGIN.
            Assert.Equal(0x1234, io.Setting.Begin);
            // Reading four words returns the three written ones followed by 0.
            Assert.Equal(new short[] { 1, -2, 300, 0 }, io.ReadMemory(Register2504.ChCRead, 0, 4, true, false));
            var samples = new short[255];   // ヘッダ込みで512バイトを越える長さ
            samples[254] = 9;
            io.WriteMemory(Register2504.ChCWrite, 0, samples);
            Assert.Equal(samples, io.ReadMemory(Register2504.ChCRead, 0, 255, true, false));
            new Device().Dispose();         // 装置が見つからなかった時と同じく Open されていない
        }

        // SG 出力と A/B 入力を有効にした測定の後、AB 読み出しは A, B の順に分けて返す
        [Fact]
        public void AbReadAfterMeasurementReturnsSgSignal()
        {
            Io2504Abstract io = Open();
            var signal = new short[] { 5, -5, 32767, -32768, 7 };
            io.WriteMemory(Register2504.ChCWrite, 0, signal);
            // Writes 0x07 to MEASURE, setting its low three bits.
            io.WriteRegister(Register2504.MEASURE, 0x07);

            io.ReadAbMemory(signal.Length, out List<short> a, out List<short> b);

            Assert.Equal(signal, a);
            Assert.Equal(signal, b);
            // After the AB read, those three bits must read back as cleared.
            Assert.Equal(0, io.ReadRegister(Register2504.MEASURE) & 0x07);
        }

        // Initialize は Max2 の RegA に書き込み待ち 0、RegB に読み出し待ち (2クロック幅, 5) を書く
        [Fact]
        public void InitializeSetsMemoryWaits()
        {
            Device m = Open();
            Assert.Equal(0x00, m.ReadMax2Register(Max2Register.RegA));
            Assert.Equal(0x85, m.ReadMax2Register(Max2Register.RegB));
        }

        // サンプリングレートと LPF は RATE に合わせて書かれ、後から片方を変えてももう片方は残る
        [Fact]
        public void SamplingRateAndLpfShareRate()
        {
            Device m = Open();
            m.WriteSamplingRate(SamplingRate.Rate96kHz);
            m.WriteLpf(LowPassFilter.Lpf8);

            // RATE must read as the sum of the rate code and the LPF code.
            Assert.Equal(SamplingRate.Rate96kHz.Code + LowPassFilter.Lpf8.Code, m.ReadRegister(Register2504.RATE));
            Assert.Same(SamplingRate.Rate96kHz, m.Setting.Fs);
            Assert.Same(LowPassFilter.Lpf8, m.Setting.Lpc);
        }
    }
}
