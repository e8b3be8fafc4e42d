/*
 * Writes one measurement taken from a MeasSetG as a CSV file under the application's Data\Meas
 * folder. The constructor copies the result, condition, timestamp, sampling rate, FFT size and a
 * few TSP parameter lines out of the set. Save lays these out as columns: an info block, then
 * time-axis samples of the SG signal and channels A, B and G plus reverb, and, unless isTimeOnly
 * is set, magnitude and phase spectra. The info lines sit in the first data rows beside the
 * samples, not in a header block.
 */
using Logic.Tsp;
using Model.Model2504;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Model;
using System.IO;
using Logic.MeasG;

namespace Logic
{
    public class MeasResultFile
    {
        public string Directory
        {
            get
            {
                return System.Windows.Forms.Application.StartupPath + @"\Data\Meas\";
            }
        }

        public string FileFullPath
        {
            get
            {
                return this.Directory + FileName;
            }
        }

        public SamplingRate SamplingRate
        {
            get; protected set;
        } = null;

        public int FftPoint
        {
            get; protected set;
        } = 0;


        public string FileName = "";

        public DateTime DateTime { get; protected set; } = DateTime.Now;

        public string Title { get; protected set; } = "";

        public List<string> DetailComment { get; protected set; } = new List<string>();

        public MeasResultG Result { get; protected set; } = null;

        public MeasConditionG Condition { get; protected set; } = null;

        /// <summary>
        /// measSet must carry a ResultG and a ConditionG with a TSP parameter, because every
        /// property here is read straight from them.
        /// </summary>
        public MeasResultFile(string fileName, MeasSetG measSet)
        {
            this.FileName = fileName;
            Result = measSet.ResultG;
            Condition = measSet.ConditionG;
            this.DateTime = Result.MeasDateTime;
            this.DetailComment = getDetailComment(Condition.Tsp.Parameter);
            this.SamplingRate = Condition.Tsp.Parameter.SamplingRate;
            this.FftPoint = Condition.Tsp.Parameter.FftPoint;
        }

        private List<string> getDetailComment(TspParameter param)
        {
            List<string> list = new List<string>();
            list.Add("TSPファイル名," + param.FileName);
            list.Add("周波数制限（低域）," + param.LowCof);
            list.Add("周波数制限（高域）," + param.HighCof);
            list.Add("M," + param.MParameter);
            list.Add("Mゲイン," + param.MParameterGain);
            list.Add("タイムシフト," + param.TimeShift);
            return list;
        }



