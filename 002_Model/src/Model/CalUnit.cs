/*
 * A named calibration pair that starts as identity: gain 1, offset 0.
 */
namespace Model
{
    public class CalUnit
    {
        public CalUnit(string name)
        {
            Name = name;
            Gain = 1;
            Offset = 0;
        }

        public  string Name;
        public  double Gain;
        public double Offset;
    }
}
