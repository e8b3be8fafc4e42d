/*
 * AutoFormat returns the default ToString text of v1 and an empty subUnit string.
 */
using System;

namespace Logic
{
    public class ValueFormatter
    {
        public static void AutoFormat(double v1, int v2, out String value, out String subUnit)
        {
            value = v1.ToString();
            subUnit = "";
        }
    }
}
