/*
 * Owns the painters of one graph control: grid painters keyed by GridIndex and channel painters
 * keyed by channel number. A channel painter is built from two grids already in GridPainters and
 * registered with the control for clicked-point notices. ConstructPaintPoints copies the display
 * size and margins into the painters. It has each painter rebuild its points in the order picture,
 * channels, grids, logs the time of each stage and then refreshes the control.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using Model;

namespace GraphLib
{
    /// <summary>
    /// 描写条件の保管
    /// </summary>
    internal class GraphContents : IGraphContents
    {
        #region constructor

        internal GraphContents(GraphControl graphControl)
        {
            this.graphControl = graphControl;

            GridPainters = new Dictionary<GridIndex, GridPainter>();
            GraphChPainters = new Dictionary<int, GraphChPainter>();
        }

        #endregion

        #region method

        /// <summary>
        /// Both grids must already be in GridPainters, or the indexer throws KeyNotFoundException;
        /// a graphIndex already in use makes Add throw ArgumentException after the painter is built
        /// but before it is registered.
        /// </summary>
        void IGraphContents.CreateNewGraphCh(int graphIndex, GridIndex x, GridIndex y)
        {
            GraphChPainter graph = new GraphChPainter(graphIndex, GridPainters[x], GridPainters[y]);

            GraphChPainters.Add(graphIndex, graph);
            graphControl.RegisterNoticedClickedPoint(graph);
        }

        IGraphChPainter IGraphContents.GetGraphCh(int ch)
        {
            return GraphChPainters[ch];
        }

        IGridPainter IGraphContents.GetGrid(GridIndex gridIndex)
        {
            return GridPainters[gridIndex];
        }

        /// <summary>
        /// Grid painters are kept and only have their input ranges cleared; channel painters are
        /// disposed and replaced by an empty dictionary, so GetGraphCh fails for every channel
        /// until new ones are created.
        /// </summary>
        void IGraphContents.ClearAllGraphCh()
        {
            if (GridPainters != null)
            {
                foreach (IGridPainter grid in GridPainters.Values)
                {
                    grid.ClearInputRange();
                }
            }

            if(GraphChPainters!=null)
            {
                foreach (GraphChPainter graph in GraphChPainters.Values)
                {
                    graph.Dispose();
                }
            }
            GraphChPainters = new Dictionary<int, GraphChPainter>();
        }

        public void ConstructPaintPoints()
        {
            Stopwatch sw = Stopwatch.StartNew();

            // A picture painter that was never assigned is skipped; the picture is rebuilt first.
            if (GraphPicturePainter != null)
            {
				GraphPicturePainter.ConstructPaintPoint();
            }
            long pictureTime = sw.ElapsedMilliseconds;
            sw.Restart();

            if (GraphChPainters != null)
            {
                foreach (GraphChPainter graph in GraphChPainters.Values)
                {
                    // The size is copied on every rebuild, so a new GraphDisplaySize reaches the
                    // painters only through this method.
                    graph.GraphDisplaySize = GraphDisplaySize;
                    graph.ConstructPaintPoints();
                }
            }
            long graphTime = sw.ElapsedMilliseconds;
            sw.Restart();

            if (GridPainters != null)
            {
                foreach (GridPainter grid in GridPainters.Values)
                {
                    // Grids receive the margins as well as the size, and rebuild after the
                    // channels.
                    grid.GraphDisplaySize = GraphDisplaySize;
                    grid.GraphOriginMarginX = GraphOriginMarginX;
                    grid.GraphOriginMarginY = GraphOriginMarginY;
                    grid.ConstructPaintPoints();
                }
            }
            long gridTime = sw.ElapsedMilliseconds;
            sw.Stop();

            MyDebug.GuiGraph.WriteLine("GraphContents.ConstructPaintPoints()");
            MyDebug.GuiGraph.WriteLine("・GraphPicture\t" + pictureTime + "[msec]");
            MyDebug.GuiGraph.WriteLine("・GraphCh\t" + graphTime + "[msec]");
            MyDebug.GuiGraph.WriteLine("・Grid\t" + gridTime + "[msec]");

            // Repaint only once all three stages hold fresh points.
            graphControl.Refresh();
        }

        #endregion

        #region property

        public IGraphPictureBoxPaiter GraphPicturePainter { get; set; }

        internal Dictionary<GridIndex, GridPainter> GridPainters;

        internal Dictionary<int, GraphChPainter> GraphChPainters;

        public Size GraphDisplaySize { get; set; }

        public int GraphOriginMarginX { get; set; }

        public int GraphOriginMarginY { get; set; }



        private GraphControl graphControl;

        #endregion
    }
}
