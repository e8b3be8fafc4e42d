/*
 * Plays one frame in a loop on an ASIO device through NAudio's AsioOut while recording its first
 * input. PlayAndRecord returns at once; the driver's thread collects the input, and when the set
 * number of seconds has arrived it saves them as a 24-bit mono WAV and clears IsRecording.
 */
using System;
using System.Linq;
using NAudio.Wave;
using WaveFileLib;

namespace MainGui.WelmeNia.NAudioLib
{
    public class MyAudioInterface : IDisposable
    {
        private readonly AsioOut asioOut;
        private string recordingFilePath;
        /// <summary>
        /// Holds seconds × samplingRate samples. For example, 2.5 s at 48000 Hz gives 120000.
        /// </summary>
        private double[] recorded;
        private int recordedCount;
        private int samplingRate;
        /// <summary>
        /// This is volatile because the driver's callback thread writes it and caller threads read
        /// it through IsRecording.
        /// </summary>
        private volatile bool isRecording;

        public static string[] GetAsioDevices()
        {
            return AsioOut.GetDriverNames();
        }

        public static void ShowControlPanel(string device)
        {
            // Opens the device only to show its panel and disposes it afterwards.
            using (var asio = new AsioOut(device))
            {
                asio.ShowControlPanel();
            }
        }

        public MyAudioInterface(string device)
        {
            asioOut = new AsioOut(device);
            asioOut.AudioAvailable += asioOut_AudioAvailable;
        }

        public bool IsRecording => isRecording;

        public void SetRecordingFilePath(string path)
        {
            recordingFilePath = path;
        }

        public void PlayAndRecord(string path, WaveData playData, double seconds)
        {
            SetRecordingFilePath(path);
            PlayAndRecord(playData, seconds);
        }

        public void PlayAndRecord(WaveData playData, double seconds)
        {
            samplingRate = playData.SamplingRate;
            // The cast truncates, so 0.5 s at 44100 Hz gives 22050 samples.
            recorded = new double[(int)(seconds * samplingRate)];
            recordedCount = 0;
            // The flag is set before Play so that the very first callback already stores input.
            isRecording = true;
            // One input channel is recorded, and the play data's rate is used for both playback
            // and recording.
            asioOut.InitRecordAndPlayback(new LoopSampleProvider(playData).ToWaveProvider(), 1, samplingRate);
            asioOut.Play();
        }

        public void Stop()
        {
            asioOut.Stop();
        }

        public void Dispose()
        {
            asioOut.Dispose();
        }

        private void asioOut_AudioAvailable(object sender, AsioAudioAvailableEventArgs e)
        {
            // Playback continues until Stop, so callbacks keep coming after the buffer is full.
            // This check makes them do nothing.
            if (!isRecording)
            {
                return;
            }
            float[] samples = e.GetAsInterleavedSamples();
            // Copying stops at the end of the buffer, so the rest of a callback that runs past the
            // end is dropped.
            for (int i = 0; i < samples.Length && recordedCount < recorded.Length; i++)
            {
                recorded[recordedCount++] = samples[i];
            }
            if (recordedCount == recorded.Length)
            {
                // The file is written on the driver thread before the flag clears, so a caller
                // waiting for IsRecording to become false can then open the file.
                new WaveFileMono24(samplingRate, recorded).Save(recordingFilePath);
                isRecording = false;
            }
        }

        /// <summary>
        /// Returns the frame over and over, so the output never ends.
        /// </summary>
        private class LoopSampleProvider : ISampleProvider
        {
            private readonly float[] frame;
            private int position;

            public LoopSampleProvider(WaveData playData)
            {
                frame = playData.Contents.Select(v => (float)v).ToArray();
                WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(playData.SamplingRate, 1);
            }

            public WaveFormat WaveFormat { get; }

            public int Read(float[] buffer, int offset, int count)
            {
                for (int i = 0; i < count; i++)
                {
                    buffer[offset + i] = frame[position];
                    // The position wraps by modulo. For example, a frame of 4 read for 6 samples
                    // from position 0 gives indexes 0,1,2,3,0,1 and leaves the position at 2.
                    position = (position + 1) % frame.Length;
                }
                // Always reporting the full count means the provider never signals the end of the
                // stream.
                return count;
            }
        }
    }
}
