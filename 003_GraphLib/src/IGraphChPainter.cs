/*
 * Public face of one graph channel: it sets the channel's look and visibility, feeds it points
 * singly, as a filtered list or into a new sub-graph, clears it, and registers the callback that
 * reports a clicked point.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GraphLib
{
    public interface IGraphChPainter
    {
        void SetShowSelectedPointDelegate(ShowSelectedPointDelegate del);

        bool IsDrawGraph { get; set; }
        Pen GraphPen { get; set; }
        void AddInputData(float x, float y);
        void NextSubGraph();
        void AddInputList(List<PointF> all);
        void ClearInputData();
    }
}
