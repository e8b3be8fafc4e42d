/*
 * Computes a speaker impedance calibration from a measurement of a known resistor. It keeps both a
 * per-bin complex correction and one scalar averaged over 1–2 kHz, applies it to a wave's
 * spectrum, and saves or loads it as a CSV. CalcCalValue or Load must run before Cal, Save or
 * FileName, because they fill the correction arrays, FftPoints and DateTimeMeasTrueR.
 * AbstractCalibration.CreateFromFile reads the first CSV line and picks the loader for that
 * header.
 */
using System;
using System.Text;
using System.IO;

namespace Logic.MeasSpeakerZ
{
	 public class CalibrationZ : AbstractCalibration
	{

		 public const string FileHeader = "Z補正ファイル";
		 private Complex[] calZValue;
		 private double calRValue;
		 /// <summary>
		 /// Built from current values, so Name, Comment and the measurement time all change the
		 /// saved file name. The time is written as yyMMdd_HHmmss.
		 /// </summary>
		 public override string GetFileName(string name, string comment)
		 {
			 return name + "_" + comment + "_Fs" + this.SamplingRate.ToString() + "_N" + this.FftPoints.ToString() + "_" + this.DateTimeMeasTrueR.ToString("yyMMdd_HHmmss") + ".csv";
		 }

		  public double SamplingRate { get; private set; }
		  public int FftPoints { get; private set; }

		  /// <summary>
		  /// Cal sets this to true on every call, so Cal scales by calRValue.
		  /// </summary>
		  private bool isModeR = true;

		  public CalibrationZ(string name,string comment) 
		  {
			  this.Name = name;
			  this.Comment = comment;
		  }


		 
		/// <summary>
		/// Every bin's correction is trueR divided by the measured value of that bin. The scalar is
		/// trueR divided by the mean magnitude from the 1 kHz bin up to, but not including, the 2
		/// kHz bin.
		/// </summary>
		public override void CalcCalValue(double trueR, Complex[] measTrueR, double samplingRate,int fftPoints)
		{
			this.TrueR = trueR;
			// This check runs before any field changes, so a length mismatch leaves the earlier
			// calibration intact.
			if (measTrueR.Length != fftPoints)throw new ArgumentException("FFTポイント数が異なる");
			SamplingRate = samplingRate;
			FftPoints = fftPoints;
			var trueR1 = new Complex(trueR,0);
			this.calZValue = new Complex[measTrueR.Length];
			for (int i = 0; i < this.calZValue.Length; i++)
			{
				this.calZValue[i] = Complex.Division(trueR1, measTrueR[i]);
			}

			var df = this.SamplingRate / this.FftPoints;
			// Bin indexes are truncated. For example, fs 48000 and N 4096 give df = 11.71875,
			// f1khz = 85 and f2khz = 170. That makes n = 85, so bins 85..169 are averaged.
			int f1khz = (int)(1000 / df);
			int f2khz = (int)(2000 / df);
			int n = f2khz - f1khz;

			double Rshin = 0;
			// If df is so large that both indexes are equal, n is 0. The loop is then skipped and
			// calRValue becomes trueR / 0.
			for (int i = f1khz; i < f1khz+n; i++)
			{
				Rshin += measTrueR[i].abs / n;
			}
			this.calRValue = trueR / Rshin;
			this.DateTimeMeasTrueR = DateTime.Now;


		}

		public override ComplexWave Cal(ComplexWave input)
		{
			this.isModeR = true;
			if(!isModeR) if (this.FftPoints != input.Length) throw new ArgumentException("FFTポイント数が異なる");
			var f = input.GetWaveOnFreuency();
			var f2 = new Complex[f.Length];
			if (this.isModeR)
			{
				// Only bins 0..N/2 are computed here. The upper half is filled by mirroring below.
				for (var i = 0; i <= f.Length / 2; i++)
				{
					f2[i] = new Complex(this.calRValue * f[i].R, this.calRValue * f[i].I);
				}
			}
			else
			{
				for (int i = 0; i <= f.Length/2; i++)
				{
					f2[i] = Complex.Multiply(f[i], this.calZValue[i]);
				}			
			}

			// Bin N/2+i is filled from bin N/2−i through CreateHukusoKyoyaku. For N = 8, bins 5, 6
			// and 7 come from bins 3, 2 and 1.
			for (int i = 1; i < f.Length / 2; i++)
			{
				f2[f.Length / 2 + i] = f2[f.Length / 2 - i].CreateHukusoKyoyaku();			
			}

			var output = new ComplexWave(f.Length);
			output.SetWaveFrequency(f2);
			return output;
		}

