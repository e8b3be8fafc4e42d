/*
 * Provides IsValid, which returns false for NaN, either infinity, and exactly double.MaxValue or
 * double.MinValue, and true for every other double.
 */
namespace GraphLib
{
    /// <summary>
    /// 描写コンポーネント内で使う汎用ライブラリ集
    /// </summary>
    internal class GraphLibUtility
    {
        internal static bool IsValid(double value)
        {
            bool result = true;
			if(value == double.MaxValue) result = false;
			if (value == double.MinValue) result = false;
			if (double.IsNaN(value)) result = false;
			if (double.IsPositiveInfinity(value)) result = false;
			if (double.IsNegativeInfinity(value)) result = false;
			return result;
		}
	}
};
