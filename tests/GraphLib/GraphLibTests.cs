/*
 * Tests the graph parts on a GraphControl made by graph. The X1 grid is given a fine division of
 * 20 counts over 100 and a coarse one of 10 counts. The Y1 grid is given the same divisions, with
 * the fine scroll limited to 25. The tests cover panel layout, range and scroll-bar sync, key
 * scrolling, subgraph points and date-time divisions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GraphLib;
using Xunit;

namespace Tests.GraphLib
{
    // P7 のグラフ部品: GraphControl を作る (FormMain のテストと並行させない)
    [Collection("MainGui")]
    public class GraphLibTests
    {
        /// <summary>
        /// Counts each scroll or zoom command delivered, so a test can check it arrived exactly
        /// once.
        /// </summary>
        private class Receiver : IScrollZoom
        {
            public int Count;
            public void Recieve(ScrollZoomCommand command) { Count++; }
            public void NoticedIsActive(bool isActive) { }
        }

        // 0..100 を 1 刻み 20 目盛と 10 刻み 10 目盛で見る
        private static List<Division> divs(int fineScrollMaxCount = 100) => new List<Division>
        {
            new Division { DivUnit = 1, WindowRangeCount = 20, ScrollMaxCount = fineScrollMaxCount, ScrollMax = fineScrollMaxCount },
            new Division { DivUnit = 10, WindowRangeCount = 10, ScrollMaxCount = 10, ScrollMax = 100 },
        };

        /// <summary>
        /// Turns off design mode and sizes the control before Initialize. Y1's fine division gets a
        /// scroll max of 25, which the scroll-bar test relies on.
        /// </summary>
        private static GraphControl graph(bool y1, out IGraphContents contents)
        {
            GraphControl.IsDesignMode = false;
            var gc = new GraphControl { Size = new Size(935, 517) };
            gc.Initialize(y1, true, true);
            contents = gc.GetIGraphContents();
            contents.GetGrid(GridIndex.X1).SetDivList(divs(), null);
            contents.GetGrid(GridIndex.Y1).SetDivList(divs(25), null);
            return gc;
        }

        [Fact]
        public void P7_Layout_PanelsStayInsideAndNoDebugBoxes()
        {
            using (GraphControl gc = graph(false, out _))
            {
                // Each enabled child's bounds must lie inside the client area. The failure message
                // names the control and its bounds.
                Assert.All(gc.Controls.Cast<Control>().Where(c => c.Enabled), c => Assert.True(gc.ClientRectangle.Contains(c.Bounds), c.Name + c.Bounds));
            }
            using (graph(true, out IGraphContents contents))
            using (var bmp = new Bitmap(150, 400))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                ((GridPainter)contents.GetGrid(GridIndex.Y1)).PaintGrid(g);
                // Scans all 60000 pixels for exact Color.Red after painting the Y1 grid.
                Assert.DoesNotContain(Enumerable.Range(0, 150 * 400), i => bmp.GetPixel(i % 150, i / 150).ToArgb() == Color.Red.ToArgb());
            }
        }

        [Fact]
        public void P7_Range_NewWindowAndZoomReachTheScrollBar()
        {
            using (graph(true, out IGraphContents contents))
            {
                GridRange x = ((GridPainter)contents.GetGrid(GridIndex.X1)).GridRange;
                x.SetNewWindowRange(15, 3);
                // 23 is 3 plus the fine division's WindowRangeCount of 20.
                Assert.Equal(23, x.WindowMaxCount);
                Assert.Equal(20, x.WindowRangeCount);

                // 10 刻みの 0..100 から 1 刻みの 5..25 へ: Value は 0 のまま、Maximum は 9 から 24 に
                var y = (GridPainter)contents.GetGrid(GridIndex.Y1);
                y.GridRange.ZoomIn();
                // Reads the private scrollBar field by reflection. If the field is renamed,
                // GetField returns null and this line throws.
                VScrollBar bar = ((Control)typeof(GridPainter).GetField("scrollBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(y)) as VScrollBar;
                Assert.Equal(0, bar.Value);
                // 24 is the fine division's ScrollMaxCount of 25 minus one, just as 9 is the
                // coarse 10 minus one.
                Assert.Equal(24, bar.Maximum);
            }
        }

        [Fact]
        public void P7_ScrollBarY_OneKeyPressScrollsOnce()
        {
            // Registered for both X and Y so that any route the key takes is counted.
            var receiver = new Receiver();
            using (var form = new Form())
            {
                var bar = new GridScrollBarY();
                form.Controls.Add(bar);
                form.Show();
                bar.Focus();
                ScrollZoomController.RegisterScrollX(receiver);
                ScrollZoomController.RegisterScrollY(receiver);
                // フレームワークと同じく、先に PreProcessMessage、処理されなければ WndProc へ
                var m = Message.Create(bar.Handle, 0x100, (IntPtr)Keys.Up, IntPtr.Zero);
                if (!bar.PreProcessMessage(ref m))
                {
                    typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { m });
                }
                // Drops the receiver from the static controller so it does not stay registered.
                ScrollZoomController.ReleaseScroll(receiver);
            }
            // One key press must reach the receiver only once, whether through PreProcessMessage
            // or WndProc.
            Assert.Equal(1, receiver.Count);
        }

        [Fact]
        public void P7_Graph_SubGraphsAndDateTimeDivisions()
        {
            using (graph(true, out IGraphContents contents))
            {
                // 窓の外で終わるサブグラフの次は、(0,0) からの線を引かない
                contents.CreateNewGraphCh(0, GridIndex.X1, GridIndex.Y1);
                IGraphChPainter ch = contents.GetGraphCh(0);
                // The first subgraph goes from (5,5) to (200,5), beyond the 0..100 window. The
                // second subgraph then has two points.
                ch.AddInputData(5, 5);
                ch.AddInputData(200, 5);
                ch.NextSubGraph();
                ch.AddInputData(5, 5);
                ch.AddInputData(6, 6);
                contents.ConstructPaintPoints();
                // Reads the private paintPointsList by reflection. Index 1 is the second subgraph.
                var points = (List<Point[]>)typeof(GraphChPainter).GetField("paintPointsList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ch);
                Assert.Equal(2, points[1].Length);
            }

            // 最初が 1 秒だけでも、データが 1 時間に延びれば目盛りが出る
            var dt = new DateTimeDivisions(new DateTime(2024, 1, 1));
            // A span of one second, 1/3600, gives no divisions, while 1.0 gives some.
            Assert.Empty(dt.CreateDivList(1.0 / 3600));
            Assert.NotEmpty(dt.CreateDivList(1.0));
        }
    }
}
