/*
 * Keeps the latest known register values of the 2504 model as public fields and stamps the time of
 * each accepted change. Update maps one register and its 16-bit value onto the matching field,
 * decoding the rate register into both a sampling rate and a filter setting.
 */
using System;

namespace Model.Model2504
{
    /// <summary>
    /// 模擬2504を構築するのに必要な設定値が集約されたクラス
    /// シミュレーターのモデルに対して設定を送信する際に使用する。
    /// </summary>
    public class Model2504Setting
    {
        /// <summary>
        /// 指定サンプリングレートの値
        /// </summary>
        public SamplingRate Fs = SamplingRate.GetDefault();

        /// <summary>
        /// 指定LPFの値
        /// </summary>
        public LowPassFilter Lpc = LowPassFilter.GetDefault();

        /// <summary>
        /// 受信開始アドレス
        /// </summary>
        public int Begin = 0;

        /// <summary>
        /// 受信終了アドレス
        /// </summary>
        public int End = 0;

        /// <summary>
        /// 不要音防止処理の有効化
        /// </summary>
        public int Lop = 0;

        /// <summary>
        /// 周波数測定用タイマーの指定タイマーカウント数
        /// </summary>
        public int Measure = 0;

        /// <summary>
        /// 最後の変更時刻
        /// </summary>
        public DateTime LastUpdateDateTime = DateTime.Now;

        /// <summary>
        /// レジスタ値の更新
        /// </summary>
        internal void Update(Register2504 reg, UInt16 value)
        {
            if (reg == Register2504.BEGIN)
            {
                this.Begin = value;
            }
            else if (reg == Register2504.END)
            {
                this.End = value;
            }
            else if (reg == Register2504.RATE)
            {
                // The same RATE code feeds both parsers, so one register write changes Fs and Lpc
                // together.
                this.Fs = SamplingRate.ParseFromCode(value);
                this.Lpc = LowPassFilter.ParseFromCode(value);
            }
            else if (reg == Register2504.LOP)
            {
                this.Lop = value;
            }
            else if (reg == Register2504.MEASURE)
            {
                this.Measure = value;
            }
            else
            {
                // Registers with no matching field leave the object untouched, including
                // LastUpdateDateTime, which advances only when a field was set.
                return;
            }
            // レジスタ情報が更新された時刻を記録
            this.LastUpdateDateTime = System.DateTime.Now;
        }
    }
}
