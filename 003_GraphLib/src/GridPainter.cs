/*
 * Builds and draws one axis strip of a graph, placed below, left of or right of the plot. The
 * strip holds the tick marks, scale labels, axis line and axis name, plus an overlay for one or
 * two clicked points. ConstructPaintPoints turns the value window held by GridRange into cached
 * point lists, rectangles and strings, and PaintGrid later draws only from that cache, so the
 * cache has to be rebuilt whenever the range or the sizes change. ConstructClickPoint fills a
 * separate set of fields for the click overlay. The convert methods map between values and pixels,
 * using a straight linear scale or a log10 scale.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GraphLib
{
    /// <summary>
    /// Pixel results are cached in fields between calls. PaintGrid pairs mainGridLines,
    /// scaleStrings and scaleStringRects by the same index.
    /// </summary>
    public class GridPainter : IGridPainter
    {
        #region メンバ変数
        ///<summary>
        /// スクロールバーに関与するクラス
        ///</summary>
        private IGridScrollBar scrollBar;

        #region 描画のためのメンバ変数（PointList等）
        ///<summary>
        /// メイングリッドの線分を表す構造体で、それを格納したリスト
        ///</summary>
        private List<Point[]> mainGridLines;
        /// <summary>
        /// Two end points of the axis baseline. The array is allocated once in the constructor and
        /// overwritten in place by each construct method.
        /// </summary>
        private Point[] mainLine;

        ///<summary>
        /// サブグリッドの線分を表す構造体で、それを格納したリスト
        ///</summary>
        private List<Point[]> subGridLines;

        ///<summary>
        /// スケール目盛文字列
        ///</summary>
        private List<string> scaleStrings;

        ///<summary>
        /// スケール目盛文字列を表示する矩形
        ///</summary>
        private List<Rectangle> scaleStringRects;

        ///<summary>
        /// 軸の名称
        ///</summary>
        private string nameString;
        /// <summary>
        /// Rectangle, format and font for the axis name. The bottom strip draws it on one line, and
        /// the side strips draw it vertically in a 30-pixel column.
        /// </summary>
        private Rectangle nameStringRect;
        private StringFormat nameStringFormat;
        private Font nameFont;

        ///<summary>
        /// クリック点
        ///</summary>
        private bool isDrawP1;
        private Point[] p1Line;
        private bool isDrawP2;
        private Rectangle p2Rect;
        private string clickString;
        private Rectangle clickStringRect;
        #endregion //描画のためのメンバ変数（PointList等）

        ///<summary>
        /// グリッドの方向
        ///</summary>
        private GridDisplay.Direction direction;

        ///<summary>
        /// 軸の名称
        ///</summary>
        public string Name { get; set; }

        ///<summary>
        /// 指定・計算された軸スケールクラス
        ///</summary>
        internal GridRange GridRange { get; set; }

        #region 描画のためのメンバ変数（影響無し）
        ///<summary>
        /// グリッドを描画するか
        ///</summary>
        public bool IsDrawMainGrid { get; set; }
        /// <summary>
        /// PaintGrid overwrites this on every paint from IsLinearScale, so a value set from outside
        /// does not last past the next paint.
        /// </summary>
        public bool IsDrawSubGrid { get; set; }

        ///<summary>
        /// グリッドの色
        ///</summary>

        public Brush ScaleBrush { get; set; }

        ///<summary>
        /// 目盛のフォントタイプ
        ///</summary>

        public Font ScaleFont { get; set; }
        /// <summary>
        /// MainGridPen draws both the main ticks and the axis baseline, and SubGridPen draws only
        /// the log sub ticks.
        /// </summary>
        public Pen MainGridPen { get; set; }
        public Pen SubGridPen { get; set; }
        #endregion //描画のためのメンバ変数（影響無し）

        ///<summary>
        /// 自動レンジ指定か
        ///</summary>
        public bool IsAutoRange
        {
            // Forwards to GridRange, so GridRange must exist before this property is read or set.
            get { return GridRange.IsAutoRange; }
            set { GridRange.IsAutoRange = value; }
        }

        ///<summary>
        /// 線形軸か
        ///</summary>
        public bool IsLinearScale
        {
            // Chooses between the linear and the log10 branches in every construct and convert
            // method.
            get { return GridRange.IsLinearScale; }
            set { GridRange.IsLinearScale = value; }
        }

        ///<summary>
        /// 時間軸か
        ///</summary>
        public bool IsDateTimeGrid 
        { 
            // When true, bottom linear labels and bottom single-click text become dates, with the
            // value read as hours after FirstDateTime.
            get { return GridRange.IsDateTimeGrid; }
            set { GridRange.IsDateTimeGrid = value; }
        }

        ///<summary>
        /// アクティブフォーム上でのサイズ
        ///</summary>
        public Size GridDisplaySize { get; set; }
        /// <summary>
        /// グラフ画像上でのサイズ
        /// </summary>
        public Size GraphDisplaySize;
        /// <summary>
        /// グラフ画像左上の座標（アクティブフォーム基準）
        /// </summary>
        public int GraphOriginMarginX, GraphOriginMarginY;
        public string ValueFormat {get;set;}

        #region グリッド描画パラメータ
        /// <summary>
        /// グリッド長さ（メイン）
        /// </summary>
        private int L1;
        /// <summary>
        /// グリッド長さ（サブ）
        /// </summary>
        private int L2;
        /// <summary>
        /// グリッド長さ（テキスト領域余白）
        /// </summary>
        private int L3;
        /// <summary>
        /// グリッド長さ（テキスト領域高（横）or幅（縦））
        /// </summary>
        private int L4;
        /// <summary>
        /// グリッド長さ（テキスト領域幅（横）or高（縦））
        /// </summary>
        private int L5;
        #endregion //グリッド描画パラメータ

        #endregion //メンバ変数

        #region コンストラクタ
        ///<summary>
        /// GridPainterインスタンスを作成するコンストラクタ
        ///</summary>
        ///<param name="contents">グラフの内容</param>
        ///<param name="direction">グリッドの方向</param>
        ///<param name="scrollBar">スクロールバー</param>
        internal GridPainter(GraphContents contents, GridDisplay.Direction direction, IGridScrollBar scrollBar)
        {
            // GridRange is created first because the IsAutoRange assignment below writes through
            // it.
            GridRange = new GridRange(contents);
            this.direction = direction;
            this.scrollBar=scrollBar;

            #region 初期描画パラメータ設定
            // Default drawing settings: main ticks on, black scale text and main pen, dark gray
            // sub pen.
            IsDrawMainGrid = true;
            IsDrawSubGrid = false;

            IsAutoRange = false;

            ScaleFont = SystemFonts.DefaultFont;

            ScaleBrush = Brushes.Black;
            MainGridPen = new Pen(Brushes.Black);
            SubGridPen = new Pen(Brushes.DarkGray);
            #endregion //初期描画パラメータ設定

            #region 描画のためのメンバ変数（関与しない）
            //リスト
            scaleStrings = new List<string>();
            mainGridLines = new List<Point[]>();
            subGridLines = new List<Point[]>();
            mainLine = new Point[2];
            scaleStringRects = new List<Rectangle>();
            p1Line = new Point[2];
            nameStringFormat = new StringFormat();
            // The axis name uses the default font family at 12 points, larger than the scale
            // labels.
            nameFont = new Font(SystemFonts.DefaultFont.Name, 12.0f);
            #endregion //描画のためのメンバ変数（影響無し）
        }
        #endregion

        #region パブリックメソッド

        #region File読み込み
        /// <summary>
        /// Explicit interface member, so it can only be reached through an IGridPainter reference.
        /// It hands the linear and log division lists to GridRange.
        /// </summary>
        void IGridPainter.SetDivList(List<Division> linear, List<Division> log)
        {
            GridRange.Initialize(linear,log);
        }
        #endregion //File読み込み

        /// <summary>
        /// Rebuilds every cached shape for the current range and sizes, and must run before
        /// PaintGrid after anything changes. The scroll bar is updated first when one was supplied,
        /// and a null scrollBar is skipped.
        /// </summary>
        internal void ConstructPaintPoints()
        {
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            if(scrollBar!=null)
            {
                scrollBar.UpdateScrollBar();
            }

            #region グリッド線の長さ
            //グリッド描画位置の決定
            L1 = 10;
            // All lengths are in pixels and are reset on every call. L1 = 10 is the main tick
            // length and the baseline offset, L2 = 5 sets where left-side sub ticks start, L3 = 2
            // is the gap between a tick and its label, L4 = 20 is the bottom label height, and L5
            // = 50 is the side label width.
            L2 = 5;
            L3 = 2;
            L4 = 20;
            L5 = 50;
            #endregion //グリッド線の長さ

            //名前文字列の組み立て
            if (GridRange.IsAutoRange)
            {
                // For example, Name "Voltage" gives "Voltage", two spaces, the unit text from
                // GridRange, then the range-mode suffix.
                nameString = Name + "  " + GridRange.DivUnitString + " （オートレンジ）";
            }
            else
            {
                nameString = Name + "  " + GridRange.DivUnitString + " （マニュアルレンジ）";
            }

            // Any other direction builds nothing, so the lists from the previous call stay as they
            // were.
            switch(direction)
            {
                case GridDisplay.Direction.Bottom:
                    constructPaintPointsForBottom();
                    break;

                case GridDisplay.Direction.Left:
                    constructPaintPointsForLeft();
                    break;

                case GridDisplay.Direction.Right:
                    constructPaintPointsForRight();
                    break;

                default:
                    break;
            }
            sw.Stop();
        }

        /// <summary>
        /// Bottom strip: vertical ticks hang down from y = 0 to y = L1 at the top of the strip,
        /// with labels placed under them.
        /// </summary>
        void constructPaintPointsForBottom()
        {
            // New lists are created instead of clearing the old ones, so any list already handed
            // out keeps its old contents.
            mainGridLines = new List<Point[]>();
            subGridLines = new List<Point[]>();
            scaleStrings = new List<string>();
            scaleStringRects = new List<Rectangle>();

            if (IsLinearScale)
            {
                //メイングリッド線、目盛
                for (int i=0; i<GridRange.WindowRangeCount+1; i++)
                {
                    // Linear ticks sit at WindowMin + i·DivUnit for i = 0 to WindowRangeCount. For
                    // example, WindowMin 0, DivUnit 2 and count 5 give 0, 2, 4, 6, 8 and 10.
                    double val = GridRange.DivUnit*i + GridRange.WindowMin;
                    if(!GridRange.IsDateTimeGrid)
                    {
                        scaleStrings.Add(GridRange.GetScaleString(val));
                    }
                    else
                    {
                        // The value counts hours after FirstDateTime, so 1.5 means one hour thirty
                        // minutes later. The format prints a two-digit year, month and day, then a
                        // line break, then the time.
                        DateTime time = GridRange.FirstDateTime + TimeSpan.FromHours(val);
                        scaleStrings.Add(time.ToString("yy/MM/dd\nHH:mm:ss"));
                    }

                    Point[] mainGridLine = new Point[2];
                    int x1bot = convertValueToX(GraphDisplaySize.Width, GraphOriginMarginX, val);
                    // A tick is kept only when its x lies within the graph's horizontal span, from
                    // GraphOriginMarginX to GraphOriginMarginX + GraphDisplaySize.Width.
                    if (GraphOriginMarginX <= x1bot && !(x1bot > GraphDisplaySize.Width + GraphOriginMarginX))
                    {
                        mainGridLine[0].X = x1bot;
                        mainGridLine[0].Y = 0;
                        mainGridLine[1].X = x1bot;
                        mainGridLine[1].Y = L1;
                        mainGridLines.Add(mainGridLine);

                        int menkakuX = Math.Abs(mainGridLines[i][0].X - mainGridLines[i][1].X);
                        int menkakuY = L4;
                        int xErea = mainGridLines[i][0].X - menkakuX / 2;
                        // The label rectangle is centred on the tick x. Its top sits L1 below
                        // GraphOriginMarginY and it is L4 pixels tall.
                        int yErea = GraphOriginMarginY + L1;
                        scaleStringRects.Add(new Rectangle(xErea, yErea, menkakuX, menkakuY));
                    }
                }
            }
            else
            {
                //メイングリッド線、目盛
                for (int i = -GridRange.WindowRangeCount - 1; i < GridRange.WindowRangeCount + 1; i++)
                {
                    // Log ticks are WindowMin·DivUnit^i for i from −(count+1) up to count. For
                    // example, WindowMin 1, DivUnit 10 and count 3 give 1e-4 up to 1e3.
                    double val = GridRange.WindowMin * Math.Pow(GridRange.DivUnit,i);
                    // The "e" format with invariant culture turns 1000 into "1.000000e+003". The
                    // "1.0" prefix test below keeps values whose mantissa starts at 1.0, so 2000
                    // ("2.000000e+003") is skipped.
                    string exString = val.ToString("e", System.Globalization.CultureInfo.InvariantCulture);

                    // Substring(0, 3) throws on strings shorter than three characters, so those
                    // values are skipped first.
                    if (exString.Length < 3)
                    {
                        continue;
                    }
                    if (exString.Substring(0,3)=="1.0")
                    {
                        // Sub ticks go at 2 to 9 times the decade value, so val 10 gives 20, 30,
                        // …, 90. They get no span check, and values below ScrollMin land at x =
                        // −100.
                        for(int jj=2; jj<=9; jj++)
                        {
                            double unit = val * jj;
                            Point[] subGridLine = new Point[2];
                            subGridLine[0].X = convertValueToX(GraphDisplaySize.Width, GraphOriginMarginX, unit);
                            subGridLine[0].Y = 0;
                            subGridLine[1].X = subGridLine[0].X;
                            subGridLine[1].Y = L1;
                            subGridLines.Add(subGridLine);
                        }

                        Point[] mainGridLine = new Point[2];
                        int x1bot = convertValueToX(GraphDisplaySize.Width, GraphOriginMarginX, val);
                        if (GraphOriginMarginX <= x1bot && !(x1bot > GraphDisplaySize.Width + GraphOriginMarginX))
                        {
                            mainGridLine[0].X = x1bot;
                            mainGridLine[0].Y = 0;
                            mainGridLine[1].X = x1bot;
                            mainGridLine[1].Y = L1;
                            mainGridLines.Add(mainGridLine);

                            // Here the label is added only together with a tick that passed the
                            // span check, so labels and ticks share one index.
                            scaleStrings.Add(GridRange.GetScaleString(val));

                            int menkakuX = Math.Abs(mainGridLines.Last()[0].X - mainGridLines.Last()[1].X);
                            int menkakuY = L4;
                            int xErea = mainGridLines.Last()[0].X - menkakuX / 2;
                            int yErea = GraphOriginMarginY + L1;
                            scaleStringRects.Add(new Rectangle(xErea,yErea, menkakuX, menkakuY));
                        }
                    }
                }
            }

            // The baseline runs along y = L1, the lower ends of the ticks, across the graph width.
            mainLine[0] = new Point(GraphOriginMarginX, L1);
            mainLine[1] = new Point(GraphOriginMarginX + GraphDisplaySize.Width, L1);

            //軸名称の組み立て
            nameStringRect = new Rectangle(0, GridDisplaySize.Height - 31, GridDisplaySize.Width-1, 30);
            // The name fills the bottom 30-pixel band of the strip, with its top at Height − 31.
            // It is centred both ways and kept on one line by NoWrap.
            nameStringFormat.Alignment = StringAlignment.Center;
            nameStringFormat.LineAlignment = StringAlignment.Center;
            nameStringFormat.FormatFlags = StringFormatFlags.NoWrap;
        }

        /// <summary>
        /// Left strip: horizontal ticks run from the right edge inward by L1 pixels toward the
        /// plot, and labels sit further left.
        /// </summary>
        void constructPaintPointsForLeft()
        {
            mainGridLines = new List<Point[]>();
            subGridLines = new List<Point[]>();
            scaleStrings = new List<string>();
            scaleStringRects = new List<Rectangle>();

            if (IsLinearScale)
            {
                //メイングリッド線、目盛
                for (int i = 0; i < GridRange.WindowRangeCount + 1; i++)
                {
                    double val = GridRange.DivUnit * i + GridRange.WindowMin;
                    scaleStrings.Add(GridRange.GetScaleString(val));

                    Point[] mainGridLine = new Point[2];
                    // convertValueToY flips the axis so that larger values sit higher in the
                    // strip.
                    mainGridLine[0].Y = convertValueToY(GraphDisplaySize.Height, GraphOriginMarginY, val);
                    mainGridLine[0].X = GridDisplaySize.Width;
                    mainGridLine[1].Y = mainGridLine[0].Y;
                    mainGridLine[1].X = GridDisplaySize.Width - L1;
                    mainGridLines.Add(mainGridLine);

                    int menkakuX = L5;
                    int menkakuY = Math.Abs(mainGridLines[i][0].Y - mainGridLines[i][1].Y);
                    // The label box ends L1 + L3 pixels from the right edge. For width 100 it
                    // starts at 100 − (10 + 2 + 50) = 38 and ends at 88, two pixels before the
                    // tick end at 90.
                    int xErea = GridDisplaySize.Width - (L1 + L3 + menkakuX);
                    int yErea = mainGridLines[i][1].Y - menkakuY / 2;
                    scaleStringRects.Add(new Rectangle(xErea, yErea, menkakuX, menkakuY));
                }
            }
            else
            {
                for (int i = -GridRange.WindowRangeCount - 1; i < GridRange.WindowRangeCount + 1; i++)
                {
                    // Same decade walk as the bottom log case. Here the label is added for every
                    // value passing the mantissa test, and the main tick gets no span check.
                    double val = GridRange.WindowMin * Math.Pow(GridRange.DivUnit, i);
                    string exString = val.ToString("e", System.Globalization.CultureInfo.InvariantCulture);

                    if (exString.Length < 3)
                    {
                        continue;
                    }
                    if (exString.Substring(0, 3) == "1.0")
                    {
                        // Division.GetLogFormatString picks the numeric format for this value,
                        // which ToString then applies.
                        scaleStrings.Add(val.ToString(Division.GetLogFormatString(val)));
                        for (int jj = 2; jj <= 9; jj++)
                        {
                            double unit = val * jj;
                            Point[] subGridLine = new Point[2];
                            subGridLine[0].Y = convertValueToY(GraphDisplaySize.Height, GraphOriginMarginY, unit);
                            // Sub ticks span from Width − L2 to Width − L1. For width 100 that is
                            // 95 to 90, half the length of a main tick (100 to 90).
                            subGridLine[0].X = GridDisplaySize.Width - L2;
                            subGridLine[1].Y = subGridLine[0].Y;
                            subGridLine[1].X = GridDisplaySize.Width - L1;
                            subGridLines.Add(subGridLine);
                        }

                        Point[] mainGridLine = new Point[2];
                        mainGridLine[0].Y = convertValueToY(GraphDisplaySize.Height, GraphOriginMarginY, val);
                        mainGridLine[0].X = GridDisplaySize.Width;
                        mainGridLine[1].Y = mainGridLine[0].Y;
                        mainGridLine[1].X = GridDisplaySize.Width - L1;
                        mainGridLines.Add(mainGridLine);

                        int menkakuX = L5;
                        int menkakuY = Math.Abs(mainGridLines.Last()[0].Y - mainGridLines.Last()[1].Y);
                        int xErea = GridDisplaySize.Width - (L1 + L3 + menkakuX);
                        int yErea = mainGridLines.Last()[1].Y - menkakuY / 2;
                        scaleStringRects.Add(new Rectangle(xErea, yErea, menkakuX, menkakuY));
                    }
                }
            }

            // The axis line is vertical at x = Width − L1 and covers the graph height, starting at
            // GraphOriginMarginY.
            mainLine[0] = new Point(GridDisplaySize.Width - L1, GraphOriginMarginY);
            mainLine[1] = new Point(GridDisplaySize.Width - L1, GraphOriginMarginY + GraphDisplaySize.Height);

            nameStringRect = new Rectangle(0, 0, 30, GridDisplaySize.Height);
            // The name fills the left 30-pixel column, and DirectionVertical draws the text turned
            // sideways.
            nameStringFormat.Alignment = StringAlignment.Center;
            nameStringFormat.LineAlignment = StringAlignment.Center;
            nameStringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
        }

        /// <summary>
        /// Right strip: mirrors the left one, with ticks from x = 0 to L1 and labels starting at L1
        /// + L3 = 12.
        /// </summary>
        void constructPaintPointsForRight()
        {
            mainGridLines = new List<Point[]>();
            subGridLines = new List<Point[]>();
            scaleStrings = new List<string>();
            scaleStringRects = new List<Rectangle>();

            if (IsLinearScale)
            {
                //メイングリッド線、目盛
                for (int i = 0; i < GridRange.WindowRangeCount + 1; i++)
                {
                    double val = GridRange.DivUnit * i + GridRange.WindowMin;
                    scaleStrings.Add(GridRange.GetScaleString(val));

                    Point[] mainGridLine = new Point[2];
                    mainGridLine[0].Y = convertValueToY(GraphDisplaySize.Height, GraphOriginMarginY, val);
                    mainGridLine[0].X = 0;
                    mainGridLine[1].Y = mainGridLine[0].Y;
                    mainGridLine[1].X = L1;
                    mainGridLines.Add(mainGridLine);

                    int menkakuX = L5;
                    int menkakuY = Math.Abs(mainGridLines.Last()[0].Y - mainGridLines.Last()[1].Y);
                    int xErea = L1 + L3;
                    int yErea = mainGridLines.Last()[1].Y - menkakuY / 2;
                    scaleStringRects.Add(new Rectangle(xErea, yErea, menkakuX, menkakuY));
                }
            }
            else
            {
                for (int i = -GridRange.WindowRangeCount - 1; i < GridRange.WindowRangeCount + 1; i++)
                {
                    double val = GridRange.WindowMin * Math.Pow(GridRange.DivUnit, i);
                    string exString = val.ToString("e", System.Globalization.CultureInfo.InvariantCulture);

                    if (exString.Length < 3)
                    {
                        continue;
                    }
                    if (exString.Substring(0, 3) == "1.0")
                    {
                        scaleStrings.Add(val.ToString(Division.GetLogFormatString(val)));
                        for (int jj = 2; jj <= 9; jj++)
                        {
                            double unit = val * jj;
                            Point[] subGridLine = new Point[2];
                            subGridLine[0].Y = convertValueToY(GraphDisplaySize.Height, GraphOriginMarginY, unit);
                            // Unlike the left strip, sub ticks here span the full 0 to L1, the
                            // same length as main ticks.
                            subGridLine[0].X = 0;
                            subGridLine[1].Y = subGridLine[0].Y;
                            subGridLine[1].X = L1;
                            subGridLines.Add(subGridLine);
                        }

                        Point[] mainGridLine = new Point[2];
                        mainGridLine[0].Y = convertValueToY(GraphDisplaySize.Height, GraphOriginMarginY, val);
                        mainGridLine[0].X = 0;
                        mainGridLine[1].Y = mainGridLine[0].Y;
                        mainGridLine[1].X = L1;
                        mainGridLines.Add(mainGridLine);

                        int menkakuX = L5;
                        int menkakuY = Math.Abs(mainGridLines.Last()[0].Y - mainGridLines.Last()[1].Y);
                        int xErea = L1 + L3;
                        int yErea = mainGridLines.Last()[1].Y - menkakuY / 2;
                        scaleStringRects.Add(new Rectangle(xErea, yErea, menkakuX, menkakuY));
                    }
                }
            }

            // The axis line is vertical at x = L1, level with the inner ends of the ticks.
            mainLine[0] = new Point(L1, GraphOriginMarginY);
            mainLine[1] = new Point(L1, GraphOriginMarginY + GraphDisplaySize.Height);

            nameStringRect = new Rectangle(GridDisplaySize.Width - 31, 0, 30, GridDisplaySize.Height);
            // The name fills the rightmost 30-pixel column, starting at Width − 31.
            nameStringFormat.Alignment = StringAlignment.Center;
            nameStringFormat.LineAlignment = StringAlignment.Center;
            nameStringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
        }

        /// <summary>
        /// Builds the click overlay. p1 and p2 are pixel positions relative to the graph image and
        /// are shifted by the graph margin into strip coordinates. With isDrawP2 it builds a shaded
        /// band between the two points and a text showing their value difference. Otherwise, with
        /// isDrawP1, it builds one line and a text showing its value. With both false, only the
        /// flags are stored and PaintGrid draws no overlay.
        /// </summary>
        internal void ConstructClickPoint(bool isDrawP1, int p1, bool isDrawP2, int p2)
        {
            this.isDrawP1 = isDrawP1;
            this.isDrawP2 = isDrawP2;

            switch (direction)
            {
                case GridDisplay.Direction.Bottom:
                    if (isDrawP2)
                    {
                        // For example, p1 200, p2 120 and margin 40 give 240 and 160. The band
                        // starts at x 160 and is 80 wide, stopping 30 pixels above the strip
                        // bottom where the name band is.
                        int p1X = p1 + GraphOriginMarginX;
                        int p2X = p2 + GraphOriginMarginX;
                        int smallerP1orP2 = p1X < p2X ? p1X : p2X;
                        p2Rect = new Rectangle(smallerP1orP2, 0, Math.Abs(p1X - p2X), GridDisplaySize.Height - 30);
                        clickStringRect = new Rectangle(smallerP1orP2, GridDisplaySize.Height - 60, Math.Abs(p1X - p2X), 30);

                        // Origin 0 is passed because p1 and p2 are still relative to the graph
                        // image. Taking the absolute difference makes the order of the two clicks
                        // irrelevant.
                        double p1X_val = ConvertXToValue(GraphDisplaySize.Width, 0, p1);
                        double p2X_val = ConvertXToValue(GraphDisplaySize.Width, 0, p2);
                        clickString = GridRange.GetValueString(Math.Abs(p1X_val - p2X_val));
                    }
                    else if (isDrawP1)
                    {
                        int p1X = p1 + GraphOriginMarginX;
                        p1Line[0].X = p1X;
                        p1Line[0].Y = 0;
                        p1Line[1].X = p1X;
                        p1Line[1].Y = GridDisplaySize.Height - 30;

                        double p1X_val = ConvertXToValue(GraphDisplaySize.Width, 0, p1);
                        if (GridRange.IsDateTimeGrid)
                        {
                            DateTime time = GridRange.FirstDateTime + TimeSpan.FromHours(p1X_val);
                            clickString = time.ToString("yy/MM/dd\nHH:mm:ss");
                        }
                        else
                        {
                            clickString = GridRange.GetValueString(p1X_val);
                        }
                        // The text box is 100 wide and centred on the line, sitting in the
                        // 30-pixel row just above the name band.
                        clickStringRect = new Rectangle(p1X - 50, GridDisplaySize.Height - 60, 100, 30);
                    }
                    break;

                case GridDisplay.Direction.Left:
                    if (isDrawP2)
                    {
                        int p1Y = p1 + GraphOriginMarginY;
                        int p2Y = p2 + GraphOriginMarginY;
                        int smallerP1orP2 = p1Y < p2Y ? p1Y : p2Y;
                        // On the left strip the band starts at x 30, to the right of the name
                        // column, and reaches the strip's right edge.
                        p2Rect = new Rectangle(30, smallerP1orP2, GridDisplaySize.Width - 30,  Math.Abs(p1Y - p2Y));
                        clickStringRect = new Rectangle(30, smallerP1orP2, 50, Math.Abs(p1Y - p2Y));

                        double p1Y_val = ConvertYToValue(GraphDisplaySize.Height, 0, p1);
                        double p2Y_val = ConvertYToValue(GraphDisplaySize.Height, 0, p2);
                        clickString = GridRange.GetValueString(Math.Abs(p1Y_val - p2Y_val));
                    }
                    else if (isDrawP1)
                    {
                        int p1Y = p1 + GraphOriginMarginY;
                        p1Line[0].X = 30;
                        p1Line[0].Y = p1Y;
                        p1Line[1].X = GridDisplaySize.Width;
                        p1Line[1].Y = p1Y;

                        // The left strip formats the single value with GetValueString on both
                        // linear and log scales.
                        clickString = GridRange.GetValueString(ConvertYToValue(GraphDisplaySize.Height, 0, p1));
                        clickStringRect = new Rectangle(30, p1Y - 20, 50, 40);

                    }
                    break;

                case GridDisplay.Direction.Right:
                    if (isDrawP2)
                    {
                        int p1Y = p1 + GraphOriginMarginY;
                        int p2Y = p2 + GraphOriginMarginY;
                        int smallerP1orP2 = p1Y < p2Y ? p1Y : p2Y;
                        p2Rect = new Rectangle(0, smallerP1orP2, GridDisplaySize.Width - 30, Math.Abs(p1Y - p2Y));
                        // On the right strip the text box starts at x 50 and the band stops 30
                        // pixels before the name column.
                        clickStringRect = new Rectangle(50, smallerP1orP2, 50, Math.Abs(p1Y - p2Y));

                        double p1Y_val = ConvertYToValue(GraphDisplaySize.Height, 0, p1);
                        double p2Y_val = ConvertYToValue(GraphDisplaySize.Height, 0, p2);
                        clickString = GridRange.GetValueString(Math.Abs(p1Y_val - p2Y_val));
                    }
                    else if (isDrawP1)
                    {
                        int p1Y = p1 + GraphOriginMarginY;
                        p1Line[0].X = 0;
                        p1Line[0].Y = p1Y;
                        p1Line[1].X = GridDisplaySize.Width - 30;
                        p1Line[1].Y = p1Y;

                        double p1Y_val = ConvertYToValue(GraphDisplaySize.Height, 0, p1);
                        if(IsLinearScale)
                        {
                            clickString = GridRange.GetValueString(p1Y_val);
                        }
                        else
                        {
                            // On a log scale the right strip formats the value with the same
                            // Division log format used for its scale labels.
                            clickString = p1Y_val.ToString(Division.GetLogFormatString(p1Y_val));
                        }
                        clickStringRect = new Rectangle(50, p1Y - 20, 50, 40);
                    }
                    break;

                default:
                    break;
            }
        }

        ///<summary>
        /// X値から画像上のX座標へ変換
        ///</summary>
        internal int convertValueToX(int width, int originX, double value)
        {
            // Linear: WindowMin maps to originX and WindowMax to originX + width. For example, min
            // 0, max 10, width 500 and origin 40 put value 4 at 500·0.4 + 40 = 240. The int cast
            // truncates toward zero.
            if (IsLinearScale)
            {
                return (int)(((double)width) * ((value - GridRange.WindowMin) / (GridRange.WindowMax - GridRange.WindowMin)) + originX);
            }
            else
            {
                if (value < GridRange.ScrollMin)
                {
                    // Below ScrollMin the result is −100, a position to the left of the strip. The
                    // bottom span check then drops such main ticks.
                    return -100;
                }
                else
                {
                    // Log: the position is the value's fraction of the decades in the window. For
                    // min 1, max 1000 and value 10 that is (1 − 0)/(3 − 0) = 1/3, so width 300
                    // gives 100 + originX.
                    double x = (Math.Log10(value) - Math.Log10(GridRange.WindowMin)) / (Math.Log10(GridRange.WindowMax) - Math.Log10(GridRange.WindowMin));
                    return (int)(((double)width) * x + originX);
                }
            }
        }

        ///<summary>
        /// 画像上のX座標からX値へ変換
        ///</summary>
        internal double ConvertXToValue(int width, int originX, int x)
        {
            if (IsLinearScale)
            {
                // Inverse of the linear mapping, using the fraction (x − originX)/(width −
                // originX). The callers pass originX 0, so width 500 and x 200 with range 10 and
                // min 0 give 4.
                return GridRange.WindowRange * ((double)(x - originX) / (width - originX)) + GridRange.WindowMin;
            }
            else
            {
                double fX = (double)(x - originX) / (double)(width - originX);
                double expectation = (Math.Log10(GridRange.WindowMax) - Math.Log10(GridRange.WindowMin)) * fX + Math.Log10(GridRange.WindowMin);
                // Log inverse: raises 10 to log10(WindowMin) plus the fraction of the decade span.
                // Min 1, max 1000, width 300 and x 100 give 10^1 = 10.
                return Math.Pow(10, expectation);
            }
        }

        ///<summary>
        /// Y値から画像上のY座標へ変換
        ///</summary>
        internal int convertValueToY(int height, int originY, double value)
        {
            if (IsLinearScale)
            {
                // Y is flipped: WindowMax maps to originY and WindowMin to originY + height.
                // Height 400, min 0, max 10 and value 2.5 give 400·0.75 = 300 + originY.
                return (int)((double)height *(1-(value - GridRange.WindowMin) / (GridRange.WindowMax - GridRange.WindowMin)) + originY);
            }
            else 
            {
                if (value < GridRange.ScrollMin)
                {
                    // Below ScrollMin the result is −100, above the top of the strip.
                    return -100;
                }
                else
                {
                    double y = (Math.Log10(value) - Math.Log10(GridRange.WindowMin)) / (Math.Log10(GridRange.WindowMax) - Math.Log10(GridRange.WindowMin));
                    return (int)((double)height * (1-y) + originY);
                }
            }
        }

        ///<summary>
        /// 画像上のY座標からY値へ変換
        ///</summary>
        internal double ConvertYToValue(int height, int originY, int y)
        {
            if (IsLinearScale)
            {
                // Inverse of the linear Y mapping. Using 1 − fraction undoes the flip, so y 0
                // returns WindowMax.
                return GridRange.WindowRange * (1- (double)(y - originY) / (height - originY)) + GridRange.WindowMin;
            }
            else
            {
                double fY = (double)(y - originY) / (double)(height - originY);
                double expectation = (Math.Log10(GridRange.WindowMax) - Math.Log10(GridRange.WindowMin)) * (1-fY) + Math.Log10(GridRange.WindowMin);
                // Log inverse of the Y mapping, with the same flip as the linear case.
                return Math.Pow(10, expectation);
            }
        }

        ///<summary>
        /// グリッドを描画する
        ///</summary>
        internal void PaintGrid(Graphics g)
        {
            // One centred format serves the scale labels and the click text, and it is disposed at
            // the end.
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            //====================================================================================

            g.DrawString(nameString, nameFont, Brushes.Black, nameStringRect, nameStringFormat);

            if (isDrawP2)
            {
                g.FillRectangle(Brushes.SkyBlue, p2Rect);
                g.DrawString(clickString, SystemFonts.DefaultFont, Brushes.Blue, clickStringRect, format);
            }
            else if (isDrawP1)
            {
                g.DrawLine(Pens.DeepSkyBlue, p1Line[0], p1Line[1]);
                g.DrawString(clickString, SystemFonts.DefaultFont, Brushes.Blue, clickStringRect, format);
            }

            g.DrawLines(MainGridPen, mainLine);
            if (IsDrawMainGrid)
            {
                // scaleStrings and scaleStringRects are read at the same index as mainGridLines,
                // so each needs at least as many entries.
                for (int i = 0; i < mainGridLines.Count(); i++)
                {
                    g.DrawLines(MainGridPen, mainGridLines[i]);
                    g.DrawString(scaleStrings[i], ScaleFont, ScaleBrush, scaleStringRects[i], format);
                }
            }

            // Sub-grid visibility follows the scale type on every paint: log scales show sub ticks
            // and linear scales hide them.
            if(IsLinearScale)
            {
                IsDrawSubGrid = false;
            }
            else
            {
                IsDrawSubGrid = true;
            }

            if(IsDrawSubGrid)
            {
                for (int i = 0; i < subGridLines.Count(); i++)
                {
                    g.DrawLines(SubGridPen, subGridLines[i]);
                }
            }
            format.Dispose();
        }

        internal void UpdateInputRange(float input)
        {
            // Forwards the input value to GridRange. The cached shapes change only on the next
            // ConstructPaintPoints.
            GridRange.UpdateInputRange(input);
        }


        void IGridPainter.SetFirstDateTime(DateTime first)
        {
            // Sets the start time that bottom date labels and date click text count their hours
            // from.
            GridRange.FirstDateTime = first;
        }

        internal void Dispose()
        {
        }

        void IGridPainter.ClearInputRange()
        {
            GridRange.ClearInputRange();
        }

        void IGridPainter.SetNewWindowRange(double max, double min)
        {
            // Passes the new window to GridRange, max first and then min. ConstructPaintPoints
            // must run again before the change shows.
            GridRange.SetNewWindowRange(max,min);
        }

        #endregion //パブリックメソッド
    }
}
