/*
 * Holds process-wide counts as static fields with defaults: loop counts, averaging points, a
 * manual sample count of 2048 and two margin sizes. Every reader and writer shares the same values
 * for the whole run.
 */
namespace Model
{
    public class CountParam
    {
        /// <summary>
        /// allFFTGraph_2ch_userOut.m "loopCount1"
        /// </summary>
        public static int HwLoopCount = 1;
        /// <summary>
        /// allFFTGraph_2ch_userOut.m "loopCount2"
        /// </summary>
        public static int SwLoopCount = 1;
        /// <summary>
        /// サンプリング数 
        /// </summary>
        public static int AveragePoint
        {
            get { return averagePoint; }
            // The setters store the value as given, with no range check, so zero or negative
            // counts pass through.
            set { averagePoint = value; }
        }
        private static int averagePoint = 1;

        /// <summary>
        /// 手動入力時のサンプル数
        /// </summary>
        public static int ManualSampleNumber
        {
            get { return manualSampleNumber; }
            set { manualSampleNumber = value; }
        }
        private static int manualSampleNumber = 2048;


        /// <summary>
        /// ChA,ChBの過渡期間の量
        /// </summary>
        public static int MarginSizeChAB
        {
            get { return marginSizeChAB; }
            set { marginSizeChAB = value; }
        }
        private static int marginSizeChAB = 0;



        /// <summary>
        /// ChCの過渡期間の量
        /// </summary>
        public static int MarginSizeChC
        {
            get { return marginSizeChC; }
            set { marginSizeChC = value; }
        }
        private static int marginSizeChC = 0;
    }
}
