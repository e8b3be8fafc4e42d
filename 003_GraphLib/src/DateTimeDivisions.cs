/*
 * Builds and caches the scroll divisions for a time axis whose values are hours counted from a
 * start time. The constructor fixes that origin. It also sets up a ladder of sixteen units, from 1
 * second to 2 days, each shown ten per window. CreateDivList turns the ladder into Division
 * objects for a given data length and keeps only units that fill a window. getScrollMinDateTime
 * aligns each unit's scroll start to a round clock time, and the built list and its reuse limit
 * are kept between calls.
 */
using System;
using System.Collections.Generic;


namespace GraphLib
{
    internal class DateTimeDivisions
    {
        /// <summary>
        /// Candidate units in ascending length; CreateDivList keeps their order, so the returned
        /// list also runs from finest to coarsest.
        /// </summary>
        private List<Unit> unitList;

        /// <summary>
        /// Origin of the hour axis: the constructor's argument with its milliseconds removed and
        /// one more second subtracted.
        /// </summary>
        private DateTime firstDateTime;

        private TimeSpan longestTimeSpan;

        /// <summary>
        /// List from the last rebuild, returned again while the quadrupled input stays within
        /// limitedHours; null until the first rebuild.
        /// </summary>
        private List<Division> nowDivList;

        /// <summary>
        /// Largest quadrupled input the cached list still covers; it starts at 0, so a first call
        /// with a positive input rebuilds.
        /// </summary>
        private double limitedHours;

        /// <summary>
        /// One candidate division step: its length, how many steps fill a window and the label
        /// shown for it.
        /// </summary>
        private class Unit
        {
            internal TimeSpan TimeSpan;

            internal int DivCount;

            internal string UnitString;

            public Unit(TimeSpan timeSpan, int divCount, string unitString)
            {
                TimeSpan = timeSpan;
                DivCount = divCount;
                UnitString = unitString;
            }
        }

        public DateTimeDivisions(DateTime first)
        {
            // Millisecond * 10 * 1000 turns milliseconds into ticks (10,000 per ms), so
            // subtracting it drops the milliseconds; 12:00:05.250 becomes 12:00:04 after the extra
            // second is taken off.
            TimeSpan span = new TimeSpan(first.Millisecond * 10 * 1000);
            firstDateTime = (first - span - new TimeSpan(0, 0, 1));
            longestTimeSpan = default(TimeSpan);
            unitList = new List<Unit>();
            unitList.Add(new Unit(new TimeSpan(0, 0, 1), 10, "[ 1 sec/div ]"));
            unitList.Add(new Unit(new TimeSpan(0, 0, 2), 10, "[ 2 sec/div ]"));
            unitList.Add(new Unit(new TimeSpan(0, 0, 5), 10, "[ 5 sec/div ]"));
            unitList.Add(new Unit(new TimeSpan(0, 0, 10), 10, "[ 10 sec/div ]"));
            unitList.Add(new Unit(new TimeSpan(0, 0, 30), 10, "[ 30 sec/div ]"));
            unitList.Add(new Unit(new TimeSpan(0, 1, 0), 10, "[ 1 min./div ]"));
            unitList.Add(new Unit(new TimeSpan(0, 2, 0), 10, "[ 2 min./div ]"));
            unitList.Add(new Unit(new TimeSpan(0, 5, 0), 10, "[ 5 min./div ]"));
            unitList.Add(new Unit(new TimeSpan(0, 10, 0), 10, "[ 10 min./div ]"));
            unitList.Add(new Unit(new TimeSpan(0, 30, 0), 10, "[ 30 min./div ]"));
            unitList.Add(new Unit(new TimeSpan(1, 0, 0), 10, "[ 1 hour/div ]"));
            unitList.Add(new Unit(new TimeSpan(2, 0, 0), 10, "[ 2 hour/div ]"));
            unitList.Add(new Unit(new TimeSpan(4, 0, 0), 10, "[ 4 hour/div ]"));
            unitList.Add(new Unit(new TimeSpan(12, 0, 0), 10, "[ 12 hour/div ]"));
            unitList.Add(new Unit(new TimeSpan(1, 0, 0, 0), 10, "[ 1 day/div ]"));
            unitList.Add(new Unit(new TimeSpan(2, 0, 0, 0), 10, "[ 2 day/div ]"));
        }

