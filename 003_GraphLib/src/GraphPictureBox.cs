/*
 * Draws a plot area in a WinForms picture box and turns left-button drags into a value-space
 * selection that can be zoomed into. ConstructPaintPoint, called back through
 * IGraphPictureBoxPaiter, rebuilds the grid and sub-grid lines. OnPaint then draws the selection,
 * the grids, the zero axes and every channel painter's graph. The mouse handlers move a
 * three-state machine (Idle, KeepDown, Selected), store the drag ends as values on the X1, Y1, Y2
 * and Y3 axes, and pass the pixel points to registered listeners. Initialize must run before any
 * mouse or paint event, because those handlers read contents and noticedList.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace GraphLib
{
    internal class GraphPictureBox : PictureBox, IGraphPictureBoxPaiter
    {
        /// <summary>
        /// Current drag state; mouse handlers, the context menu and OnPaint all branch on it.
        /// </summary>
        private MouseState mouseState;
        private GraphContents contents;

        /// <summary>
        /// Main grid segments as two-point arrays in client pixels; stays null until
        /// ConstructPaintPoint first runs, and OnPaint draws nothing while it is null.
        /// </summary>
        private List<Point[]> gridLines;
        private List<Point[]> subGridLines;

        public GraphPictureBox()
        {
            this.mouseState = MouseState.Idle;
            this.Cursor = Cursors.Cross;
            this.initializeMenu();
        }
        /// <summary>
        /// Registers this control as the contents' painter so contents can trigger
        /// ConstructPaintPoint, and creates a fresh listener list, dropping any listeners
        /// registered earlier.
        /// </summary>
        public void Initialize(GraphContents contents)
        {
            this.contents = contents;
            contents.GraphPicturePainter = this;
            noticedList = new List<INoticedClickPoint>();
        }
        /// <summary>
        /// Wheel and key input go straight to ScrollZoomController; this control keeps no zoom
        /// state of its own for them.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            ScrollZoomController.OnMouseWheel(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            ScrollZoomController.OnKeyDown(e.KeyCode);
        }
        private void initializeMenu()
        {
            var contextMenu = new ContextMenuStrip();

            // Only in the Selected state are all items enabled; otherwise only item 0, the
            // auto-range item added first below, stays usable, so zooming needs a finished
            // selection.
            contextMenu.Opening += (object sender, System.ComponentModel.CancelEventArgs args) =>
            {
                if (this.mouseState == MouseState.Selected)
                {
                    foreach (var item in contextMenu.Items)
                    {
                        ((ToolStripItem)item).Enabled = true;
                    }
                }
                else
                {
                    foreach (var item in contextMenu.Items)
                    {
                        ((ToolStripItem)item).Enabled = false;
                    }
                    contextMenu.Items[0].Enabled = true;
                }
            };

            var autoRangeItem = new ToolStripMenuItem();
            autoRangeItem.Text = "全軸をオートレンジに設定する";
            // Switches every grid painter to auto range and repaints; unlike the zoom item, it
            // does not call ConstructPaintPoints itself.
            autoRangeItem.Click += (object sender, EventArgs args) =>
            {
                foreach (var painter in this.contents.GridPainters.Values)
                {
                    painter.IsAutoRange = true;
                }
                this.Refresh();
            };
            contextMenu.Items.Add(autoRangeItem);
            contextMenu.Items.Add(new ToolStripSeparator());

            var zoomSelectionItem = new ToolStripMenuItem();
            zoomSelectionItem.Text = "選択領域を中心に拡大（全軸）";
            // Fits each of the four axes to the stored drag values, ordered so the drag direction
            // does not matter: a drag from X value 8 to 3 gives ManualFit(3, 8). The ranges are
            // set before ConstructPaintPoints so the rebuilt lines use them.
            zoomSelectionItem.Click += (object sender, EventArgs args) =>
            {
                GridPainter p = contents.GridPainters[GridIndex.X1];
                double min = this.fromX1 < this.toX1 ? this.fromX1 : this.toX1;
                double max = this.fromX1 < this.toX1 ? this.toX1 : this.fromX1;
                p.GridRange.ManualFit(min, max);

                p = this.contents.GridPainters[GridIndex.Y1];
                min = this.fromY1 < this.toY1 ? this.fromY1 : this.toY1;
                max = this.fromY1 < this.toY1 ? this.toY1 : this.fromY1;
                p.GridRange.ManualFit(min, max);

                p = this.contents.GridPainters[GridIndex.Y2];
                min = this.fromY2 < this.toY2 ? this.fromY2 : this.toY2;
                max = this.fromY2 < this.toY2 ? this.toY2 : this.fromY2;
                p.GridRange.ManualFit(min, max);

                p = this.contents.GridPainters[GridIndex.Y3];
                min = this.fromY3 < this.toY3 ? this.fromY3 : this.toY3;
                max = this.fromY3 < this.toY3 ? this.toY3 : this.fromY3;
                p.GridRange.ManualFit(min, max);

                this.contents.ConstructPaintPoints();

                this.Refresh();
            };
            contextMenu.Items.Add(zoomSelectionItem);
           
            this.ContextMenuStrip = contextMenu;
        }
        private List<INoticedClickPoint> noticedList;
        public void RegisterNoticedList(INoticedClickPoint noticed)
        {
            this.noticedList.Add(noticed);
        }
        /// <summary>
        /// Drag start and end in axis value units rather than pixels, so GetRectangle can re-derive
        /// the selection in pixels after the axis ranges change.
        /// </summary>
        private double fromX1 = 0;
        private double fromY1 = 0;
        private double fromY2 = 0;
        private double fromY3 = 0;
        private double toY1 = 0;
        private double toX1 = 0;
        private double toY2 = 0;
        private double toY3 = 0;

        /// <summary>
        /// Pixel ends of the drag; OnMouseUp uses them to tell a plain click from a drag.
        /// </summary>
        private Point fromPoint;
        private Point toPoint;
        private Rectangle selectedRectangle;
        private int testPaintNo = 0;
        protected override void OnPaint(PaintEventArgs pe)
        {
            this.testPaintNo++;
            int thisPaintNo = this.testPaintNo;
            Stopwatch sw = Stopwatch.StartNew();

            base.OnPaint(pe);

            if (this.gridLines == null)
            {
                return;
            }
            // The selection is filled before any lines so the grid and graphs draw on top of it.
            if (this.mouseState == MouseState.KeepDown || this.mouseState == MouseState.Selected)
            {
                pe.Graphics.FillRectangle(Brushes.LightSkyBlue, this.selectedRectangle);
            }


            // Sub-grid first, then the main grid, so the darker main lines lie over the light
            // ones.
            if (this.subGridLines != null)
            {
                foreach (var points in this.subGridLines)
                {
                    pe.Graphics.DrawLines(Pens.LightGray, points);
                }
            }
            if (this.gridLines != null)
            {
                foreach (var points in this.gridLines)
                {
                    pe.Graphics.DrawLines(Pens.SlateGray, points);
                }
            }

            //X方向0の線を引く
            int x0 =  this.contents.GridPainters[GridIndex.X1].convertValueToX(this.ClientSize.Width, 0, 0);
            // The zero line is skipped when the conversion yields int.MaxValue or int.MinValue;
            // the Y zero line below follows the same rule.
            if (x0 != int.MaxValue && x0 != int.MinValue)
                pe.Graphics.DrawLine(Pens.Black, x0, 0, x0, this.ClientSize.Height);

            //Y方向0の線を引く
            int y0 = this.contents.GridPainters[GridIndex.Y1].convertValueToY(this.ClientSize.Height, 0, 0);
            if (y0 != int.MaxValue && y0 != int.MinValue)
                pe.Graphics.DrawLine(Pens.Black, 0, y0, this.ClientSize.Width, y0);

            if(this.contents == null)
            {
                return;
            }
            if (this.contents.GraphChPainters == null)
            {
                return;
            }
           
            // Channel graphs are drawn last, above the grid and the zero lines.
            foreach (var item in this.contents.GraphChPainters.Values)
            {
                item.PaintGraph(pe.Graphics);
            }

            sw.Stop();
            // Logs the paint time in milliseconds for performance tracing.
            MyDebug.GuiGraph.WriteLine("GraphPictureBox描画：\t" + sw.ElapsedMilliseconds.ToString() + "[msec]");
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking focus here lets later key presses reach OnKeyDown.
            this.Focus();
            // A left press starts a new drag from any state, which discards a previous selection.
            // Listeners see the click point, P1 on and P2 off.
            if (e.Button == MouseButtons.Left)
            {
                this.mouseState = MouseState.KeepDown;
                this.fromPoint = new Point(e.X, e.Y);
                this.fromX1 = contents.GridPainters[GridIndex.X1].ConvertXToValue(this.ClientSize.Width, 0, e.X);
                this.fromY1 = contents.GridPainters[GridIndex.Y1].ConvertYToValue(this.ClientSize.Height, 0, e.Y);
                this.fromY2 = contents.GridPainters[GridIndex.Y2].ConvertYToValue(this.ClientSize.Height, 0, e.Y);
                this.fromY3 = contents.GridPainters[GridIndex.Y3].ConvertYToValue(this.ClientSize.Height, 0, e.Y);

                foreach(INoticedClickPoint noticed in this.noticedList)
                {
                    noticed.NoticedClickPoint(e.X, e.Y);
                    noticed.NoticedP1(true, e.X, e.Y);
                    noticed.NoticedP2(false, 0, 0);

                }
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                // Only a drag begun by OnMouseDown is finished here; a release in Idle or Selected
                // does nothing.
                if (this.mouseState == MouseState.KeepDown)
                {
                    this.toPoint = new Point(e.X, e.Y);

                    float absx = (float)Math.Abs(this.toPoint.X - this.fromPoint.X);
                    float absy = (float)Math.Abs(this.toPoint.Y - this.fromPoint.Y);
                    // A release at the press pixel counts as a click, not a selection: P2 is
                    // cleared and the state returns to Idle, so the repaint draws no rectangle.
                    if (absx == 0 && absy == 0)
                    {
                        foreach (INoticedClickPoint noticed in this.noticedList)
                        {
                            noticed.NoticedP2(false, 0, 0);
                        }
                        this.mouseState = MouseState.Idle;
                        this.Refresh();
                        return;
                    }
                    // Records the release position on all four axes, which the zoom menu item
                    // later reads.
                    this.toX1 = contents.GridPainters[GridIndex.X1].ConvertXToValue(this.ClientSize.Width, 0, e.X);
                    this.toY1 = contents.GridPainters[GridIndex.Y1].ConvertYToValue(this.ClientSize.Height, 0, e.Y);
                    this.toY2 = contents.GridPainters[GridIndex.Y2].ConvertYToValue(this.ClientSize.Height, 0, e.Y);
                    this.toY3 = contents.GridPainters[GridIndex.Y3].ConvertYToValue(this.ClientSize.Height, 0, e.Y);
                    
                    foreach (INoticedClickPoint noticed in this.noticedList)
                    {
                        noticed.NoticedP2(true, e.X, e.Y);
                    }

                    this.selectedRectangle = this.GetRectangle();
                    this.mouseState = MouseState.Selected;

                    this.Refresh();
                }
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            
            base.OnMouseMove(e);
            // In Idle the end values follow the cursor, and listeners get it as P1 with P2 off,
            // giving a hover readout. In Selected nothing is updated, so the selection stays
            // frozen.
            if (this.mouseState == MouseState.Idle)
            {
                this.toX1 = contents.GridPainters[GridIndex.X1].ConvertXToValue(this.ClientSize.Width, 0, e.X);
                this.toY1 = contents.GridPainters[GridIndex.Y1].ConvertYToValue(this.ClientSize.Height, 0, e.Y);
                this.toY2 = contents.GridPainters[GridIndex.Y2].ConvertYToValue(this.ClientSize.Height, 0, e.Y);
                this.toY3 = contents.GridPainters[GridIndex.Y3].ConvertYToValue(this.ClientSize.Height, 0, e.Y);

                foreach (INoticedClickPoint noticed in this.noticedList)
                {
                    noticed.NoticedP1(true, e.X, e.Y);
                    noticed.NoticedP2(false, 0, 0);
                }
            }
            else if (this.mouseState == MouseState.KeepDown)
            {
                this.toPoint = new Point(e.X, e.Y);
                this.toX1 = contents.GridPainters[GridIndex.X1].ConvertXToValue(this.ClientSize.Width, 0, e.X);
                this.toY1 = contents.GridPainters[GridIndex.Y1].ConvertYToValue(this.ClientSize.Height, 0, e.Y);
                this.toY2 = contents.GridPainters[GridIndex.Y2].ConvertYToValue(this.ClientSize.Height, 0, e.Y);
                this.toY3 = contents.GridPainters[GridIndex.Y3].ConvertYToValue(this.ClientSize.Height, 0, e.Y);
                
                foreach (INoticedClickPoint noticed in this.noticedList)
                {
                    noticed.NoticedP2(true, e.X, e.Y);
                }
                this.selectedRectangle = this.GetRectangle();
                this.Refresh();
            }
        }
        /// <summary>
        /// Maps the stored start and end values back to pixels through the X1 and Y1 axes only; Y2
        /// and Y3 affect zooming but not the drawn rectangle. If any of the four values fails
        /// IsValid, all four are reset to 1, which gives a zero-size rectangle.
        /// </summary>
        private Rectangle GetRectangle()
        {
            if (!GraphLibUtility.IsValid(this.fromX1) || !GraphLibUtility.IsValid(this.toX1) || !GraphLibUtility.IsValid(this.fromY1) || !GraphLibUtility.IsValid(this.toY1))
            {
                this.fromX1 = 1;
                this.toX1 = 1;
                this.fromY1 = 1;
                this.toY1 = 1;

            }
            int x1 = contents.GridPainters[GridIndex.X1].convertValueToX(this.ClientSize.Width, 0, this.fromX1);
            int x2 = contents.GridPainters[GridIndex.X1].convertValueToX(this.ClientSize.Width, 0, this.toX1);

            int y1 = contents.GridPainters[GridIndex.Y1].convertValueToY(this.ClientSize.Height, 0, this.fromY1);
            int y2 = contents.GridPainters[GridIndex.Y1].convertValueToY(this.ClientSize.Height, 0, this.toY1);
            // Absolute differences and the smaller corner make the rectangle independent of drag
            // direction: x1=120 and x2=40 give left 40, width 80.
            int width = Math.Abs(x1 - x2);
            int height = Math.Abs(y1 - y2);
            int left = x1 < x2 ? x1 : x2;
            int top = y1 < y2 ? y1 : y2;
            return new Rectangle(left, top, width, height);
        }

        void IGraphPictureBoxPaiter.ConstructPaintPoint()
        {
            // Recomputing the rectangle from values keeps the selection on the same data after a
            // zoom or resize; the line lists are then rebuilt from scratch.
            selectedRectangle = this.GetRectangle();
            gridLines = new List<Point[]>();
            subGridLines = new List<Point[]>();
            
            GridRange xrange = this.contents.GridPainters[GridIndex.X1].GridRange;
            int xrangeCount = xrange.WindowRangeCount;
            // A count of 0 would divide by zero below, so ten divisions are used instead.
            if (xrangeCount == 0)
            {
                xrangeCount = 10;
            }
            if (xrange.IsLinearScale)
            {
                // Draws count+1 vertical lines, including both edges. Width 500 with count 4 gives
                // x = 0, 125, 250, 375, 500. The multiply comes before the integer divide, so the
                // last line lands exactly on the width.
                for (int n = 0; n < xrangeCount + 1; n++)
                {
                    Point from = default(Point);
                    Point to = default(Point);
                    from.X = n * this.ClientSize.Width / xrangeCount;
                    from.Y = 0;
                    to.X = from.X;
                    to.Y = this.ClientSize.Height;
                    this.gridLines.Add(new Point[] { from, to });
                }
            }
            else
            {
                // On a log axis, candidates are WindowMin times DivUnit raised to n, for n from
                // -(WindowRangeCount+1) up to WindowRangeCount; this uses the range's own count,
                // not the substituted ten.
                for (int n = -xrange.WindowRangeCount-1; n < xrange.WindowRangeCount + 1; n++)
                {
                    double value = xrange.WindowMin * Math.Pow(xrange.DivUnit, n);

                    string exString = value.ToString("e", System.Globalization.CultureInfo.InvariantCulture);
                    // Guards the three-character Substring below against a shorter formatted
                    // string.
                    if(exString.Length < 3)
                    {
                        continue;
                    }
                    // Keeps only values whose "e" mantissa, rounded to six decimals, begins with
                    // "1.0". 100 gives "1.000000e+002" and is kept; 200 gives "2.000000e+002" and
                    // is skipped.
                    if (exString.Substring(0, 3) != "1.0")
                        continue;

                    Point[] points = new Point[2];
                    int win_x = this.contents.GridPainters[GridIndex.X1].convertValueToX(this.ClientSize.Width, 0, value);
                    // A main line is added only when its pixel position falls inside the client
                    // width.
                    if (win_x >= 0 && win_x <= this.ClientSize.Width)
                    {
                        points[0].X = win_x;
                        points[0].Y = 0;
                        points[1].X = win_x;
                        points[1].Y = this.ClientSize.Height;
                        this.gridLines.Add(points);
                    }

                    // Sub-grid lines sit at 2 to 9 times the kept value, so 100 yields 200 through
                    // 900, each kept only if it falls inside the width.
                    for(int i = 2;i < 10;i++)
                    {
                        double sub_value = value * i;
                        Point[] subPoints = new Point[2];

                        win_x = this.contents.GridPainters[GridIndex.X1].convertValueToX(this.ClientSize.Width, 0, sub_value);
                        if (win_x < 0 || win_x > this.ClientSize.Width)
                            continue;

                        subPoints[0].X = win_x;
                        subPoints[0].Y = 0;
                        subPoints[1].X = win_x;
                        subPoints[1].Y = this.ClientSize.Height;
                        this.subGridLines.Add(subPoints);
                    }
                }
            }

            // Horizontal lines are always evenly spaced over the height, using the Y1 division
            // count and the same zero-to-ten substitution.
            int yrangeCount = this.contents.GridPainters[GridIndex.Y1].GridRange.WindowRangeCount;
            if (yrangeCount == 0)
            {
                yrangeCount = 10;
            }
            for (int n = 0; n < yrangeCount + 1; n++)
            {
                Point from = default(Point);
                Point to = default(Point);
                from.Y = n * this.ClientSize.Height / yrangeCount;
                from.X = 0;
                to.Y = from.Y;
                to.X = this.ClientSize.Width;
                this.gridLines.Add(new Point[] { from, to });
            }
        }

        /// <summary>
        /// A closed set of three shared instances, compared by reference; the private constructor
        /// keeps any other instance from being created.
        /// </summary>
        private class MouseState
        {
            private MouseState()
            {
            }
            public static readonly MouseState Idle = new MouseState();
            public static readonly MouseState KeepDown = new MouseState();
            public static readonly MouseState Selected = new MouseState();
        }
    }
}
