/*
 * Carries one scroll setting of a graph axis and the text formatting used for its values.
 * DateTimeDivisions fills the numeric fields. FormatString picks the number of decimal places from
 * DivUnit and caches it. Two replaceable delegates turn scale and value numbers into text, and
 * both default to double.ToString().
 */
namespace GraphLib
{
	public class Division
	{
		/// <summary>
		/// Scrollバーの単位サイズ
		/// </summary>
		public double DivUnit;

		/// <summary>
		/// このScrollDivisionでの画面に映る目盛り数
		/// </summary>
		public int WindowRangeCount;

		/// <summary>
		/// このScrollDivisionでのScrollMaxに対応する
		/// </summary>
		public int ScrollMaxCount;

		/// <summary>
		/// このScrollDivisionでのScrollMinのカウント。必ず0
		/// </summary>
		public const int ScrollMinCount = 0;

		/// <summary>
		/// Scrollの最大値(Windowの右端が動ける最大)
		/// </summary>
		public double ScrollMax;

		/// <summary>
		/// Scrollの最小値(0の基準。Windowの左端が動ける最小)
		/// </summary>
		public double ScrollMin;

		/// <summary>
		/// 単位の表示文字列
		/// </summary>
		public string DivUnitString;

		/// <summary>
		/// 縦軸目盛りのTextBox表示をフォーマットする文字列。
		/// どの文字列もなければ"0.00"などという形式な文字列
		/// </summary>
		public string FormatString
		{
			get
			{
				// A computed or assigned string wins, so changing DivUnit after the first read
				// does not change the format; assigning null makes the next read compute it again.
				if (formatString != null)
				{
					return formatString;
				}

				// Each step below a power of ten adds a decimal place: the 1 min unit, 1/60 ≈
				// 0.0167 hours, is at least 0.01 and below 0.1, so it gets "0.00".
				if (DivUnit < 0.00001)
				{
					formatString = "0.000000";
				}
				else if (DivUnit < 0.0001)
				{
					formatString = "0.00000";
				}
				else if (DivUnit < 0.001)
				{
					formatString = "0.0000";
				}
				else if (DivUnit < 0.01)
				{
					formatString = "0.000";
				}
				else if (DivUnit < 0.1)
				{
					formatString = "0.00";
				}
				else if (DivUnit < 1)
				{
					formatString = "0.0";
				}
				else
				{
					formatString = "0";
				}
				return formatString;
			}
			set
			{
				formatString = value;
			}
		}

		/// <summary>
		/// 引数の値に合わせたフォーマット文字列
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string GetLogFormatString(double value)
		{
			string result;
			// Same thresholds as FormatString but for any value and without caching; zero and
			// negative values fall into the first branch and get six decimals.
			if (value < 0.00001)
			{
				result = "0.000000";
			}
			else if (value < 0.0001)
			{
				result = "0.00000";
			}
			else if (value < 0.001)
			{
				result = "0.0000";
			}
			else if (value < 0.01)
			{
				result = "0.000";
			}
			else if (value < 0.1)
			{
				result = "0.00";
			}
			else if (value < 1)
			{
				result = "0.0";
			}
			else
			{
				result = "0";
			}
			return result;
		}

		private string formatString = null;

		/// <summary>
		/// 目盛り表示に使う文字列変換をする方法作成用のデリゲート
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string defaultConvertValueToString(double value)
		{
			// Plain double.ToString(), which follows the current culture.
			return value.ToString();
		}

		/// <summary>
		/// 表示値からGrid縦軸に表示する目盛りの文字列を得る方法を変更する。
		/// Gridを描写する前に変更しないとGraphPictureの許容範囲を計算する処理と描写する処理が一致せず表示がおかしくなる可能性がある
		/// </summary>
		/// <param name="del">目盛り表示に使う文字列変換をする方法作成用のデリゲート</param>
		public void SetGetScaleStringDelegate(ConvertValueToStringDelegate del)
		{
			getScaleStringDelegate = del;
		}

		/// <summary>
		/// Grid縦軸に表示する目盛り文字列
		/// </summary>
		/// <param name="value">目盛りについている数値</param>
		/// <returns>目盛りに表示する文字列</returns>
		public string GetScaleString(double value)
		{
			// Invokes whichever delegate was set last; if null was set, the call throws
			// NullReferenceException.
			return getScaleStringDelegate(value);
		}

		/// <summary>
		/// Each instance starts with the default converter, so GetScaleString works without a
		/// setter call.
		/// </summary>
		private ConvertValueToStringDelegate getScaleStringDelegate = new ConvertValueToStringDelegate(defaultConvertValueToString);

		/// <summary>
		/// 横軸位置からTextBoxに表示する文字列を得る方法を変更する。
		/// </summary>
		/// <param name="del">位置から時間を得るために使いデリゲートの変更</param>
		public void SetGetValueStringDelegate(ConvertValueToStringDelegate del)
		{
			getValueStringDelegate = del;
		}

		/// <summary>
		/// TextBoxに表示する文字列
		/// </summary>
		/// <param name="value">数値</param>
		/// <returns>目盛りに表示する文字列</returns>
		public string GetValueString(double value)
		{
			// Independent of the scale delegate; setting one leaves the other unchanged.
			return getValueStringDelegate(value);
		}

		private ConvertValueToStringDelegate getValueStringDelegate = new ConvertValueToStringDelegate(defaultConvertValueToString);
	}
}
