/*
 * Public settings of one axis grid: its name, grid line and scale-label drawing, auto or manual
 * range, linear or log scale with a division list for each, and date-time labelling with a start
 * time and value format. It also resets the input range and sets the visible window directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GraphLib
{
    /// <summary>
    /// Turns a numeric value into display text.
    /// </summary>
    public delegate string ConvertValueToStringDelegate(double value);
    public interface IGridPainter
    {
        string Name { get; set; }
        bool IsDrawMainGrid { get; set; }
        bool IsDrawSubGrid { get; set; }

        Brush ScaleBrush { get; set; }
        Font ScaleFont { get; set; }
        Pen MainGridPen { get; set; }
        Pen SubGridPen { get; set; }

        bool IsAutoRange { get; set; }
        bool IsLinearScale { get; set; }
        void SetDivList(List<Division> linear, List<Division> log);

        bool IsDateTimeGrid { get; set; }
        void SetFirstDateTime(DateTime first);
        string ValueFormat { get; set; }


        void ClearInputRange();
        void SetNewWindowRange(double min, double max);
    }
}