        public List<Division> CreateDivList(double inputMaxHours)
        {
            // The scroll range is sized for four times the requested hours.
            inputMaxHours *= 4;

            // Reuse the cached list; before any rebuild limitedHours is 0 and nowDivList null, so
            // a zero or negative input returns null.
            if (inputMaxHours <= limitedHours)
            {
                return nowDivList;
            }
            else
            {
                // Start at MaxValue so the first kept division sets the new limit.
                limitedHours = double.MaxValue;
                nowDivList = new List<Division>();
                for (int i = 0; i < unitList.Count; i++)
                {
                    DateTime scrollMinDateTime = getScrollMinDateTime(firstDateTime, unitList[i].TimeSpan);
                    Division division = new Division();
                    division.WindowRangeCount = unitList[i].DivCount;
                    division.DivUnit = unitList[i].TimeSpan.TotalHours;
                    division.DivUnitString = unitList[i].UnitString;
                    // One step more than fits in the input, so ScrollMax always passes it: with 12
                    // hours the 1 hour unit gives 12 + 1 = 13 steps and ScrollMax 13, the 30 min
                    // unit 25 steps and 12.5.
                    division.ScrollMaxCount = (int)(inputMaxHours / division.DivUnit) + 1;
                    // Zero or negative, since the aligned start is never after firstDateTime.
                    division.ScrollMin = (scrollMinDateTime - firstDateTime).TotalHours;
                    division.ScrollMax = division.DivUnit * (double)division.ScrollMaxCount;
                    // Drop units too coarse to fill a window of ten steps; with 12 hours the 2
                    // hour unit gives 7 steps and is skipped.
                    if (division.WindowRangeCount > division.ScrollMaxCount)
                    {
                        continue;
                    }
                    nowDivList.Add(division);
                    // Keep the smallest ScrollMax as the reuse limit, so any later input past it
                    // forces a rebuild.
                    if (division.ScrollMax < limitedHours)
                    {
                        limitedHours = division.ScrollMax;
                    }
                }
                // When every unit was dropped the empty list is still returned, and the limit 0
                // makes the next positive input rebuild.
                if (nowDivList.Count == 0) limitedHours = 0;
                return nowDivList;
            }
        }

        /// <summary>
        /// Returns the latest multiple of unit, counted from the start of the enclosing minute,
        /// hour or day (picked by the unit's size), that is not after firstDateTime; at 10:07:43 a
        /// 5 sec unit gives 10:07:40, 2 min gives 10:06:00 and 4 hour gives 08:00:00.
        /// </summary>
        private DateTime getScrollMinDateTime(DateTime firstDateTime, TimeSpan unit)
        {
            DateTime result = default(DateTime);
            TimeSpan oneMinute = new TimeSpan(0, 1, 0);
            TimeSpan oneHour = new TimeSpan(1, 0, 0);
            TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
            if (unit < oneMinute)
            {
                DateTime minuteStart = firstDateTime - new TimeSpan(0, 0, firstDateTime.Second);
                TimeSpan offset = new TimeSpan(0, 0, 0);
                while (true)
                {
                    // Offset 0 always passes, so result is set at least once and the loop ends at
                    // the first offset past firstDateTime.
                    if (minuteStart + offset <= firstDateTime)
                    {
                        result = minuteStart + offset;
                        offset += unit;
                        continue;
                    }
                    return result;
                }
            }
            if (unit < oneHour)
            {
                DateTime hourStart = firstDateTime - new TimeSpan(0, firstDateTime.Minute, firstDateTime.Second);
                TimeSpan offset = new TimeSpan(0, 0, 0);
                while (true)
                {
                    if (hourStart + offset <= firstDateTime)
                    {
                        result = hourStart + offset;
                        offset += unit;
                        continue;
                    }
                    return result;
                }
            }
            if (unit < oneDay)
            {
                DateTime dayStart = firstDateTime - new TimeSpan(firstDateTime.Hour, firstDateTime.Minute, firstDateTime.Second);
                TimeSpan offset = new TimeSpan(0, 0, 0);
                while (true)
                {
                    if (dayStart + offset <= firstDateTime)
                    {
                        result = dayStart + offset;
                        offset += unit;
                        continue;
                    }
                    return result;
                }
            }
            // The 1 day and 2 day units both start at midnight of firstDateTime's day.
            return firstDateTime - new TimeSpan(firstDateTime.Hour, firstDateTime.Minute, firstDateTime.Second);
        }
    }
}
