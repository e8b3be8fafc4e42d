/*
 * Keeps one axis's visible window and its scrollable extent, both as values and as whole-division
 * counts from ScrollMin, and moves them when the axis is zoomed, scrolled or fitted to incoming
 * data. The active ladder of Division entries, divListNow, is the linear list, the log list, or a
 * list built by DateTimeDivisions, and divListIndex picks the rung in use. ZoomIn and ZoomOut step
 * that index and re-centre the window on the new rung, Scroll shifts the window by whole
 * divisions, and the fit methods choose a rung from a data range. Initialize must run before the
 * other operations, since they index divListNow. ZoomIn, ZoomOut, Scroll, Initialize and linearFit
 * end by asking IGraphContents to rebuild its paint points, so they change the range and the
 * contents redraw from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GraphLib
{
    class GridRange
    {
        /// <summary>
        /// Value bounds of the whole scrollable axis, copied from the active Division; the window
        /// is meant to lie inside them.
        /// </summary>
        double scrollMin;
        double scrollMax;
        /// <summary>
        /// Value bounds currently shown; on the linear scale a count maps to scrollMin + count *
        /// divUnit, on the log scale to scrollMin * divUnit^count.
        /// </summary>
        double windowMin;
        double windowMax;
        /// <summary>
        /// Gap between neighbouring gridlines on the linear scale, or the ratio between them on the
        /// log scale.
        /// </summary>
        double divUnit;
        /// <summary>
        /// Window and scroll positions counted in divisions from scrollMin; every assignment sets
        /// scrollMinCount to 0, so the window counts are offsets within 0..scrollMaxCount.
        /// </summary>
        int scrollMinCount = 0;
        int scrollMaxCount;
        int windowMinCount;
        int windowMaxCount;
        /// <summary>
        /// Active ladder used by zooming; a lower index is a finer division and the last index is
        /// the widest view.
        /// </summary>
        List<Division> divListNow;
        List<Division> divListLinear;
        List<Division> divListLog;
        int divListIndex; // linear Log共通　目盛り番号 一時データ
        /// <summary>
        /// Running extremes of received input, null until the first UpdateInputRange; autoFit does
        /// nothing while either is null.
        /// </summary>
        double? inputMin = null;
        double? inputMax = null;
        bool isAutoRange;
        /// <summary>
        /// Created when FirstDateTime is set, and used whenever date-time mode builds its division
        /// list.
        /// </summary>
        DateTimeDivisions dateTimeDiv;
        bool isDateTimeGrid;
        DateTime firstDateTime;
        bool isLinearScale;
        IGraphContents iGraphContents;

        internal double ScrollMin { get { return scrollMin; } }
        internal double ScrollMax { get { return scrollMax; } }
        internal double WindowMin { get { return windowMin; } }
        internal double WindowMax { get { return windowMax; } }
        internal int ScrollMinCount { get { return scrollMinCount; } }
        internal int ScrollMaxCount { get { return scrollMaxCount; } }
        internal int WindowMinCount { get { return windowMinCount; } }
        internal int WindowMaxCount { get { return windowMaxCount; } }
        internal double DivUnit { get { return divUnit; } }
        internal int WindowRangeCount { get { return windowMaxCount - windowMinCount; } }
        internal double WindowRange { get { return WindowRangeCount * divUnit; } }

        /// <summary>
        /// Setting the scale resets to the widest division of the chosen list with the window at
        /// the start of the scroll range; in date-time mode only the flag is stored.
        /// </summary>
        internal bool IsLinearScale { 
            get { return isLinearScale; }
            set
            {
                isLinearScale = value;
                if (isDateTimeGrid)
                {
                    // divListIndexは、増減の後、ConstructPaintPointsする
                }
                else if (isLinearScale)
                {
                    divListNow = divListLinear;
                    divListIndex = divListNow.Count - 1;
                    windowMinCount = 0;
                    windowMaxCount = divListNow[divListIndex].WindowRangeCount;
                    scrollMinCount = 0;
                    scrollMaxCount = divListNow[divListIndex].ScrollMaxCount;
                    divUnit = divListNow[divListIndex].DivUnit;
                    scrollMin = divListNow[divListIndex].ScrollMin;
                    scrollMax = divListNow[divListIndex].ScrollMax;
                    windowMin = divUnit * windowMinCount + scrollMin;
                    windowMax = divUnit * windowMaxCount + scrollMin;
                    check();
                    iGraphContents.ConstructPaintPoints();
                }
                else
                {
                    divListNow = divListLog;
                    divListIndex = divListNow.Count - 1;
                    windowMinCount = 0;
                    windowMaxCount = divListNow[divListIndex].WindowRangeCount;
                    scrollMinCount = 0;
                    scrollMaxCount = divListNow[divListIndex].ScrollMaxCount;
                    divUnit = divListNow[divListIndex].DivUnit;
                    scrollMin = divListNow[divListIndex].ScrollMin;
                    scrollMax = divListNow[divListIndex].ScrollMax;
                    // Because windowMinCount is 0, windowMin equals scrollMin; with scrollMin 1,
                    // divUnit 10 and a WindowRangeCount of 3 the window runs from 1 to 1000.
                    windowMin = scrollMin * Math.Pow(divUnit, windowMinCount);
                    windowMax = windowMin * Math.Pow(divUnit, windowMaxCount);
                    check();
                    iGraphContents.ConstructPaintPoints();
                }
            }
        }

        /// <summary>
        /// Setting true fits at once to the recorded input; ZoomIn, ZoomOut, Scroll and
        /// SetNewWindowRange set it false, so a view chosen by hand is not replaced by the next
        /// input.
        /// </summary>
        internal bool IsAutoRange
        {
            get { return isAutoRange; }  
            set
            {
                isAutoRange = value;
                if(isAutoRange) autoFit();
            }
        }

        internal GridRange(IGraphContents contents)
        {
            iGraphContents = contents;
        }

        internal string DivUnitString
        {
            get
            {
                // Returns an empty string before Initialize, or when divListIndex is past the end
                // of divListNow.
                if (divListNow != null)
                {
                    if (divListIndex < divListNow.Count)
                    {
                        return divListNow[divListIndex].DivUnitString;
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Both lists must be non-empty; the axis starts on the widest linear division and any
        /// earlier input extremes are dropped.
        /// </summary>
        public void Initialize(List<Division> divListLinear, List<Division> divListLog)
        {
            this.divListLinear = divListLinear;
            this.divListLog = divListLog;
            divListNow = divListLinear;
            divListIndex = divListNow.Count - 1;
            // The setter already indexes divListLinear and calls iGraphContents, so the lists must
            // be stored first and the constructor must have supplied the contents.
            IsLinearScale = true;
            scrollMinCount = 0;
            scrollMaxCount = divListNow[divListIndex].ScrollMaxCount;
            windowMinCount = 0;
            windowMaxCount = divListNow[divListIndex].WindowRangeCount;
            scrollMin = divListNow[divListIndex].ScrollMin;
            scrollMax = divListNow[divListIndex].ScrollMax;
            windowMin = divListNow[divListIndex].ScrollMin;
            windowMax = divListNow[divListIndex].ScrollMin + divListNow[divListIndex].DivUnit * divListNow[divListIndex].WindowRangeCount;
            divUnit = divListNow[divListIndex].DivUnit;
            inputMin = null;
            inputMax = null;
            check();
            iGraphContents.ConstructPaintPoints();
        }

        void check()
        {
            bool isSuccess = true;
            if (0 >= divUnit) isSuccess = false;
            if (scrollMin > windowMin) isSuccess = false;
            if (windowMin + divUnit > windowMax) isSuccess = false;
            if (windowMax > scrollMax) isSuccess = false;
            if (scrollMinCount > windowMinCount) isSuccess = false;
            if (windowMinCount > windowMaxCount) isSuccess = false;
            if (windowMaxCount > scrollMaxCount) isSuccess = false;
        }

        /// <summary>
        /// Moves one rung finer and does nothing at index 0; the new window is computed before the
        /// index changes because the change methods read the old windowMin and windowMax.
        /// </summary>
        public void ZoomIn()
        {
            if (divListIndex <= 0) return;
            if (isLinearScale) changeDivisionLinear(divListNow[divListIndex - 1]);
            else changeDivisionLog(divListNow[divListIndex - 1]);
            divListIndex--;
            IsAutoRange = false;
            check();
            iGraphContents.ConstructPaintPoints();
        }

        public void ZoomOut()
        {
            // Does nothing when already on the widest rung.
            if (divListNow.Count - 1 <= divListIndex) return;
            if (isLinearScale) changeDivisionLinear(divListNow[divListIndex + 1]);
            else changeDivisionLog(divListNow[divListIndex + 1]);
            divListIndex++;
            IsAutoRange = false;
            check();
            iGraphContents.ConstructPaintPoints();
        }

        // 現在の表示領域の中央分割数に、toDivの中で最も近く、toDivの最小表示数を半分ずつ表示するように、計算する
        void changeDivisionLinear(Division toDiv)
        {
            // Arithmetic midpoint of the current window.
            double div_prev_mid = (windowMax - windowMin) / 2 + windowMin;
            // Truncated count of toDiv divisions from its ScrollMin to that midpoint, clamped to
            // 0..ScrollMaxCount.
            int div_mid_count = (int)Math.Max(Math.Min((div_prev_mid - toDiv.ScrollMin) / toDiv.DivUnit, toDiv.ScrollMaxCount), 0);
            int div_mid_count1 = div_mid_count + 1;
            double div_down = div_mid_count * toDiv.DivUnit + toDiv.ScrollMin;
            double div_up = div_mid_count1 * toDiv.DivUnit + toDiv.ScrollMin;
            int mid_count;
            // Picks the nearer gridline, with ties going up; example: window 0..100 gives midpoint
            // 50, and with ScrollMin 0 and DivUnit 20 the count is 2, the gridlines are 40 and 60,
            // the tie picks 3, and a WindowRangeCount of 4 gives counts 1..5, values 20..100.
            if (Math.Abs(div_prev_mid - div_down) < Math.Abs(div_prev_mid - div_up))
            {
                mid_count = div_mid_count;
            }
            else
            {
                mid_count = div_mid_count1;
            }
            int win_min_count = mid_count - toDiv.WindowRangeCount / 2;
            int win_max_count = mid_count + toDiv.WindowRangeCount / 2;
            // A window running past the top is pinned to the end of the scroll range at full
            // width; the lower check runs afterwards, so if WindowRangeCount exceeds
            // ScrollMaxCount the start pin wins.
            if (toDiv.ScrollMaxCount < win_max_count)
            {
                win_max_count = toDiv.ScrollMaxCount;
                win_min_count = toDiv.ScrollMaxCount - toDiv.WindowRangeCount;
            }
            if (win_min_count < 0)
            {
                win_min_count = 0;
                win_max_count = toDiv.WindowRangeCount;
            }
            scrollMinCount = 0;
            scrollMaxCount = toDiv.ScrollMaxCount;
            windowMinCount = win_min_count;
            windowMaxCount = win_max_count;
            scrollMin = toDiv.ScrollMin;
            scrollMax = toDiv.ScrollMax;
            windowMin = win_min_count * toDiv.DivUnit + toDiv.ScrollMin;
            windowMax = win_max_count * toDiv.DivUnit + toDiv.ScrollMin;
            divUnit = toDiv.DivUnit;
        }

        void changeDivisionLog(Division toDiv)
        {
            // Geometric midpoint, equal to sqrt(windowMin * windowMax); a window 1..10000 gives
            // 100.
            double div_prev_mid = Math.Sqrt(windowMax / windowMin) * windowMin;
            int div_mid_count = (int)(Math.Log10(div_prev_mid) / Math.Log10(toDiv.DivUnit));
            // Count as log base DivUnit of midpoint / ScrollMin, truncated; midpoint 100,
            // ScrollMin 1 and DivUnit 10 give 2.
            div_mid_count = (int)(Math.Log10(div_prev_mid / toDiv.ScrollMin) / Math.Log10(toDiv.DivUnit));
            int div_mid_count1 = div_mid_count + 1;
            double div_bottom = Math.Pow(toDiv.DivUnit, div_mid_count) * toDiv.ScrollMin;
            double div_top = Math.Pow(toDiv.DivUnit, div_mid_count1) * toDiv.ScrollMin;
            int mid_count;
            // The nearer gridline is judged by ratio, which matches log spacing; ties go to the
            // upper one.
            if (div_prev_mid / div_bottom < (div_top / div_prev_mid))
            {
                mid_count = div_mid_count;
            }
            else
            {
                mid_count = div_mid_count1;
            }
            int win_min_count = mid_count - toDiv.WindowRangeCount / 2;
            int win_max_count;
            if (0 == toDiv.WindowRangeCount % 2)
            {
                win_max_count = mid_count + toDiv.WindowRangeCount / 2;
            }
            else
            {
                win_max_count = mid_count + toDiv.WindowRangeCount / 2 + 1;    // 表示数が奇数なら半分に端数が出る分、多めに表示する　<= の方は%2なしで、無理矢理等号になるので多めに表示か
            }
            // Only a WindowRangeCount of 0 makes the two ends equal; the window is then widened to
            // one division.
            if (win_min_count == win_max_count)
            {
                win_max_count = win_min_count + 1;
            }
            if (toDiv.ScrollMaxCount < win_max_count)
            {
                win_max_count = toDiv.ScrollMaxCount;
                win_min_count = toDiv.ScrollMaxCount - toDiv.WindowRangeCount;
            }
            if (win_min_count < 0)
            {
                win_min_count = 0;
                win_max_count = toDiv.WindowRangeCount;
            }

            scrollMinCount = 0;
            scrollMaxCount = toDiv.ScrollMaxCount;
            windowMinCount = win_min_count;
            windowMaxCount = win_max_count;
            scrollMin = toDiv.ScrollMin;
            scrollMax = toDiv.ScrollMax;
            // Ends are converted back to values as ScrollMin times DivUnit raised to the count.
            windowMin = Math.Pow(toDiv.DivUnit, win_min_count) * toDiv.ScrollMin;
            windowMax = Math.Pow(toDiv.DivUnit, win_max_count) * toDiv.ScrollMin;
            divUnit = toDiv.DivUnit;
        }

        /// <summary>
        /// changeCount is in divisions, positive toward larger values. A move that would pass
        /// either end pins the window to that end at the current division's full width instead of
        /// moving partway; e.g. linear with scrollMaxCount 50, window 44..48 and changeCount 5
        /// gives 46..50.
        /// </summary>
        public void Scroll(int changeCount)
        {
            if (0 == changeCount) return;
            if (isLinearScale)
            {
                if (scrollMaxCount < windowMaxCount + changeCount)
                {
                    windowMaxCount = scrollMaxCount;
                    windowMinCount = scrollMaxCount - divListNow[divListIndex].WindowRangeCount;
                    windowMin = windowMinCount * divUnit + scrollMin;
                    windowMax = windowMaxCount * divUnit + scrollMin;
                }
                else if (windowMinCount + changeCount < scrollMinCount)
                {
                    windowMinCount = scrollMinCount;
                    windowMaxCount = divListNow[divListIndex].WindowRangeCount + scrollMinCount;
                    windowMin = windowMinCount * divUnit + scrollMin;
                    windowMax = windowMaxCount * divUnit + scrollMin;
                }
                else
                {
                    windowMinCount += changeCount;
                    windowMaxCount += changeCount;
                    // Shifting by whole divisions lets the values move by the same step instead of
                    // being recomputed from the counts.
                    windowMin += changeCount * divUnit;
                    windowMax += changeCount * divUnit;
                }
            }
            else
            {
                if (scrollMaxCount < windowMaxCount + changeCount)
                {
                    windowMaxCount = scrollMaxCount;
                    windowMinCount = scrollMaxCount - divListNow[divListIndex].WindowRangeCount;
                    windowMin = scrollMin * Math.Pow(divUnit, windowMinCount);
                    windowMax = scrollMin * Math.Pow(divUnit, windowMaxCount);
                }
                else if (windowMinCount + changeCount < scrollMinCount)
                {
                    windowMinCount = scrollMinCount;
                    windowMaxCount = divListNow[divListIndex].WindowRangeCount + scrollMinCount;
                    windowMin = scrollMin * Math.Pow(divUnit, windowMinCount);
                    windowMax = scrollMin * Math.Pow(divUnit, windowMaxCount);
                }
                else
                {
                    windowMinCount += changeCount;
                    windowMaxCount += changeCount;
                    // On the log scale a shift of n divisions multiplies both ends by divUnit^n;
                    // divUnit 10 and n = -1 divide them by 10.
                    windowMin *= Math.Pow(divUnit, changeCount);
                    windowMax *= Math.Pow(divUnit, changeCount);
                }
            }
            IsAutoRange = false;
            check();
            iGraphContents.ConstructPaintPoints();
        }

        /// <summary>
        /// Fits only on the linear scale, which date-time mode also uses; on the log scale the
        /// window is left as it is.
        /// </summary>
        void autoFit()
        {
            if(null == inputMax) return;
            if(null == inputMin) return;
            if (isLinearScale)
            {
                linearFit((double)inputMin, (double)inputMax);
            }
        }

        /// <summary>
        /// Chooses the first rung whose window span divUnit * count is at least range * (count + 1)
        /// / count, about one spare division of headroom, e.g. range 90 with count 10 needs a span
        /// of 99, so DivUnit 10 passes. The window then starts at the gridline reached from min and
        /// is slid to centre the data.
        /// </summary>
        void linearFit(double min, double max)
        {
            if (min == max) return;     // 初期値ならスルー
            if (min >= max) throw new ArgumentException("入力値エラー:min=" + min + ", max=" + max);
            double range = max - min;
            int i = 0;
            for (; i < divListNow.Count; i++) // toDivの中で最も近くて広いものを探す
            {
                int count = divListNow[i].WindowRangeCount;
                double mag = (count + 1.0) / (double)count;
                if (range * mag <= (divListNow[i].DivUnit * count))
                {
                    break;
                }
            }
            if (i == divListNow.Count) i = divListNow.Count - 1; // 振り切っていたら、最大のものにする
            Division div = divListNow[i];
            // The cast truncates toward zero, which acts as a floor while min is at or above
            // ScrollMin.
            windowMinCount = (int)((min - div.ScrollMin) / div.DivUnit);
            windowMaxCount = windowMinCount + div.WindowRangeCount;
            scrollMinCount = 0;
            scrollMaxCount = div.ScrollMaxCount;
            scrollMin = div.ScrollMin;
            scrollMax = div.ScrollMax;
            windowMin = windowMinCount * div.DivUnit + div.ScrollMin;
            windowMax = windowMaxCount * div.DivUnit + div.ScrollMin;
            divUnit = div.DivUnit;
            divListIndex = i;
            // ここで、windowMinCount, windowMaxCountのどっちかを、diff分+/-してscaleを微調整する
            int minCountMove = 0;
            // Keeps the shift whose window centre lies closest to the data midpoint; if no
            // candidate passes the two tests, minCountMove stays 0.
            double minDiff = double.MaxValue;
            for (int j = -1 * div.WindowRangeCount / 2; j < div.WindowRangeCount / 2; j++)    // 0が中央、広さはWindowRangeCountのままでずらしていく．半分はずらしてもウィンドウ外に余白が見えることになって無駄
            {
                if (windowMax < max + j * div.DivUnit) continue;     // 最大値がウィンドウにぎりぎり収まらないだろ
                if ((min - j * div.DivUnit) < windowMin) continue;   // 最小値がウィンドウにぎりぎり収まらないだろ
                double centerPos = div.DivUnit * (j + windowMinCount + div.WindowRangeCount / 2) + scrollMin;
                double midVal = (max - min) / 2.0 + min;
                double diff = Math.Abs(centerPos - midVal);
                if (diff < minDiff)
                {
                    minDiff = diff;
                    minCountMove = j;
                }
            }
            if (windowMinCount + minCountMove < scrollMinCount) minCountMove = scrollMinCount - windowMinCount;     // 微調整しすぎて、たまに端の表示がホンの少し切れるので、微調整をキャンセルする
            // The same clamp at the top of the scroll range.
            if (scrollMaxCount < windowMaxCount + minCountMove) minCountMove = scrollMaxCount - windowMaxCount;
            windowMinCount += minCountMove;
            windowMaxCount += minCountMove;
            windowMin = windowMinCount * div.DivUnit + div.ScrollMin;
            windowMax = windowMaxCount * div.DivUnit + div.ScrollMin;
            check();
            iGraphContents.ConstructPaintPoints();
        }

        /// <summary>
        /// The first value seeds both extremes as given, before the clamp. Outside date-time mode
        /// later values are clamped to the scroll range, so out-of-range input records as the axis
        /// ends.
        /// </summary>
        internal void UpdateInputRange(float input)
        {
            if (null == inputMax) inputMax = input;
            if (null == inputMin) inputMin = input;
            if (!isDateTimeGrid)
            {
                if (input < scrollMin) input = (float)scrollMin;
                if (scrollMax < input) input = (float)scrollMax;
            }
            if (input < inputMin) inputMin = input;
            if (inputMax < input) inputMax = input;
            if (isDateTimeGrid)
            {
                // Date-time mode rebuilds the division list from the largest input so far, leaving
                // divListIndex unchanged.
                divListNow = dateTimeDiv.CreateDivList((double)inputMax);
            }
            if (IsAutoRange) autoFit(); // irregular input
        }

        /// <summary>
        /// Clears the flag through the field, so the property's auto fit does not run first; min
        /// equal to max changes nothing, min above max throws, and the log scale is left untouched.
        /// </summary>
        internal void ManualFit(double min, double max)
        {
            isAutoRange = false;
            if (isLinearScale)
            {
                if (min < scrollMin) min = scrollMin;
                if (scrollMax < max) max = scrollMax;
                linearFit(min, max);
            }
        }

        internal DateTime FirstDateTime
        {
            get { return firstDateTime; } 
            set 
            { 
                // Each set replaces the date-time division builder, which date-time mode needs
                // before it is switched on.
                firstDateTime = value;
                dateTimeDiv = new DateTimeDivisions(firstDateTime);
            } 
        }

        /// <summary>
        /// Leaving date-time mode returns to the linear list, refitting when auto range is on and
        /// otherwise resetting to its widest division. Entering it builds the list from inputMax,
        /// then fits or resets to the widest entry.
        /// </summary>
        public bool IsDateTimeGrid
        {
            get { return isDateTimeGrid; }
            set 
            { 
                isDateTimeGrid = value;
                if (!isDateTimeGrid)
                {
                    if(null != inputMax && null != inputMax && IsAutoRange)
                    {
                        divListNow = divListLinear;
                        autoFit();
                    }
                    else
                    {
                        divListNow = divListLinear;
                        IsAutoRange = false;
                        divListIndex = divListNow.Count - 1;
                        IsLinearScale = true;
                        scrollMinCount = 0;
                        scrollMaxCount = divListNow[divListIndex].ScrollMaxCount;
                        windowMinCount = 0;
                        windowMaxCount = divListNow[divListIndex].WindowRangeCount;
                        scrollMin = divListNow[divListIndex].ScrollMin;
                        scrollMax = divListNow[divListIndex].ScrollMax;
                        windowMin = divListNow[divListIndex].ScrollMin;
                        windowMax = divListNow[divListIndex].ScrollMin + divListNow[divListIndex].DivUnit * divListNow[divListIndex].WindowRangeCount;
                        divUnit = divListNow[divListIndex].DivUnit;
                    }
                }
                if (isDateTimeGrid)
                {
                    if (null == inputMax)
                    {
                        // Before any input, one second expressed in hours is passed in place of
                        // inputMax.
                        Double hours = new TimeSpan(0, 0, 1).TotalHours;
                        divListNow = dateTimeDiv.CreateDivList(hours);
                    }
                    else
                    {
                        divListNow = dateTimeDiv.CreateDivList((double)inputMax);
                    }
                    if (IsAutoRange)
                    {
                        autoFit();
                    }
                    else
                    {
                        divListIndex = divListNow.Count - 1;
                        IsLinearScale = true;
                        scrollMinCount = 0;
                        scrollMaxCount = divListNow[divListIndex].ScrollMaxCount;
                        windowMinCount = 0;
                        windowMaxCount = divListNow[divListIndex].WindowRangeCount;
                        scrollMin = divListNow[divListIndex].ScrollMin;
                        scrollMax = divListNow[divListIndex].ScrollMax;
                        windowMin = divListNow[divListIndex].ScrollMin;
                        windowMax = divListNow[divListIndex].ScrollMin + divListNow[divListIndex].DivUnit * divListNow[divListIndex].WindowRangeCount;
                        divUnit = divListNow[divListIndex].DivUnit;
                    }
                }
            }
        }

        internal string GetScaleString(double value)
        {
            if (divListNow != null)
            {
                if (divListIndex < divListNow.Count)
                {
                    // Gridline label text comes from the active division; the plain ToString
                    // fallback covers the state before Initialize or an index past the list end.
                    return divListNow[divListIndex].GetScaleString(value);
                }
            }
            return value.ToString();
        }

        internal string GetValueString(double value)
        {
            if (divListNow != null)
            {
                if (divListIndex < divListNow.Count)
                {
                    return divListNow[divListIndex].GetValueString(value);
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// The next UpdateInputRange reseeds both extremes; the window itself is not changed here.
        /// </summary>
        internal void ClearInputRange()
        {
            inputMin = null;
            inputMax = null;
        }

        /// <summary>
        /// Takes max first, then min. Finds the first division, from finest, whose ScrollMin is at
        /// or below min and where a full window starting at the highest gridline at or below min
        /// reaches max; e.g. ScrollMin 0, DivUnit 10 and WindowRangeCount 5 with min 23 and max 61
        /// give counts 2..7, values 20..70.
        /// </summary>
        internal void SetNewWindowRange(double max, double min)
        {
            if (isLinearScale)
            {
                double range = max - min;
                int index;
                int div_count = 0;
                double div_min_on_scroll = 0.0;
                int div_max_count = 0;
                double div_max_on_scroll = 0.0;

                for (index = 0; index < divListNow.Count; index++)
                {
                    if (divListNow[index].ScrollMin <= min)
                    {
                        div_count = divListNow[index].ScrollMaxCount;
                        for (; 0 <= div_count; div_count--)
                        {
                            div_min_on_scroll = div_count * divListNow[index].DivUnit + divListNow[index].ScrollMin;
                            if (div_min_on_scroll <= min) break;
                        }
                        div_max_count = div_count + divListNow[index].WindowRangeCount;
                        div_max_on_scroll = divListNow[index].DivUnit * div_max_count + divListNow[index].ScrollMin;
                        if (max <= div_max_on_scroll) break;
                    }
                }
                // Also raised when no division had a ScrollMin at or below min, since
                // div_max_count then stays 0.
                if (div_max_count == 0 || index == divListNow.Count) throw new ArgumentException("新たな表示窓範囲の指定に失敗");
                divListIndex = index;
                divUnit = divListNow[index].DivUnit;
                scrollMax = divListNow[index].ScrollMax;
                scrollMaxCount = divListNow[index].ScrollMaxCount;
                scrollMin = divListNow[index].ScrollMin;
                windowMin = div_min_on_scroll;
                windowMinCount = div_count;
                windowMax = div_max_on_scroll;
                windowMaxCount = div_max_count;
                IsAutoRange = false;
            }
        }
    }
}
