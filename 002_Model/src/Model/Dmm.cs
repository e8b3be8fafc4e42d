/*
 * Drives a GPIB multimeter through VISA COM. The constructor makes the formatted-I/O object, Open
 * attaches the session, the Meas methods send SCPI setup commands and then read one value per
 * :READ? query, and Close ends the session. Open must come before any other call, since every
 * method works through dmm.IO.
 */
using System;
using Ivi.Visa.Interop;

namespace Model
{
    /// <summary>
    /// デジタルマルチメータ3458Aを制御するクラス。
    /// </summary>
    public class Dmm
    {
        private FormattedIO488 dmm;

        /// <summary>
        /// GPIB アドレス
        /// </summary>
        private const string gpibAddress = "GPIB::22";

        public Dmm()
        {
            // Creates the COM wrapper only; no instrument is contacted until Open.
            dmm = new FormattedIO488Class();
        }

        /// <summary>
        /// デバイスを開く
        /// </summary>
        public void Open()
        {
            try
            {
                ResourceManager rm = new ResourceManagerClass();
                // Opens the session without a lock and with a 2000 ms timeout. COM errors derive
                // from SystemException and are rethrown as DmmException with the cause kept.
                dmm.IO = (IMessage)rm.Open(gpibAddress, AccessMode.NO_LOCK, 2000, "");
            }
            catch (SystemException ex)
            {
                throw new DmmException("GPIBのOpenに失敗", ex);
            }
        }

        /// <summary>
        /// デバイスを閉じる
        /// </summary>
        public void Close()
        {
            dmm.IO.Close();
        }

        /// <summary>
        /// デバイスID取得
        /// </summary>
        /// <returns></returns>
        public string GetId()
        {
            dmm.WriteString("*IDN?", true);
            return dmm.ReadString();
        }

        /// <summary>
        /// DC Voltageを取得
        /// </summary>
        /// <param name="measCount"></param>
        /// <returns></returns>
        public double[] MeasV(int measCount)
        {
            dmm.WriteString("CONF:VOLT:DC AUTO", true);
            // Sets integration over 10 power-line cycles per reading and an immediate trigger
            // before the loop, so every reading uses them.
            dmm.WriteString("SENS:VOLT:DC:NPLC 10", true);
            dmm.WriteString("TRIG:SOUR IMM", true);

            // A measCount of 0 returns an empty array without sending any query.
            double[] dmmDatas = new double[measCount];

            for (int i = 0; i < dmmDatas.Length; i++)
            {
                dmm.WriteString(":READ?", true);//dmmの場合dmmにコマンド送るごとにスキャンが発生。
                dmmDatas[i] = (double)dmm.ReadNumber(IEEEASCIIType.ASCIIType_R8, true);
            }
            return dmmDatas;
        }

        /// <summary>
        /// DC Ampereを自動レンジで一度計測し、その値からレンジを選択して計測（最小レンジは100uA）
        /// </summary>
        /// <param name="measCount"></param>
        /// <returns></returns>
        public double[] MeasI(int measCount)
        {
            this.dmm.WriteString("CONF:CURR:DC AUTO", true);
            this.dmm.WriteString("CURR:DC:NPLC 10", true);
            this.dmm.WriteString("TRIG:SOUR IMM", true);
            // This first reading, taken on auto range, is used only to choose the fixed range for
            // the real readings.
            this.dmm.WriteString(":READ?", true);
            double firstValue = (double)dmm.ReadNumber(IEEEASCIIType.ASCIIType_R8, true);

            // Uses the first range whose limit exceeds the absolute first reading, from 100 uA
            // upward. 0.005 A selects 10 mA, 0.5 A selects 1 A, and anything at or above 1 A
            // selects 3 A.
            if (Math.Abs(firstValue) < 0.0001)
            {
                this.dmm.WriteString("CONF:CURR:DC 100e-6", true);
            }
            else if (Math.Abs(firstValue) < 0.001)
            {
                this.dmm.WriteString("CONF:CURR:DC 1e-3", true);
            }
            else if (Math.Abs(firstValue) < 0.01)
            {
                this.dmm.WriteString("CONF:CURR:DC 10e-3", true);
            }
            else if (Math.Abs(firstValue) < 0.1)
            {
                this.dmm.WriteString("CONF:CURR:DC 100e-3", true);
            }
            else if (Math.Abs(firstValue) < 1)
            {
                this.dmm.WriteString("CONF:CURR:DC 1", true);
            }
            else
            {
                this.dmm.WriteString("CONF:CURR:DC 3", true);
            }
            // NPLC is sent again after the range CONF so the 10-cycle setting holds for the
            // readings that follow.
            this.dmm.WriteString("CURR:DC:NPLC 10", true);

            double[] dmmDatas = new double[measCount];
            for (int i = 0; i < dmmDatas.Length; i++)
            {
                this.dmm.WriteString(":READ?", true);//dmmの場合dmmにコマンド送るごとにスキャンが発生。
                dmmDatas[i] = (double)dmm.ReadNumber(IEEEASCIIType.ASCIIType_R8, true);
            }
            return dmmDatas;
        }

        /// <summary>
        /// デバイスのリセットとステータスクリア
        /// </summary>
        public void ResetClear()
        {
            // Reset comes first and status clear second, leaving the instrument at its defaults
            // with an empty error queue.
            dmm.WriteString("*RST", true);
            dmm.WriteString("*CLS", true);
        }

        /// <summary>
        /// DC Ampereを自動レンジで計測
        /// </summary>
        /// <param name="measCount"></param>
        /// <returns></returns>
        public double[] MeasIAutoRange(int measCount)
        {
            // No NPLC command is sent, so the integration time is whatever the instrument already
            // has.
            dmm.WriteString("CONF:CURR:DC AUTO", true);
            dmm.WriteString("TRIG:SOUR IMM", true);


            double[] dmmDatas = new double[measCount];
            for (int i = 0; i < dmmDatas.Length; i++)
            {
                dmm.WriteString(":READ?", true);//dmmの場合dmmにコマンド送るごとにスキャンが発生。
                dmmDatas[i] = (double)dmm.ReadNumber(IEEEASCIIType.ASCIIType_R8, true);

            }
            return dmmDatas;
        }


        /// <summary>
        /// AC Voltageを取得
        /// </summary>
        /// <param name="measCount"></param>
        /// <returns></returns>
        public double[] MeasAcV(int measCount)
        {
            dmm.WriteString("CONF:VOLT:AC AUTO", true);
            dmm.WriteString("SENS:VOLT:DC:NPLC 10", true);
            dmm.WriteString("TRIG:SOUR IMM", true);

            double[] dmmDatas = new double[measCount];
            for (int i = 0; i < dmmDatas.Length; i++)
            {
                this.dmm.WriteString(":READ?", true);
                dmmDatas[i] = (double)dmm.ReadNumber(IEEEASCIIType.ASCIIType_R8, true);
            }
            return dmmDatas;
        }
    }

    /// <summary>
    /// Dmm例外クラス
    /// </summary>
    public class DmmException : System.IO.IOException
    {
        /// <summary>
        /// Derives from IOException, so IOException handlers also catch GPIB open failures. The
        /// original exception stays in InnerException.
        /// </summary>
        public DmmException(string message, Exception inner) : base(message, inner)
        { }
    }
}
