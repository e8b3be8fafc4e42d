/*
 * An input range of the 2504: the voltage of a full-scale AD value (1.0 after ChACal/ChBCal).
 */
using System;

namespace Model
{
    /// <summary>
    /// Model2504の入力レンジ
    /// </summary>
    public class Model2504Level
    {
        /// <summary>
        /// ChB 100mVレンジ
        /// </summary>
        public static readonly Model2504Level L100_ChB = new Model2504Level(0.1);

        private readonly double fullScaleVolt;

        private Model2504Level(double fullScaleVolt)
        {
            this.fullScaleVolt = fullScaleVolt;
        }

        /// <summary>
        /// 正規化したAD値(振幅)を実効値[Vrms]にする
        /// </summary>
        public double GetVrms(double adValue)
        {
            return adValue * fullScaleVolt / Math.Sqrt(2);
        }
    }
}
