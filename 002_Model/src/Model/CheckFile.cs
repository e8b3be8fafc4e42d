/*
 * Builds a calibration check CSV in memory. Each AddData call appends three formatted rows, and
 * Write then creates the file with the comment line, the header and all rows. Rows stay only in
 * memory until Write is called.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Model
{
    public class CheckFile
    {
        private string fullPath;
        private List<string> data = new List<string>();
        private string comment = "";
        private string header = "レンジ名,指定値,測定値(ave),測定値(max),測定値(min),測定値(stdev)";
        public CheckFile(string fileName)
        {
            // The folder comes from CalPath, which creates it if it is absent.
            fullPath = ConstValues.CalPath + @"\" + fileName;
        }

        public void SetComment(string comment)
        {
            this.comment = comment;
        }

        public void SetHeader(string header)
        {
            this.header = header;
        }

        public void AddData(string rangeName, RawCheckData zero, RawCheckData high, RawCheckData low)
        {
            addLine(rangeName, zero);
            addLine(rangeName, high);
            addLine(rangeName, low);
        }

        public void addLine(string rangeName, RawCheckData raw)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(rangeName).Append(",");
            sb.Append(raw.Value.ToString()).Append(",");
            sb.Append(raw.MeasAverage.ToString()).Append(",");
            sb.Append(raw.MeasMax.ToString()).Append(",");
            sb.Append(raw.MeasMin.ToString()).Append(",");
            sb.Append(raw.MeasStdev.ToString()).Append(",");
            // Each row already ends in a line break, so Write writes it with no other.
            sb.Append(System.Environment.NewLine);
            data.Add(sb.ToString());
        }

        public void Write()
        {
            // false overwrites any existing file, and Encoding.Default is the system ANSI code
            // page.
            using (StreamWriter sw = new StreamWriter(fullPath, false, Encoding.Default))
            {
                sw.WriteLine(comment);
                sw.WriteLine(header);
                foreach (string line in data)
                {
                    sw.Write(line);
                }
            }
        }


    }
}