        /// <summary>
        /// The full layout has one row per FFT point, and each row is built with a fixed number of
        /// cells so that every column stays aligned.
        /// </summary>
        public void Save(bool isTimeOnly)
        {

            StringBuilder sb = new StringBuilder();
            if (!isTimeOnly)
            {
                sb.Append("情報,タイトル," + Title + ",");
                sb.Append("時間軸,n,t,SG,A,B,G,Reverb,");
                sb.Append("周波数軸(振幅),n,f,A,B,G,");
                sb.Append("周波数軸(位相),A,B,G,");
                sb.AppendLine();

                //時間軸の単位＝秒
                double timeUnit_s = 1 / SamplingRate.Value;
                //周波数軸の単位＝Hz
                double frequencyUnit_Hz = SamplingRate.Value / FftPoint;

                //SG
                Complex[] sgWave = Condition.Tsp.GetWaveOnTime();

                //ChA
                Complex[] waveA = Result.WaveA.GetWaveOnTime();
                Complex[] specA = Result.WaveA.GetWaveOnFreuency();

                //ChB
                Complex[] waveB = Result.WaveB.GetWaveOnTime();
                Complex[] specB = Result.WaveB.GetWaveOnFreuency();

                //ChG
                Complex[] waveG = Result.WaveG.GetWaveOnTime();
                Complex[] specG = Result.WaveG.GetWaveOnFreuency();

                double[] reverbWave = Result.ReverbTimeWave;

                // Rows run to FftPoint, and the time and spectrum arrays are indexed without a
                // length check, so each must hold at least FftPoint elements. Only the reverb wave
                // may be shorter.
                for (int i = 0; i < FftPoint; i++)
                {
                    double t_s = i * timeUnit_s;
                    double f_Hz = i * frequencyUnit_Hz;

                    sb.Append(",");
                    // Each detail line already holds "label,value", so it fills two cells. Rows
                    // past the list get two empty cells so the later columns keep their position.
                    if (i < this.DetailComment.Count)
                    {
                        sb.Append(this.DetailComment[i]).Append(",");
                    }
                    else
                    {
                        sb.Append(",,");
                    }

                    sb.Append(",").Append(i.ToString()).Append(",");
                    sb.Append(t_s.ToString()).Append(",");
                    sb.Append(sgWave[i].R.ToString()).Append(",");
                    sb.Append(waveA[i].R.ToString()).Append(",");
                    sb.Append(waveB[i].R.ToString()).Append(",");
                    sb.Append(waveG[i].R.ToString()).Append(",");
                    if (i < reverbWave.Length)
                    {
                        sb.Append(reverbWave[i].ToString());
                    }

                    sb.Append(",");

                    // Only bins below FftPoint/2, up to just under half the sampling rate, are
                    // written. Phase is converted from radians to degrees, so π becomes 180.
                    if (i < FftPoint / 2)
                    {
                        sb.Append(",").Append(i.ToString()).Append(",");
                        sb.Append(f_Hz.ToString()).Append(",");
                        sb.Append(specA[i].abs.ToString()).Append(",");
                        sb.Append(specB[i].abs.ToString()).Append(",");
                        sb.Append(specG[i].abs.ToString()).Append(",");

                        sb.Append(",");
                        sb.Append((specA[i].GetPhase() / Math.PI * 180).ToString()).Append(",");
                        sb.Append((specB[i].GetPhase() / Math.PI * 180).ToString()).Append(",");
                        sb.Append((specG[i].GetPhase() / Math.PI * 180).ToString()).Append(",");
                    }

                    sb.AppendLine();
                }
            }
            else
            {


                sb.Append("情報,タイトル," + Title + ",");
                sb.Append("時間軸,n,t,SG,A,B,G,Reverb,");
                sb.AppendLine();

                //時間軸の単位＝秒
                double timeUnit_s = 1 / SamplingRate.Value;
                //周波数軸の単位＝Hz
                double frequencyUnit_Hz = SamplingRate.Value / FftPoint;

                //SG
                Complex[] sgWave = Condition.Tsp.GetWaveOnTime();

                //ChA
                Complex[] waveA = Result.WaveA.GetWaveOnTime();

                //ChB
                Complex[] waveB = Result.WaveB.GetWaveOnTime();

                // The time-only layout runs over channel B's length. Channel A must be at least as
                // long; the SG wave may be shorter and then gets an empty cell.
                for (int i = 0; i < waveB.Length; i++)
                {

                    double t_s = i * timeUnit_s;

                    sb.Append(",");
                    if (i < this.DetailComment.Count)
                    {
                        sb.Append(this.DetailComment[i]).Append(",");
                    }
                    else
                    {
                        sb.Append(",,");
                    }

                    //n,t,A,B
                    sb.Append(",").Append(i.ToString()).Append(",");
                    sb.Append(t_s.ToString()).Append(",");

                    if (i < sgWave.Length)
                    {
                        sb.Append(sgWave[i].R.ToString()).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    sb.Append(waveA[i].R.ToString()).Append(",");
                    sb.Append(waveB[i].R.ToString()).Append(",");

                    sb.AppendLine();
                }
            }

            // An existing file is overwritten (append false) and text is written in
            // ConstValues.DefaultEncoding. StreamWriter throws if the Data\Meas folder does not
            // exist.
            using (StreamWriter sw = new StreamWriter(FileFullPath, false, ConstValues.DefaultEncoding))
            {
                sw.Write(sb.ToString());
            }
        }
    }

}
