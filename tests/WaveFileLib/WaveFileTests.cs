using System;
using System.IO;
using WaveFileLib;
using Xunit;

namespace Tests.WaveFileLib
{
    public class WaveFileTests : IDisposable
    {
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
            for (int i = 0; i < wave.Length; i++) Assert.Equal(wave[i], loaded.Contents[i], 6);
            Assert.Contains("ビットレート\t24[bit]", loaded.GetHeaderInfo());
            Assert.Contains("ファイルサイズ\t0.1[kbyte]", loaded.GetHeaderInfo());
        }

        [Fact]
        public void Mono24_RefusesA16BitFile()
        {
            var path = Path.Combine(dir, "b.wav");
            new WaveFileMono16(44100, wave).Save(path);
            var e = Assert.Throws<ArgumentException>(() => new WaveFileMono24().Load(path));
            Assert.Contains("ブロックサイズ", e.Message);
        }

        [Fact]
        public void Mono16_SavesAndLoadsWithin16BitSteps()
        {
            var path = Path.Combine(dir, "c.wav");
            new WaveFileMono16(44100, wave).Save(path);
            var loaded = new WaveFileMono16();
            loaded.Load(path);
            Assert.Equal(44100, loaded.SamplingRate);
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
            Assert.Equal(wave, loaded.Contents);

            File.WriteAllText(path, "other\n");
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
            Assert.Contains("DataChunkSize:\t14400", info);
            Assert.Equal(0.1, file.DurationSec, 9);

            var data = new WaveData(10, new double[] { 0.1, -0.1, 0.1, -0.1 });
            Assert.True(data.NormalizeRms(0.5));
            Assert.Equal(-0.5, data.Contents[1], 9);
            Assert.False(data.NormalizeRms(2));
            Assert.Equal(-0.5, data.Contents[1], 9);
        }
    }
}
