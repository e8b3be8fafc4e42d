/*
 * Holds one graph channel's data points, split into sub-graphs, and turns them into pixel
 * polylines for a GDI+ surface. Input arrives through AddInputData or AddInputList, and each value
 * also updates the input range of the two axis grids. NextSubGraph starts a new list, so later
 * points form a separate line. ConstructPaintPoints must run after GraphDisplaySize and the grid
 * windows are set, and before PaintGraph can draw anything; it maps each point through the grids'
 * linear or log window. A click picks the nearest pixel point, keeps it highlighted across
 * rebuilds and reports its value through the registered delegate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;

using Model;

namespace GraphLib
{
    /// <summary>
    /// Receives the selected point as data values, already converted back from its pixel position.
    /// </summary>
    public delegate void ShowSelectedPointDelegate(float x, float y);
    public delegate void ShowSelectedPointDelegate_old(int index, int subIndex);

    public class GraphChPainter : IGraphChPainter, INoticedClickPoint
    {
        /// <summary>
        /// Shared by all instances and used only to pick pen colours.
        /// </summary>
        static Random random = new Random();

        internal int Index;
        internal GridPainter GridX;
        internal GridPainter GridY;
        public bool IsDrawGraph { get; set; }
        public Pen GraphPen { get; set; }

        /// <summary>
        /// One point list per sub-graph; subIndex selects the list that receives new input.
        /// </summary>
        private List<List<PointF>> inputData;
        /// <summary>
        /// Pixel polylines per sub-graph, built by ConstructPaintPoints; it stays null until the
        /// first build, which PaintGraph checks for.
        /// </summary>
        private List<Point[]> paintPointsList;
        /// <summary>
        /// A 2 by 2 pixel box marking the selected point; it stays the default empty rectangle at
        /// the origin until a selection can be placed.
        /// </summary>
        private Rectangle selectedPointRectangle;
        /// <summary>
        /// Pixel size of the drawing area, used by every value-to-pixel conversion; it must be set
        /// before ConstructPaintPoints runs.
        /// </summary>
        internal Size GraphDisplaySize {get; set;}
        /// <summary>
        /// Starts at -1 so that the first CreateNewSubGraph moves it to 0.
        /// </summary>
        private int subIndex = -1;

        /// <summary>
        /// These index into paintPointsList, not inputData, so they name a filtered pixel point
        /// rather than an input sample.
        /// </summary>
        private int selectedSubIndex;
        private int selectedIndex;

        private ShowSelectedPointDelegate showSelectedPoint = null;


        internal GraphChPainter(int graphIndex, GridPainter x, GridPainter y)
        {
            Index = graphIndex;
            GridX = x;
            GridY = y;

            IsDrawGraph = true;

            GraphPen = createRandomColorPen();

            inputData = new List<List<PointF>>();
            // With this seed list, CreateNewSubGraph adds a second list and moves subIndex to 0,
            // so input goes to the first list, and ConstructPaintPoints, which walks lists 0
            // through subIndex, draws only that list until NextSubGraph is called.
            inputData.Add(new List<PointF>());
            CreateNewSubGraph();
        }

        /// <summary>
        /// ランダム色のペンを取得
        /// </summary>
        /// <returns></returns>
        private Pen createRandomColorPen()
        {
            int red = 0;
            int green = 0;
            int blue = 0;
            // Picks which two of the three channels get a random value; the third stays 0.
            // Next(0xFF) yields 0 to 254, so case 1 with draws of 120 and 40 gives RGB(0,120,40).
            int channelPair = random.Next(3);
            switch (channelPair)
            {
                case 0:
                    red = random.Next(0xFF);
                    green = random.Next(0xFF);
                    break;
                case 1:
                    green = random.Next(0xFF);
                    blue = random.Next(0xFF);
                    break;
                case 2:
                    blue = random.Next(0xFF);
                    red = random.Next(0xFF);
                    break;
            }

            return new System.Drawing.Pen(Color.FromArgb(red, green, blue), 1.0f);
        }


        /// <summary>
        /// 入力値の追加
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        void IGraphChPainter.AddInputData(float x, float y)
        {
            // The point goes to the current sub-graph without the NaN and negative-infinity filter
            // that AddInputList applies, and each coordinate also updates its grid's input range.
            inputData[subIndex].Add(new PointF(x, y));

            GridX.UpdateInputRange(x);
            GridY.UpdateInputRange(y);
        }

        /// <summary>
        /// 入力値の追加
        /// </summary>
        /// <param name="all"></param>
        void IGraphChPainter.AddInputList(List<PointF> all)
        {
            // Both grids' auto-range flags are saved, forced off for the batch and restored
            // afterwards, so the caller's setting survives the call.
            var preAutoRangeX = GridX.IsAutoRange;
            var preAutoRangeY = GridY.IsAutoRange;

            GridX.IsAutoRange = false;
            GridY.IsAutoRange = false;

            foreach (var cpt in all)
            {
                // A point is dropped when either coordinate is NaN or negative infinity; positive
                // infinity is not filtered here.
                if (float.IsNaN(cpt.X) || float.IsNegativeInfinity(cpt.X))
                {
                }
                else
                if (float.IsNaN(cpt.Y) || float.IsNegativeInfinity(cpt.Y))
                {
                }
                else
                {
                    inputData[subIndex].Add(cpt);

                    GridX.UpdateInputRange(cpt.X);
                    GridY.UpdateInputRange(cpt.Y);
                }
            }

            GridX.IsAutoRange = preAutoRangeX;
            GridY.IsAutoRange = preAutoRangeY;
        }

        /// <summary>
        /// 入力値のクリア
        /// </summary>
        void IGraphChPainter.ClearInputData()
        {
            // Replaces the whole list and resets subIndex to -1, so CreateNewSubGraph leaves
            // exactly one empty list at index 0.
            inputData = new List<List<PointF>>();
            subIndex = -1;

            CreateNewSubGraph();
        }

        /// <summary>
        /// データリストの追加
        /// </summary>
        public void CreateNewSubGraph()
        {
            // Does the same as NextSubGraph: it appends a list and advances subIndex, so later
            // input starts a new polyline that is not joined to the previous one.
            inputData.Add(new List<PointF>());
            subIndex++;
        }

        /// <summary>
        /// サブグラフの追加
        /// </summary>
        void IGraphChPainter.NextSubGraph()
        {
            inputData.Add(new List<PointF>());
            subIndex++;
        }

        /// <summary>
        /// 描画点リストの作成
        /// </summary>
        internal void ConstructPaintPoints()
        {
            // Used only to time the build for the debug output.
            var sw = Stopwatch.StartNew();
            paintPointsList = new List<Point[]>();
            for (int i = 0; i <= subIndex; i++)
            {
                // Placeholder arrays sized to the input; each slot is replaced by the filtered
                // points at the end of its pass.
                paintPointsList.Add(new Point[inputData[i].Count]);
            }

            for (int s = 0; s <= subIndex; s++)
            {
                var resultPoints = new List<Point>();
                // Starts at (-1,-1), so the first in-window point is stored unless it maps exactly
                // to that pixel.
                var preReflectPoint = new Point(-1, -1);
                var prePoint = new PointF(0, 0);
                bool isPrevPointSkipped = false;

                for (int i = 0; i < inputData[s].Count; i++)
                {
                    var pt = inputData[s][i];
                    var x = pt.X;
                    var y = pt.Y;

                    // Points outside either window are not drawn but are remembered, so the
                    // segment coming back into the window can start from them.
                    if (x < GridX.GridRange.WindowMin || GridX.GridRange.WindowMax < x
                        || y < GridY.GridRange.WindowMin || GridY.GridRange.WindowMax < y)
                    {
                        prePoint = new PointF(x, y);
                        if (isPrevPointSkipped == false)
                        {
                            isPrevPointSkipped = true;
                        }
                        continue;
                    }

                    // On re-entry the last outside point is converted too and put first, so the
                    // line runs in from it instead of starting at the first inside point; the
                    // segment that leaves the window is not added, only the one coming back.
                    if (isPrevPointSkipped)
                    {
                        isPrevPointSkipped = false;
                        var preReflectPointOut = new Point
                        {
                            X = convertValueToX(GraphDisplaySize.Width, 0, prePoint.X),
                            Y = convertValueToY(GraphDisplaySize.Height, 0, prePoint.Y)
                        };
                        // Pixel values equal to int.MaxValue or int.MinValue are treated as
                        // unusable and left out.
                        if (preReflectPointOut.X != int.MaxValue
                            && preReflectPointOut.X != int.MinValue
                            && preReflectPointOut.Y != int.MaxValue
                            && preReflectPointOut.Y != int.MinValue)
                        {
                            resultPoints.Add(preReflectPointOut);
                        }
                    }

                    var reflectPointOut = new Point
                    {
                        X = convertValueToX(GraphDisplaySize.Width, 0, x),
                        Y = convertValueToY(GraphDisplaySize.Height, 0, y)
                    };

                    // An unusable pixel for an inside point is handled like an outside point, so
                    // the next good point is again preceded by the stored prePoint.
                    if (reflectPointOut.X == int.MaxValue
                        || reflectPointOut.X == int.MinValue
                        || reflectPointOut.Y == int.MaxValue
                        || reflectPointOut.Y == int.MinValue)
                    {
                        isPrevPointSkipped = true;
                        continue;
                    }

                    // Consecutive points landing on the same pixel are stored once; two samples
                    // that both map to (10, 20) give a single entry.
                    if (reflectPointOut != preReflectPoint)
                    {
                        resultPoints.Add(reflectPointOut);
                    }

                    preReflectPoint = reflectPointOut;
                }
                paintPointsList[s] = resultPoints.ToArray();

                MyDebug.GuiGraph.WriteLine("　　描画点数：" + resultPoints.Count.ToString());
            }
            sw.Stop();
            MyDebug.GuiGraph.WriteLine("GraphChPainter.ConstructPaintPoints \t" + sw.ElapsedMilliseconds.ToString() + "[msec]");

            // Re-places the selection box, because the pixel positions it refers to may have
            // changed.
            createSelectedPointRectangle();
        }

        /// <summary>
        /// The origin is added after scaling, and the callers here always pass 0. Linear example:
        /// width 400, window 0 to 100 and value 25 give 400*25/100 = 100.
        /// </summary>
        private int convertValueToX(int width, int originX, double value)
        {
            if (GridX.IsLinearScale)
            {

                return (int)(((double)width) * (value - GridX.GridRange.WindowMin) / (GridX.GridRange.WindowMax - GridX.GridRange.WindowMin) + (double)originX);
            }
            else
            {
                // In log scale, values below ScrollMin return -1, one pixel left of the drawing
                // area.
                if (value < GridX.GridRange.ScrollMin)
                {
                    return -1;
                }
                else
                {

                    // Log example: width 300, window 1 to 1000 and value 10 give 300*(1-0)/(3-0) =
                    // 100.
                    return (int)(((double)width) * (Math.Log10(value) - Math.Log10(GridX.GridRange.WindowMin)) / (Math.Log10(GridX.GridRange.WindowMax) - Math.Log10(GridX.GridRange.WindowMin)) + (double)originX);
                }
            }
        }
        private int convertValueToY(int height, int originY, double value)
        {
            if (GridY.IsLinearScale)
            {
                // Y is flipped because screen rows grow downwards: height 200, window 0 to 10 and
                // value 2.5 give 200*(1-0.25) = 150.
                return (int)(((double)height) * (1.0d - (value - GridY.GridRange.WindowMin) / (GridY.GridRange.WindowMax - GridY.GridRange.WindowMin)) + (double)originY);
            }
            else
            {
                if (value < GridY.GridRange.ScrollMin)
                {
                    // In log scale, values below ScrollMin return height+1, one row under the
                    // bottom edge.
                    return height + 1;
                }
                else
                {

                    return (int)(((double)height) * (1.0d - (Math.Log10(value) - Math.Log10(GridY.GridRange.WindowMin)) / (Math.Log10(GridY.GridRange.WindowMax) - Math.Log10(GridY.GridRange.WindowMin))) + (double)originY);
                }
            }
        }

        /// <summary>
        /// グラフの描画
        /// </summary>
        /// <param name="g"></param>
        internal void PaintGraph(Graphics g)
        {
            try
            {
                // Nothing is drawn until ConstructPaintPoints has built the list.
                if (this.paintPointsList == null)
                { return; }

                if (IsDrawGraph)
                {
                    foreach (var pt in this.paintPointsList)
                    {
                        // Graphics.DrawLines needs at least two points, so empty and single-point
                        // sub-graphs are skipped.
                        if (pt.Length < 2)
                            continue;
                        g.DrawLines(this.GraphPen, pt);
                    }
                    // The selection box is drawn even before any click, at its default position.
                    g.DrawRectangle(Pens.Blue, this.selectedPointRectangle);
                }
            }
            catch (Exception ex)
            {
                // Drawing errors are written to debug output and go no further than this method.
                Debug.Write(ex.Message);
            }
        }
        internal void Dispose()
        {
        }

        /// <summary>
        /// 選択した点の通知
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        void INoticedClickPoint.NoticedClickPoint(int x, int y)
        {
            // A brute-force nearest-point search in pixel space over every sub-graph; the strict
            // less-than keeps the first point found when two are equally close.
            var minLength = double.MaxValue;
            for (int i = 0; i < paintPointsList.Count; i++)
            {
                for (int j = 0; j < paintPointsList[i].Length; j++)
                {
                    var x0 = paintPointsList[i][j].X;
                    var y0 = paintPointsList[i][j].Y;

                    var d = Math.Sqrt(Math.Pow(x0 - x, 2) + Math.Pow(y0 - y, 2));

                    if (d < minLength)
                    {
                        minLength = d;
                        this.selectedSubIndex = i;
                        this.selectedIndex = j;
                    }
                }
            }

            // If no point was found, the previous selection indices remain, and these checks stop
            // indices that no longer fit the current lists.
            if (this.selectedSubIndex >= paintPointsList.Count)
                return;
            if (this.selectedIndex >= paintPointsList[this.selectedSubIndex].Length)
                return;

            // The reported value is the pixel position converted back through the grids, so it
            // carries pixel rounding rather than the exact input sample.
            var originalX = (float)GridX.ConvertXToValue(GraphDisplaySize.Width, 0, paintPointsList[this.selectedSubIndex][this.selectedIndex].X);
            var originalY = (float)GridY.ConvertYToValue(GraphDisplaySize.Height, 0, paintPointsList[this.selectedSubIndex][this.selectedIndex].Y);

            createSelectedPointRectangle();

            // The callback is optional and is set through SetShowSelectedPointDelegate.
            if (this.showSelectedPoint != null)
            {
                this.showSelectedPoint(originalX, originalY);
            }
        }

        private void createSelectedPointRectangle()
        {
            // Keeps the previous rectangle when the selection indices do not fit the current
            // lists, for example after a rebuild with fewer points.
            if (this.paintPointsList == null)
                return;
            if (this.paintPointsList.Count <= this.selectedSubIndex)
                return;
            if (this.paintPointsList[this.selectedSubIndex] == null)
                return;
            if (this.paintPointsList[this.selectedSubIndex].Length <= this.selectedIndex)
                return;

            int s = 2;
            // The point is the box's top-left corner, so the 2 pixel box sits right of and below
            // it.
            this.selectedPointRectangle = new Rectangle(this.paintPointsList[this.selectedSubIndex][this.selectedIndex].X, this.paintPointsList[this.selectedSubIndex][this.selectedIndex].Y, s, s);
        }

        /// <summary>
        /// P1使用状態、位置の通知
        /// </summary>
        /// <param name="isEnable"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        void INoticedClickPoint.NoticedP1(bool isEnable, int x, int y)
        {

        }
        /// <summary>
        /// P2使用状態、位置の通知
        /// </summary>
        /// <param name="isEnable"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        void INoticedClickPoint.NoticedP2(bool isEnable, int x, int y)
        {

        }

        void IGraphChPainter.SetShowSelectedPointDelegate(ShowSelectedPointDelegate del)
        {
            // Replaces any earlier delegate; passing null turns reporting off.
            this.showSelectedPoint = del;
        }
    }
}
