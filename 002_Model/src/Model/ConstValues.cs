/*
 * Process-wide settings shared through public static fields: device and DUT type, analysis flags,
 * loop and length defaults, encoding and window choice, and data folder paths under the start-up
 * folder. Any code may change the mutable fields, and every reader sees the change. HwLoopCount
 * here is a separate field from CountParam.HwLoopCount, so setting one leaves the other unchanged.
 */
using System;
using System.Text;
using WindowFunctionEnum = Model.WindowFunctions.WindowEnum;

namespace Model
{
    /// <summary>
    /// 定数、GlobalStaticValue
    /// </summary>
    public static class ConstValues
    {
        /// <summary>
        /// 計測機器のタイプ
        /// </summary>
        public enum IoDeviceType
        {
            Offline,
            Model2504,
            Device = Model2504,
            DMode = Offline,
            OffLogicDevice = Offline,
        }
        /// <summary>
        /// Offline is the default until a caller selects a device type.
        /// </summary>
        public static IoDeviceType IoDevice = IoDeviceType.Offline;

        /// <summary>
        /// DUT専用設計
        /// </summary>
        public enum DutType
        {
            /// <summary>
            /// デバッグ用
            /// </summary>
            ForDebug,
        }
        /// <summary>
        /// ForDebug is the only defined DUT type and is also the default.
        /// </summary>
        public static DutType Dut = DutType.ForDebug;

        /// <summary>
        /// PollingMeasFinishedを常にtrueで返します。
        /// </summary>
        public static bool PollingMeasFinished
        {
            // Always true; no polling takes place.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 最終更新日
        /// </summary>
        public static readonly DateTime LastUpdateDate = new DateTime(2021, 6, 8);

        /// <summary>
        /// Default encoding
        /// </summary>
        public static readonly Encoding DefaultEncoding = Encoding.UTF8;

        /// <summary>
        /// Gets or sets Window function
        /// </summary>
        public static WindowFunctionEnum WindowFunction { get; set; } = WindowFunctionEnum.FlatTopJapan;


        /// <summary>
        /// 発掘機専用の変数
        /// </summary>
        public static Model2504Level Model2504Level = Model.Model2504Level.L100_ChB;
        public static bool IsEnablePnSum = false;
        public static bool DebugIsEnableFrequencyFilterZero = true;
        public static bool DebugIsEnableFrequencyFilter6dB = false;


        /// <summary>
        /// Paths are rebuilt from StartupPath on each read. Unlike CalPath and CheckPath, these do
        /// not create the folder.
        /// </summary>
        public static string DataPath { get { return System.Windows.Forms.Application.StartupPath + @"\Data"; } }
        public static string SystemPath { get { return System.Windows.Forms.Application.StartupPath + @"\Data\System"; } }
        public static string CalZPath { get { return System.Windows.Forms.Application.StartupPath + @"\Data\System\CalZ"; } }
        public static string BackupTspParameterFileName { get { return SystemPath + @"\CreateTsp.xml"; } }

        public static string CalPath // アプリの場所\Data\System\Cal
        {
            get
            {
                string calFolderPath = System.Windows.Forms.Application.StartupPath + @"\Data\System\Cal";
                // Checked on every read and created when missing, together with any missing parent
                // folders, so callers can write into the returned path at once.
                if (!System.IO.Directory.Exists(calFolderPath))
                {
                    System.IO.Directory.CreateDirectory(calFolderPath);
                }
                return calFolderPath;
            }
        }
        public static string CheckPath // アプリの場所\Data\System\Check
        {
            get
            {
                // Follows the same create-on-read rule as CalPath, for the Check folder.
                string checkFolderPath = System.Windows.Forms.Application.StartupPath + @"\Data\System\Check";
                if (!System.IO.Directory.Exists(checkFolderPath))
                {
                    System.IO.Directory.CreateDirectory(checkFolderPath);
                }
                return checkFolderPath;
            }
        }


        public static int BEGIN_END_LENGTH = 2048;
        /// <summary>
        /// A plain static flag: it stays set until code resets it, and it affects only code that
        /// checks it.
        /// </summary>
        public static bool CancelMeasuring = false;


        public static string DefaultTspName = "デバッグ用01";

        /// <summary>
        /// ハム除去をするか
        /// </summary>
        public static bool IsEnableHumCancel = false;
        //allFFTGraph_2ch_userOut. m "loopCount1"
        public static int HwLoopCount = 1;


        public static bool IsEnableHukusoKyoyaku = true;
        public static bool IsSingleChA = true;
    }
}
