/*
 * xUnit tests for WaveFileLib. They save 16-bit and 24-bit mono WAV files and CSV wave files, load
 * them back, and compare the samples within each format's resolution. Each test instance creates
 * its own temporary directory, and Dispose deletes it. A helper builds raw WAV byte images, so the
 * loaders can be tested on stereo data and on a chunk placed before the data chunk. Header text,
 * duration and RMS normalising are checked as well.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using WaveFileLib;
using Xunit;

namespace Tests.WaveFileLib
{
    public class WaveFileTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh, uniquely named
        /// directory.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly double[] wave = { 0, 0.5, -0.5, 0.999, -1 };

        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void Mono24_SavesAndLoadsWithin24BitSteps()
        {
            var path = Path.Combine(dir, "a.wav");
            new WaveFileMono24(48000, wave).Save(path);
            var loaded = new WaveFileMono24();
            loaded.Load(path);
            Assert.Equal(48000, loaded.SamplingRate);
            // Six decimal places, because a 24-bit step is 2^-23, about 1.2e-7.
            for (int i = 0; i < wave.Length; i++) Assert.Equal(wave[i], loaded.Contents[i], 6);
            Assert.Contains("ビットレート\t24[bit]", loaded.GetHeaderInfo());
            Assert.Contains("ファイルサイズ\t0.1[kbyte]", loaded.GetHeaderInfo());
        }

        [Fact]
        public void Mono24_RefusesA16BitFile()
        {
            var path = Path.Combine(dir, "b.wav");
            new WaveFileMono16(44100, wave).Save(path);
            // A 16-bit mono file has a block size of 2, which the 24-bit loader rejects with a
            // message about the block size.
            var e = Assert.Throws<ArgumentException>(() => new WaveFileMono24().Load(path));
            Assert.Contains("ブロックサイズ", e.Message);
        }

        // 48 kHz の WAV（fmt チャンクの後に chunks を続ける）
        private static byte[] Wav(short channels, short bits, params byte[][] chunks)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFFxxxxWAVEfmt "));
            // A 16-byte fmt chunk with format tag 1 (PCM), the channel count and a 48000 Hz rate.
            w.Write(16); w.Write((short)1); w.Write(channels); w.Write(48000);
            // Byte rate and block align come from channels and bits; stereo 24-bit gives 288000
            // and 6.
            w.Write(48000 * channels * bits / 8); w.Write((short)(channels * bits / 8)); w.Write(bits);
            foreach (var c in chunks) w.Write(c);
            return ms.ToArray();
        }

        [Fact]
        public void StereoFiles_LoadTheFirstChannel_AndA16BitFileRefusesAnotherChunkBeforeData()
        {
            var path = Path.Combine(dir, "s.wav");
            // 2 フレーム：左 0.5、右 -0.25
            File.WriteAllBytes(path, Wav(2, 24, Encoding.ASCII.GetBytes("data"), BitConverter.GetBytes(12),
                new byte[] { 0xFF, 0xFF, 0x3F, 0x00, 0x00, 0xE0, 0xFF, 0xFF, 0x3F, 0x00, 0x00, 0xE0 }));
            var mono24 = new WaveFileMono24();
            mono24.Load(path);
            Assert.Equal(0.5, mono24.Contents[1], 6);

            // 16-bit: 00 40 is 16384/32768 = 0.5 and 00 E0 is -8192, or -0.25.
            File.WriteAllBytes(path, Wav(2, 16, Encoding.ASCII.GetBytes("data"), BitConverter.GetBytes(8),
                new byte[] { 0x00, 0x40, 0x00, 0xE0, 0x00, 0x40, 0x00, 0xE0 }));
            var mono16 = new WaveFileMono16();
            mono16.Load(path);
            Assert.Equal(0.5, mono16.Contents[1], 4);

            // A mono file with a 4-byte LIST chunk between fmt and data; the 16-bit loader throws
            // with a message about the data chunk.
            File.WriteAllBytes(path, Wav(1, 16, Encoding.ASCII.GetBytes("LIST"), BitConverter.GetBytes(4), Encoding.ASCII.GetBytes("INFO"),
                Encoding.ASCII.GetBytes("data"), BitConverter.GetBytes(2), new byte[] { 0x00, 0x40 }));
            Assert.Contains("データチャンク", Assert.Throws<ArgumentException>(() => mono16.Load(path)).Message);
        }

        [Fact]
        public void Mono16_SavesAndLoadsWithin16BitSteps()
        {
            var path = Path.Combine(dir, "c.wav");
            new WaveFileMono16(44100, wave).Save(path);
            var loaded = new WaveFileMono16();
            loaded.Load(path);
            Assert.Equal(44100, loaded.SamplingRate);
            // Four decimal places, because a 16-bit step is 1/32768, about 3.1e-5.
            for (int i = 0; i < wave.Length; i++) Assert.Equal(wave[i], loaded.Contents[i], 4);
        }

        [Fact]
        public void Csv_SavesAndLoadsAndRefusesAnotherHeader()
        {
            var path = Path.Combine(dir, "d.csv");
            new WaveCsvFile(1000, wave).Save(path);
            var loaded = new WaveCsvFile();
            loaded.Load(path);
            Assert.Equal(1000, loaded.SamplingRate);
            // The CSV keeps the values exactly, with no quantising.
            Assert.Equal(wave, loaded.Contents);

            // 小数点がカンマの文化でも読み書きできる
            var culture = CultureInfo.CurrentCulture;
            // de-DE writes 0.5 as "0,5". The finally block restores the culture so other tests are
            // not affected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                new WaveCsvFile(1000, wave).Save(path);
                loaded.Load(path);
                Assert.Equal(wave, loaded.Contents);
            }
            finally { CultureInfo.CurrentCulture = culture; }

            File.WriteAllText(path, "other\n");
            // A first line other than the expected header makes Load throw IOException.
            Assert.Throws<IOException>(() => loaded.Load(path));
        }

        [Fact]
        public void Header_Duration_AndRmsNormalizing()
        {
            var path = Path.Combine(dir, "e.wav");
            var file = new WaveFileMono24(48000, new double[4800]);
            file.Save(path);
            var info = WaveData.GetWaveHeaderInfo(path);
            Assert.Contains("SampleRate:\t48000", info);
            // 4800 samples × 3 bytes = 14400 data bytes, and 4800 / 48000 Hz = 0.1 s.
            Assert.Contains("DataChunkSize:\t14400", info);
            Assert.Equal(0.1, file.DurationSec, 9);

            var data = new WaveData(10, new double[] { 0.1, -0.1, 0.1, -0.1 });
            // The RMS of ±0.1 is 0.1, so reaching 0.5 takes a gain of 5, which turns -0.1 into
            // -0.5.
            Assert.True(data.NormalizeRms(0.5));
            Assert.Equal(-0.5, data.Contents[1], 9);
            // A target of 2 would need a gain of 4 and lift the samples to ±2; the call returns
            // false and leaves the samples as they were.
            Assert.False(data.NormalizeRms(2));
            Assert.Equal(-0.5, data.Contents[1], 9);

            // 無音はゲインが求まらないので調整しない
            var silent = new WaveData(10, new double[4]);
            Assert.False(silent.NormalizeRms(0.5));
            // The samples stay all zero.
            Assert.Equal(new double[4], silent.Contents);
        }
    }
}
