/*
 * Provides a Windows Forms control that draws one axis scale of a graph and marks two user-picked
 * points on it. Initialize must run first: it creates the GridPainter, registers it in the
 * contents' painter collection under the grid's role, and sets the scroll bar from the painter's
 * range. Later size and origin updates are kept in fields and forwarded to the painter once it
 * exists. Click-point notices store the coordinate that matches the axis, pass both points to the
 * painter and repaint the control.
 */
using Model;
using System.Drawing;
using System.Windows.Forms;

namespace GraphLib
{
    /// <summary>
    /// XY軸の目盛情報を表示するクラス
    /// </summary>
    internal class GridDisplay : UserControl, INoticedClickPoint
    {
        /// <summary>
        /// グリッドの方向を示す定義です。
        /// </summary>
        internal enum Direction { Bottom, Left, Right }
        internal Direction GridDirection;

        /// <summary>
        /// 描画したい情報を取得するプロパティ。<br></br>
        /// 本クラスのパラメータが無効になるようにサブクラスで上書きしてください。
        /// </summary>
        protected virtual Size gridDisplySize { get; set; }

        /// <summary>目盛の描画インスタンスです。Graphクラスから取得できます。</summary>
        protected GridPainter gridPainter;
        /// <summary>目盛描画領域サイズです。Graphクラスから取得できます。</summary>
        protected Size graphDisplaySize;
        /// <summary>描画原点です。Graphクラスから取得できます。</summary>
        protected Point graphGridOrigin;
        /// <summary>Gridのスクロールバーです。</summary>
        protected IGridScrollBar gridScrollBar;
        /// <summary>グリッドの役割です</summary>
        protected GridIndex gridIndex;

        /// <summary>P1を描画するかを示す値です。</summary>
        protected bool isDrawP1;
        /// <summary>P1の座標値を示す値です。</summary>
        protected int p1;
        /// <summary>P2を描画するかを示す値です。</summary>
        protected bool isDrawP2;
        /// <summary>P2の座標値を示す値です。</summary>
        protected int p2;

        /// <summary>必要なデザイナー変数です。</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// デフォルトのコンストラクタです
        /// </summary>
        internal GridDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// グラフの表示内容を初期化します
        /// </summary>
        /// <param name="contents">親コントローラのインスタンスです</param>
        /// <param name="dir">グリッド軸の方向です</param>
        /// <param name="gridIndex">グリッドの役割です</param>
        internal void Initialize(GraphContents contents, Direction dir, GridIndex gridIndex)
        {
            // gridScrollBar must already be assigned here, because it is handed to the painter and
            // its own Initialize is called on the next lines.
            gridPainter = new GridPainter(contents, dir, gridScrollBar);
            contents.GridPainters.Add(gridIndex, gridPainter);

            // 目盛の表示幅を初期化表示
            gridScrollBar.Initialize(gridPainter.GridRange);

            // The role is stored last, but the P1 and P2 notices rely on it to choose between the
            // x and y coordinate.
            this.gridIndex = gridIndex;
        }

        /// <summary>
        /// 目盛を表示します
        /// </summary>
        /// <param name="e"></param>
        protected void paintGrid(PaintEventArgs e)
        {
            // This check lets the control paint before Initialize without failing; the zoom
            // methods below have no such check and need Initialize to have run.
            if (gridPainter != null)
            {
                gridPainter.PaintGrid(e.Graphics);
            }
        }

        /// <summary>
        /// グリッドを拡大します
        /// </summary>
        protected void zoomIn()
        {
            // The zoom acts on the painter's range object, which was also given to the scroll bar
            // in Initialize.
            gridPainter.GridRange.ZoomIn();
        }

        /// <summary>
        /// グリッドを縮小します
        /// </summary>
        protected void zoomOut()
        {
            gridPainter.GridRange.ZoomOut();
        }

        /// <summary>
        /// 適切なタイミングで描画要求がくることを期待
        /// 本クラスのParetDisplayはOverlayChartを1対1で上書きしているため、何もしない
        /// </summary>
        void INoticedClickPoint.NoticedClickPoint(int x, int y)
        {
        }

        /// <summary>
        /// P1が有効になったときクリックされたとして、描画を行う
        /// </summary>
        void INoticedClickPoint.NoticedP1(bool isEnable, int x, int y)
        {
            isDrawP1 = isEnable;
            // A false isEnable only clears the flag; p1 keeps its old value and the painter is not
            // rebuilt or repainted here.
            if (isDrawP1)
            {
                // X1 takes the horizontal coordinate and the Y roles take the vertical one, so a
                // click at (120, 45) stores 120 on X1 and 45 on Y2; any other role leaves p1
                // unchanged.
                switch (gridIndex)
                {
                    case GridIndex.X1: p1 = x; break;
                    case GridIndex.Y1: p1 = y; break;
                    case GridIndex.Y2: p1 = y; break;
                    case GridIndex.Y3: p1 = y; break;
                }

                constructClickRectangle();
            }
        }

        /// <summary>
        /// P2の値をセットする
        /// </summary>
        void INoticedClickPoint.NoticedP2(bool isEnable, int x, int y)
        {
            isDrawP2 = isEnable;
            if (isDrawP2)
            {
                // Same selection as for P1, applied to p2.
                switch (gridIndex)
                {
                    case GridIndex.X1: p2 = x; break;
                    case GridIndex.Y1: p2 = y; break;
                    case GridIndex.Y2: p2 = y; break;
                    case GridIndex.Y3: p2 = y; break;
                }

                constructClickRectangle();
            }
        }

        /// <summary>
        /// クリック矩形を作成する
        /// </summary>
        protected void constructClickRectangle()
        {
            // Both points are always sent together, so a P2 notice also resends P1's current flag
            // and value.
            gridPainter.ConstructClickPoint(isDrawP1, p1, isDrawP2, p2);

            // 再描画
            this.Refresh();
        }

        /// <summary>
        /// グラフの描画領域の寸法・原点を更新する
        /// </summary>
        /// <param name="graphDisplaySize">グラフの描画領域サイズ</param>
        /// <param name="marginX">グラフの原点_X</param>
        /// <param name="marginY">グラフの原点_Y</param>
        internal void SetGraphSizePosition(Size graphDisplaySize, int marginX, int marginY)
        {
            this.graphDisplaySize = graphDisplaySize;
            // graphGridOrigin is a field, so its X and Y can be set in place without building a
            // new Point.
            this.graphGridOrigin.X = marginX;
            this.graphGridOrigin.Y = marginY;

            // Before Initialize the values are only kept in the fields above; they are not
            // replayed into the painter when Initialize creates it later.
            if (gridPainter != null)
            {
                gridPainter.GraphDisplaySize = graphDisplaySize;
                gridPainter.GraphOriginMarginX = marginX;
                gridPainter.GraphOriginMarginY = marginY;
            }
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when disposing is true and it was created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "GridDisplay";
            this.Size = new Size(186, 136);
            this.ResumeLayout(false);
        }
    }
}
