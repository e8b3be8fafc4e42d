/*
 * Gathers debugging helpers: a switch that gates CSV dumps of signal arrays, an assertion that
 * appends failures with a stack trace to ErrorLog.txt, a forced full garbage collection, shared
 * CommentWriter instances, and TimeUnit, which formats a duration in seconds with a fitting unit.
 * The CSV writers and the assertion build their paths from the application's startup directory.
 * The CSV writers return without touching the disk while the switch is off.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Model.Model2504;

namespace Model
{
    /// <summary>
    /// デバッグに便利なメソッドを集約したクラス
    /// </summary>
    public static class MyDebug
    {
        private static bool isEnableSignalWriter = true;
        /// <summary>
        /// 信号をCSV出力する機能を有効にする
        /// </summary>
        public static bool IsEnableSignalWriter 
        {
            get 
            {
                return isEnableSignalWriter;
            }
            set 
            {
                // A message box appears only when the value actually changes; MessageBox.Show is
                // modal, so the setter blocks until the user closes it.
                if (value != isEnableSignalWriter)
                {
                    System.Windows.Forms.MessageBox.Show(
                        $"デバッグ用波形CSVファイル出力機能が{value}になりました"
                    );
                }
                isEnableSignalWriter = value;
            }
        }

        private const bool isAssertEnable = true;

        /// <summary>
        /// アサート構文
        /// </summary>
        /// <param name="condition">判定条件</param>
        /// <param name="message">エラーメッセージ</param>
        public static void Assert(bool condition, string message)
        {
            bool isOk = false;
            if (condition)
            {
                isOk = true;
            }

            if (!isOk)
            {
                // エラーログ記録
                try
                {
                    // Opened in append mode with the system default encoding, so each failure adds
                    // a block to the existing log.
                    using (StreamWriter writer = new StreamWriter(errorLogFileName, true, System.Text.Encoding.Default))
                    {
                        StringBuilder sb = new StringBuilder("■アサーションエラー\n");
                        sb.Append(@"・発生日時：").Append(System.DateTime.Now.ToString()).Append("\n");
                        sb.Append(@"・メッセージ：").Append(message).Append("\n");
                        sb.Append("・スタックトレース：\n");
                        // The trace is taken here, so its first frame is Assert itself, followed
                        // by the chain of callers.
                        foreach (var f in new System.Diagnostics.StackTrace().GetFrames())
                        {
                            sb.Append(f.GetMethod().ReflectedType.FullName).Append(".");
                            sb.Append(f.GetMethod().Name);
                            sb.Append(@"(").Append(f.GetFileLineNumber()).Append(")\n");
                        }
                        writer.WriteLine(sb.ToString());
                    }
                }
                catch (Exception)
                {
                    // Any failure while logging, such as an unwritable folder, is swallowed, so
                    // Assert never throws and never stops the caller.
                    ;
                }
            }
        }

        /// <summary>
        /// 強制的に最大世代でGCを行う
        /// </summary>
        public static void ForceGarbageCollection()
        {
            // Collect, wait for finalizers, then collect again: objects kept alive only until
            // their finalizer ran become reclaimable in the second pass.
            System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced);
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced);
        }

        /// <summary>
        /// 波形をCSVとして出力
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="signal"></param>
        public static void WriteCsvFromSignal(string fileName, double[] signal)
        {
            if (!IsEnableSignalWriter) return;

            string path = System.Windows.Forms.Application.StartupPath + @"\" + fileName;

            StringBuilder sb = new StringBuilder();
            sb.Append("no,signal").Append(Environment.NewLine);
            for (int i = 0; i < signal.Length; i++)
            {
                // Rows are the zero-based index and then the value, under a no,signal header;
                // {0.5, 1.5} yields rows 0,0.5 and 1,1.5.
                sb.Append(i.ToString())
                    .Append(",")
                    .Append(signal[i])
                    .Append(Environment.NewLine);
            }
            // Passing append false replaces any existing file of the same name.
            using (StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.Default))
            {
                sw.Write(sb.ToString());
            }
        }

        /// <summary>
        /// Same layout as the double overload, for 16-bit samples.
        /// </summary>
        public static void WriteCsvFromSignal(string fileName, short[] signal)
        {
            if (!IsEnableSignalWriter) return;

            string path = System.Windows.Forms.Application.StartupPath + @"\" + fileName;

            StringBuilder sb = new StringBuilder();
            sb.Append("no,signal").Append(Environment.NewLine);
            for (int i = 0; i < signal.Length; i++)
            {
                sb.Append(i.ToString())
                    .Append(",")
                    .Append(signal[i])
                    .Append(Environment.NewLine);
            }
            using (StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.Default))
            {
                sw.Write(sb.ToString());
            }
        }

        /// <summary>
        /// Static field set once when the class is first used; Assert reads it on every failure.
        /// </summary>
        static string errorLogFileName = System.Windows.Forms.Application.StartupPath + @"\ErrorLog.txt";

        /// <summary>
        /// オートCAL用のコメント書き込み器
        /// </summary>
        public static CommentWriter AutoCal = new CommentWriter(true);
        /// <summary>
        /// AD値取得用のコメント書き込み器
        /// </summary>
        public static CommentWriter AdValue = new CommentWriter(false);
        /// <summary>
        /// グラフ表示用のコメント書き込み器
        /// </summary>
        public static CommentWriter GuiGraph = new CommentWriter(false);
        public static CommentWriter ZMeas = new CommentWriter(false);
        public static CommentWriter Fft = new CommentWriter(false);
    }

    public class TimeUnit
    {
        public static string GetTimeInAutoUnit(double value)
        {
            // Chooses the largest unit that keeps the scaled value at 1 or more: 0.0025 becomes
            // 2.5 msec and prints as 2.500[msec].
            if (1.0 <= value)
            {
                return value.ToString("0.000[sec]");
            }
            else if (0.001 <= value)
            {
                value = value * 1000.0;
                return value.ToString("0.000[msec]");
            }
            else if (0.000001 <= value)
            {
                value = value * 1000000.0;
                return value.ToString("0.000[usec]");
            }
            else if (0.000000001 <= value)
            {
                value = value * 1000000000.0;
                return value.ToString("0.000[nsec]");
            }
            else
            {
                // Values under one nanosecond end here with an ArgumentException, including zero,
                // negatives and NaN, for which every comparison is false.
                throw new System.ArgumentException("想定外の値");
            }
        }
    }
}
