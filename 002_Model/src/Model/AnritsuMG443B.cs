/*
 * Controls an MG443B signal generator over GPIB through the VISA COM library. Open attaches a
 * FormattedIO488 to a fixed resource, each setter writes one CR LF terminated text command, and
 * Close ends the session. Open must come before any setter, because every setter writes through
 * gpib.IO. Out-of-range frequencies and undefined enum values raise AnritsuMG443BException before
 * anything is sent.
 */
using System;
using System.IO;
using Ivi.Visa.Interop;

namespace Model
{
    /// <summary>
    /// 信号発生器 MG443B をGPIB経由で制御するクラス
    /// </summary>
    public class AnritsuMG443B
   {
        /// <summary>
        /// GPIB通信用オブジェクト
        /// </summary>
        private Ivi.Visa.Interop.FormattedIO488 gpib;

        const string gpibAddress = "GPIB::1";

        public enum LevelUnit
        {
            dBm,
            dB
        }
        public enum OutputImpedance
        {
            Unbalanced50,
            Unbalanced75,
            Balanced75,
            Balanced135,
            Balanced150,
            Balanced600,
        }

        public AnritsuMG443B()
        {
            gpib = new FormattedIO488Class();
        }

        public void Open()
        {
            try
            {
                ResourceManager rm = new ResourceManagerClass();
                // Opens without a lock and with a 2000 ms timeout. The session is cast to IMessage
                // so that FormattedIO488 can do formatted I/O on it.
                gpib.IO = (IMessage)rm.Open(gpibAddress, AccessMode.NO_LOCK, 2000, "");
            }
            catch (System.SystemException e)
            {
                // Any SystemException from opening is wrapped, and the original is kept as the
                // inner exception.
                throw new DmmException("GPIBのOpenに失敗", e);
            }
        }

        public void Close()
        {
            gpib.IO.Close();
        }

        /// <summary>
        /// 周波数設定[Hz]
        /// </summary>
        /// <param name="freq"></param>
        public void SetFrequency(int freq)
        {
            // The accepted range is 0 to 30000000 Hz inclusive. For example, 1000 passes and sends
            // "FQ,1000".
            if (freq < 0 || freq > 30000000)
            {
                throw new AnritsuMG443BException("周波数設定範囲外エラー：" + freq.ToString(), null);
            }
            // The true argument asks FormattedIO488 to flush and send END after the string.
            gpib.WriteString("FQ," + freq.ToString() + "\r\n", true);
        }

        /// <summary>
        /// 信号レベル設定[dB]
        /// </summary>
        /// <param name="dB"></param>
        public void SetLevel(double dB)
        {
            // The level goes out as a count of 0.01 dB steps, rounded to the nearest step. For
            // example, -3.456 gives -345.6, which rounds to -346.
            int count = (int)Math.Round(dB / 0.01);
            gpib.WriteString("LV," + count.ToString() + "\r\n", true);
        }

        /// <summary>
        /// 値の単位切り替え
        /// </summary>
        /// <param name="unit"></param>
        public void SetLevelUnit(LevelUnit unit)
        {
            // Each enum value maps to its own fixed command string. The default case is reached
            // only by an integer cast to an undefined value.
            switch (unit)
            {
                case LevelUnit.dBm:
                    gpib.WriteString("DB,1\r\n", true);
                    break;
                case LevelUnit.dB:
                    gpib.WriteString("DB,2\r\n", true);
                    break;
                default:
                    throw new AnritsuMG443BException("不正なLevelUnitの指定：" + unit.ToString(), null);
            }
        }

        /// <summary>
        /// 出力インピーダンスの変更
        /// </summary>
        /// <param name="z"></param>
        public void SetOutputImpedance(OutputImpedance z)
        {
            // Each of the six impedances has its own command string. The default case rejects
            // integers cast to an undefined value.
            switch (z)
            {
                case OutputImpedance.Unbalanced50:
                    gpib.WriteString("OI,1\r\n", true);
                    break;
                case OutputImpedance.Unbalanced75:
                    gpib.WriteString("OI,2\r\n", true);
                    break;
                case OutputImpedance.Balanced75:
                    gpib.WriteString("OI,3\r\n", true);
                    break;
                case OutputImpedance.Balanced135:
                    gpib.WriteString("OI,4\r\n", true);
                    break;
                case OutputImpedance.Balanced150:
                    gpib.WriteString("OI,5\r\n", true);
                    break;
                case OutputImpedance.Balanced600:
                    gpib.WriteString("OI,6\r\n", true);
                    break;
                default:
                    throw new AnritsuMG443BException("不正なOutputImpedanceの指定：" + z.ToString(), null);
            }
        }

        /// <summary>
        /// デバッグ用
        /// </summary>
        public void Debug()
        {
            // Sends a fixed sequence of settings to the instrument, so Open must have succeeded
            // first.
            SetFrequency(1000);
            SetLevel(10);
            SetLevel(0);
            SetLevel(1);
            SetLevel(-1);
            SetLevelUnit(LevelUnit.dB);
            SetLevelUnit(LevelUnit.dBm);
            SetLevel(0);
            SetOutputImpedance(OutputImpedance.Unbalanced50);
            SetOutputImpedance(OutputImpedance.Unbalanced75);
        }

    }

    /// <summary>
    /// Deriving from IOException means a catch for IOException also catches these argument errors.
    /// </summary>
    public class AnritsuMG443BException : System.IO.IOException
    {
        public AnritsuMG443BException(string message, Exception inner)
            : base(message, inner)
        {

        }
    }
}
