/*
 * Stand-in for NAudio.Asio (the ASIO output of NAudio) and the audio interface behind it, built in
 * its place off Windows, with only the members MyAudioInterface calls. It offers one device, a
 * loopback: Play reads the wave provider on a thread at the provider's sampling rate, in buffers
 * of FramesPerBuffer frames, and raises AudioAvailable with what it played as the recorded input,
 * as if a cable joined the output to the input.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace NAudio.Wave
{
    public class AsioOut : IDisposable
    {
        private const string LoopbackName = "ASIO Loopback (stand-in)";
        private const int FramesPerBuffer = 512;

        private readonly string driverName;
        private ISampleProvider source;
        private int recordChannels;
        private Thread thread;
        private volatile bool isPlaying;

        public event EventHandler<AsioAudioAvailableEventArgs> AudioAvailable;

        public static string[] GetDriverNames()
        {
            return new[] { LoopbackName };
        }

        public AsioOut(string driverName)
        {
            if (driverName != LoopbackName)
            {
                throw new ArgumentException("ASIOドライバがみつかりません：" + driverName);
            }
            this.driverName = driverName;
        }

        /// <summary>
        /// The loopback has no settings, so its panel only says what the device does.
        /// </summary>
        public void ShowControlPanel()
        {
            var panel = new Form { Text = driverName, ClientSize = new System.Drawing.Size(360, 80) };
            panel.Controls.Add(new Label { Text = "出力をそのまま入力へ返すループバック装置です。設定項目はありません。", Dock = DockStyle.Fill });
            panel.Show();
        }

        public void InitRecordAndPlayback(IWaveProvider waveProvider, int recordChannels, int recordOnlySampleRate)
        {
            source = waveProvider.ToSampleProvider();
            this.recordChannels = recordChannels;
        }

        public void Play()
        {
            isPlaying = true;
            thread = new Thread(run) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            isPlaying = false;
            thread?.Join();
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Sleeps after each buffer until the wall clock has caught up with the frames played, so a
        /// recording of N seconds takes N seconds.
        /// </summary>
        private void run()
        {
            int outChannels = source.WaveFormat.Channels;
            var played = new float[FramesPerBuffer * outChannels];
            var clock = Stopwatch.StartNew();
            long frames = 0;
            while (isPlaying)
            {
                int read = source.Read(played, 0, played.Length);
                Array.Clear(played, read, played.Length - read);
                var recorded = new float[FramesPerBuffer * recordChannels];
                for (int i = 0; i < recorded.Length; i++)
                {
                    recorded[i] = played[i / recordChannels * outChannels + i % recordChannels % outChannels];
                }
                AudioAvailable?.Invoke(this, new AsioAudioAvailableEventArgs(recorded));
                frames += FramesPerBuffer;
                long wait = frames * 1000 / source.WaveFormat.SampleRate - clock.ElapsedMilliseconds;
                if (0 < wait)
                {
                    Thread.Sleep((int)wait);
                }
            }
        }
    }

    public class AsioAudioAvailableEventArgs : EventArgs
    {
        private readonly float[] samples;

        internal AsioAudioAvailableEventArgs(float[] samples)
        {
            this.samples = samples;
        }

        public float[] GetAsInterleavedSamples()
        {
            return samples;
        }
    }
}
