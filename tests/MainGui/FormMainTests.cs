/*
 * Opens FormMain the way the program does and drives it by clicking its buttons, reaching private
 * controls and handlers through reflection. xUnit builds a new instance per test, so each test
 * gets a fresh temporary working directory and a fresh form. Dispose then closes every open form
 * and restores the old directory. The fft helper writes default.wav and presses FFT, and the FFT
 * tests check the table, clipboard and graph that this produces. Figures are checked against a
 * 4096-point, 48 kHz frame in which bin 85 lies at 85·48000/4096 ≈ 996.09 Hz.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GraphLib;
using MainGui;
using MainGui.Graph;
using WaveFileLib;
using Xunit;

namespace Tests.MainGui
{
    // FormMain は既定の WAV を作業フォルダに読み書きするので、他のテストと並行させない
    [CollectionDefinition("MainGui", DisableParallelization = true)]
    public class MainGuiCollection { }

    // P1-P9: Program と同じく FormMain を開き、利用者の操作どおりにボタンを押す (ASIO はループバックの代役)
    [Collection("MainGui")]
    public class FormMainTests : IDisposable
    {
        /// <summary>
        /// The old directory is captured when the test instance is built, before the constructor
        /// switches directories.
        /// </summary>
        private readonly string oldDir = Environment.CurrentDirectory;
        private readonly FormMain form;

        public FormMainTests()
        {
            // A new GUID-named folder per test keeps the default.wav and output tables of one test
            // from being read by another.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            form = new FormMain();
            form.Show();
            // Lets the shown form handle its pending messages before any control is touched.
            Application.DoEvents();
        }

        public void Dispose()
        {
            // The list is copied first because disposing a form removes it from OpenForms; this
            // also disposes dialogs a test left open.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                f.Dispose();
            }
            Environment.CurrentDirectory = oldDir;
        }

        /// <summary>
        /// Reads a non-public instance field by name; a misspelled name makes GetField return null,
        /// so the GetValue call throws.
        /// </summary>
        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Invokes a non-public instance method, such as an event handler, with the given
        /// arguments.
        /// </summary>
        private static void Call(object o, string name, params object[] args)
        {
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        private T C<T>(string name) => Field<T>(form, name);

        /// <summary>
        /// 4096 点 / 48 kHz の枠にして、ビン 85 の振幅 0.5 の正弦を samples 点の default.wav に置き、FFT を押す。
        /// </summary>
        private void fft(int samples)
        {
            C<NumericUpDown>("nudFftPointsBit").Value = 12;
            C<NumericUpDown>("nudSamplingRate").Value = 48;
            // An amplitude of 0.5 at 85 cycles per 4096 samples puts all the energy on bin 85.
            double[] sine = Enumerable.Range(0, samples).Select(i => 0.5 * Math.Sin(2 * Math.PI * 85 * i / 4096)).ToArray();
            new WaveFileMono24(48000, sine).Save("default.wav");
            C<Button>("btnFftAverage").PerformClick();
        }

        [Fact]
        public void P1_Start_ListsTheAsioDevices()
        {
            Assert.Equal("歪み解析", form.Text);
            Assert.Equal(new object[] { "ASIO Loopback (stand-in)" }, C<ComboBox>("cbxPlayDevice").Items.Cast<object>());
            Assert.Equal("ASIO Loopback (stand-in)", C<ComboBox>("cbxPlayDevice").Text);
        }

        [Fact]
        public void P2_SgPresets_PutABinAlignedFrequency()
        {
            C<Button>("btnSet100kHz").PerformClick();
            Assert.Equal("95.94726563", C<TextBox>("tbxSgFreq").Text);
            C<NumericUpDown>("nudFftPointsBit").Value = 12;
            C<NumericUpDown>("nudSamplingRate").Value = 48;
            C<Button>("btnSet1kHz").PerformClick();
            // 1000 Hz falls between bins (1000/11.71875 ≈ 85.3), so the preset snaps to bin 85,
            // which is 996.09375 Hz.
            Assert.Equal(85 * 48000 / 4096.0, double.Parse(C<TextBox>("tbxSgFreq").Text));
        }

        [Fact]
        public void P3_FrameFigures_FollowBitsAndFs()
        {
            C<NumericUpDown>("nudFftPointsBit").Value = 12;
            C<NumericUpDown>("nudSamplingRate").Value = 48;
            // 2^12 = 4096 points; 4096/48000 ≈ 0.0853 s is shown as 0.085, and 48000/4096 =
            // 11.71875 Hz is shown as 11.719.
            Assert.Equal("[bit] -> 4096", C<Label>("lblFftPoints").Text);
            Assert.Equal("時間長：0.085[sec]", C<Label>("lblSgTimeSpan").Text);
            Assert.Equal("周波数分解能：11.719[Hz]", C<Label>("lblFreqResolution").Text);
        }

        [Fact]
        public void P4_Record_WritesTheLoopedFrameForTheSetSeconds()
        {
            C<NumericUpDown>("nudFftPointsBit").Value = 12;
            C<NumericUpDown>("nudSamplingRate").Value = 48;
            C<NumericUpDown>("nudRecDulation").Value = 1;
            C<Button>("btnRecord").PerformClick();

            var wave = new WaveFileMono24();
            wave.Load("default.wav");
            Assert.Equal(48000, wave.SamplingRate);
            // One second at 48 kHz gives 48000 samples.
            Assert.Equal(48000, wave.Contents.Length);
            // Shifting by one 4096-sample frame gives the same samples, so the recording must be
            // that frame repeated.
            Assert.Equal(wave.Contents.Take(48000 - 4096), wave.Contents.Skip(4096));
            // 枠は SG 欄の周波数の正弦
            Assert.Equal(Math.Sin(2 * Math.PI * double.Parse(C<TextBox>("tbxSgFreq").Text) / 48000), wave.Contents[1], 5);
            Assert.Contains("録音完了", C<TextBox>("tbxDisplay").Text);
        }

        [Fact]
        public void P5_LevelLoop_ShowsThePeakAndTheGraphUntilStopped()
        {
            C<NumericUpDown>("nudFftPointsBit").Value = 12;
            C<NumericUpDown>("nudSamplingRate").Value = 48;
            Label peak = C<Label>("lblPeakPowerMeter");
            // Stopping as soon as the peak label changes ends the level loop after its first
            // update.
            peak.TextChanged += (s, e) => C<Button>("btnStopMeasLevel").PerformClick();
            C<Button>("btnMeasLevel").PerformClick();

            var wave = new WaveFileMono24();
            wave.Load("levelMeas.wav");
            // One frame of 4096 samples is written during the level measurement.
            Assert.Equal(4096, wave.Contents.Length);
            Assert.StartsWith("f得ピーク値:", peak.Text);
            // The peak text must show the nudLogBaseShift value with two decimals.
            Assert.Equal(peak.Text, "f得ピーク値:" + ((double)C<NumericUpDown>("nudLogBaseShift").Value).ToString("0.00") + "[dB]");
            Assert.Equal("基準レベル", C<BodeGraph>("levelGraph").Text);
            Assert.True(C<BodeGraph>("levelGraph").Visible);
            Assert.True(C<Button>("btnMeasLevel").Enabled);
        }

        [Fact]
        public void P6_Fft_WritesTheAveragedTableCopiesItAndShowsTheGraph()
        {
            // The input is 40 frames of 4096 samples plus 2048 more; the graph below must report
            // 40 averages.
            fft(2048 + 40 * 4096);

            string table = File.ReadAllText("default_周波数応答(Ave).csv");
            Assert.Equal(table, Clipboard.GetText());
            // Rows start after three header lines, so row 3 + 84 holds bin 85.
            string[] bin85 = table.Split('\n')[3 + 84].Split('\t');
            Assert.Equal("85", bin85[0]);
            // 85·48000/4096 = 996.09375 Hz.
            Assert.Equal(996.09375, double.Parse(bin85[1]));
            // 振幅 0.5 の電力 0.0625 は 0.25 基準で -6.02 dB、既定の 0dBc 定義 -40 を引いて +33.98 dB
            foreach (int column in new[] { 3, 5, 7 })
            {
                Assert.Equal(10 * Math.Log10(0.25) + 40, double.Parse(bin85[column]), 3);
            }
            Assert.Equal("アベレージング回数:40", C<BodeGraph>("mainGraph").Text);
            Assert.True(C<BodeGraph>("mainGraph").Visible);
        }

        [Fact]
        public void P6_Fft_MissingOrShortWavGivesTheErrorMessage()
        {
            // Pressing FFT before any default.wav exists gives the first failure.
            C<Button>("btnFftAverage").PerformClick();
            // One sample fewer than the length that succeeds in P6 gives the second failure.
            fft(2048 + 40 * 4096 - 1);

            Form message = Application.OpenForms.OfType<FormErrorMessage>().Single();
            Assert.True(message.Visible);
            // Both failures land in the one error form, each adding its own line, and no table is
            // written.
            Assert.Equal(2, message.Controls[0].Text.Split('\n').Count(line => line.Contains("FFT解析中にエラーが発生しました。")));
            Assert.False(File.Exists("default_周波数応答(Ave).csv"));
        }

        [Fact]
        public void P7_GraphWindow_LineListTogglesALineAndChangesItsPen()
        {
            fft(2048 + 40 * 4096);
            BodeGraph graph = C<BodeGraph>("mainGraph");
            var options = Field<GraphOptionControl>(graph, "graphOption");
            IGraphContents contents = Field<GraphControl>(graph, "graphControl").GetIGraphContents();

            Assert.False(contents.GetGraphCh(1).IsDrawGraph);
            Call(options, "grid_CellClick", null, new DataGridViewCellEventArgs(3, 1));
            Assert.True(contents.GetGraphCh(1).IsDrawGraph);

            int painted = 0;
            // This runs on Application.Idle while the click below is handled, filling in the line
            // dialog once it is visible and pressing OK.
            EventHandler choose = (s, e) =>
            {
                FormSelectGraphLine dialog = Application.OpenForms.OfType<FormSelectGraphLine>().SingleOrDefault();
                if (dialog != null && dialog.Visible)
                {
                    Field<ComboBox>(dialog, "cbxColor").SelectedItem = Color.Red;
                    Field<NumericUpDown>(dialog, "nudWidth").Value = 3;
                    Field<Button>(dialog, "btnOk").PerformClick();
                }
            };
            // 線一覧は選んだペンで描き直す
            Field<DataGridView>(options, "grid").CellPainting += (s, e) => painted += e.ColumnIndex == 1 && contents.GetGraphCh(0).GraphPen.Color == Color.Red ? 1 : 0;
            Application.Idle += choose;
            Call(options, "grid_CellClick", null, new DataGridViewCellEventArgs(1, 0));
            Application.Idle -= choose;
            Application.DoEvents();
            Assert.Equal(Color.Red, contents.GetGraphCh(0).GraphPen.Color);
            Assert.Equal(3, contents.GetGraphCh(0).GraphPen.Width);
            Assert.NotEqual(0, painted);

            // 周波数軸をリニアにして最も細かい目盛りまで拡大できる
            IGridPainter x = contents.GetGrid(GridIndex.X1);
            x.IsLinearScale = true;
            // Reaches the zoom button of the X1 axis display through two private fields.
            Button zoomIn = Field<Button>(Field<object>(Field<GraphControl>(graph, "graphControl"), "gridDisplayX1"), "btnZoomIn");
            // 60 clicks in all: 30 from the initial view, then 30 more after auto-range is
            // switched on.
            for (int i = 0; i < 60; i++)
            {
                // 初期表示 (中央 5 MHz) から、次に自動レンジから
                if (i == 30) x.IsAutoRange = true;
                zoomIn.PerformClick();
            }
            // The finest linear division must be 0.0001, and each division's window count must fit
            // within its scroll maximum.
            List<Division> z = DivisionSetter.CreateZLinearDivList();
            Assert.Equal(0.0001, z[0].DivUnit);
            Assert.All(z, d => Assert.True(d.WindowRangeCount <= d.ScrollMaxCount));
        }

        [Fact]
        public void P8_AsioControlPanel_OpensTheDevicePanel()
        {
            // The control panel handler must open a visible form titled with the selected device
            // name.
            Call(form, "btnAsioControlPanel_Click", null, EventArgs.Empty);
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f.Text == "ASIO Loopback (stand-in)" && f.Visible);
        }

        [Fact]
        public void P9_Close_EndsProcessesNamedSg()
        {
            // Copies sleep to a file named Sg so that the process appears under that name.
            File.Copy("/bin/sleep", "Sg");
            Process sg = Process.Start(Path.GetFullPath("Sg"), "30");
            // exec を終えて名前が Sg になるまで待つ
            while (Process.GetProcessesByName("Sg").Length == 0) System.Threading.Thread.Sleep(10);
            // Closing the form must end the Sg process; WaitForExit(5000) gives it five seconds.
            form.Close();
            Assert.True(sg.WaitForExit(5000));
        }
    }
}