		public override void Save(string path)
		{
			// The Save argument is a directory, and the file name comes from FileName.
			var fullpath = path + "\\" + this.FileName;
			var sb = new System.Text.StringBuilder();
			sb.AppendLine(FileHeader);
			sb.AppendLine("Name," + this.Name);
			sb.AppendLine("Comment," + this.Comment);
			sb.AppendLine("TrueR," + this.TrueR.ToString());
			sb.AppendLine("DateTimeMeasTrueR," + this.DateTimeMeasTrueR.ToString());
			sb.AppendLine("SamplingRate," + this.SamplingRate.ToString());
			sb.AppendLine("FftPoints," + this.FftPoints.ToString());
			sb.AppendLine("CalRValue," + this.calRValue.ToString());



			// Row layout: header on row 0, Name through CalRValue on rows 1–7, this caption on row
			// 8, and FftPoints rows of Re,Im from row 9. Load reads back by these row numbers.
			sb.AppendLine("Re,Im");
			for (int i = 0; i < this.FftPoints; i++)
			{
				sb.AppendLine(calZValue[i].R.ToString() + "," + calZValue[i].I.ToString());			
			}
			using (var sw = new StreamWriter(fullpath, false,Encoding.UTF8))
			{
				sw.Write(sb.ToString());
			}
		}

		public static CalibrationZ Load(string fileName)
		{
			// Returns null for any extension other than .csv. Any exception during parsing, such
			// as a short file or an unparsable number, also returns null.
			if(Path.GetExtension(fileName) != ".csv")return null;
			try
			{
				var c = new CalibrationZ("dmy", "dmy");
				using (var sr = new StreamReader(fileName, Encoding.UTF8))
				{
					// Splits on '\n' only, so ReadStr trims the '\r' that CRLF line ends leave
					// behind.
					var s = sr.ReadToEnd().Split('\n');
					// Each value is the second comma field, so a Name or Comment that contains a
					// comma comes back cut at that comma.
					c.Name = ReadStr(s, 1, 1);
					c.Comment = ReadStr(s, 2, 1);
					c.TrueR = ReadDouble(s, 3, 1);
					c.DateTimeMeasTrueR = ReadDateTime(s, 4, 1);
					c.SamplingRate = ReadDouble(s, 5, 1);
					c.FftPoints = ReadInt(s, 6, 1);
					c.calRValue = ReadDouble(s, 7, 1);
					c.calZValue = new Complex[c.FftPoints];
					for (int i = 0; i < c.calZValue.Length; i++)
					{
						var j = 9+i;
						c.calZValue[i] = ReadComplex(s, j,0,1);
					}

						
				}





				return c;
			}
			catch (Exception)
			{
				
				return null;
			}
		
		}
		
		internal static string ReadStr(string[] lines, int r, int c)
		{
			return lines[r].Split(',')[c].TrimEnd('\r');
		}
		internal static int ReadInt(string[] lines, int r, int c)
		{
			var s = ReadStr(lines, r, c);
			return int.Parse(s);
		}
		internal static double ReadDouble(string[] lines, int r, int c)
		{
			var s = ReadStr(lines, r, c);
			// Parses in the current culture, the same culture ToString used in Save.
			return double.Parse(s);

		}
			internal static DateTime ReadDateTime(string[] lines, int r, int c)
			{
				var s=ReadStr(lines, r, c);
				return DateTime.Parse(s);
			}
		internal static Complex ReadComplex(string[]lines,int r,int c1,int c2)
		{
			var c = new Complex();
			c.R = ReadDouble(lines, r, c1);
			c.I = ReadDouble(lines, r, c2);
			return c;
		
		}


	}







	public abstract class AbstractCalibration
	{
		public DateTime DateTimeMeasTrueR;
		public abstract void CalcCalValue(double trueR,Complex[] measTrueR,double samplingRate,int fftPoint);
		public abstract ComplexWave Cal(ComplexWave input);
		public string FileName { get {
			return this.GetFileName(this.Name, this.Comment); } }
		public abstract string GetFileName(string name, string comment);
		public string Name { get; protected set; }
		public string Comment { get; set; } = "";
		public double TrueR { get; protected set; }
		public void SetNameComment(string name, string comment)
		{
			this.Name = name;
			this.Comment = comment;
		}
		public abstract void Save(string fileName);

		public static AbstractCalibration CreateFromFile(string fileName)
		{
			using (var sr = new StreamReader(fileName, Encoding.UTF8))
			{
				// An empty file makes ReadLine return null, so Trim throws here. A known header
				// can still yield null from the chosen Load.
				var head = sr.ReadLine().Trim();
				if (head == CalibrationR.FileHeader)
				{
					return CalibrationR.Load(fileName);				
				}
				else if (head == CalibrationZ.FileHeader)
				{
					return CalibrationZ.Load(fileName);					
				}
				else
				{
					throw new IOException("不正なファイルヘッダー");    				
				}
			}
		}

	}
}
