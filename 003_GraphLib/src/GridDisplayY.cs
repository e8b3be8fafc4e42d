/*
 * Vertical axis panel: a grid picture box sits beside a 20-pixel column holding a zoom-in button,
 * a scroll bar and a zoom-out button. GridDirection decides whether that column is on the right or
 * the left. The constructor hands the scroll bar to the base class and to the shared
 * ScrollZoomController, and each click or zoom registers it again. Dialog keys reaching the panel
 * go to the controller. Painting is delegated to the base paintGrid, and the border shows only
 * while the scroll bar reports the panel as active.
 */
using Model;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GraphLib
{
    partial class GridDisplayY : GridDisplay, INoticedActive
    {
        GridPainter grid;

        public GridDisplayY()
        {
            // Must come first, because it creates gridScrollBarY, which the next lines use.
            InitializeComponent();
            // Replaces the designer's FixedSingle border, so a border appears only through
            // DrawActive.
            this.BorderStyle = BorderStyle.None;

            this.gridScrollBar = this.gridScrollBarY;
            // Lets the scroll bar call DrawActive on this panel.
            this.gridScrollBar.RegisterINoticeActive(this);
            ScrollZoomController.RegisterScrollY(this.gridScrollBarY);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            MyDebug.GuiGraph.WriteLine("GirdDisplayY.ProcessDialogKey");

            ScrollZoomController.OnKeyDown(keyData);

            // Every dialog key, including Tab and arrows, is sent to the controller and reported
            // as handled, so it is not passed on for focus navigation.
            return true;
        }


        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Base is not called, so KeyDown handlers attached to this panel are not raised.
            MyDebug.GuiGraph.WriteLine("GirdDisplayY.OnKeyDown");
        }

        protected override bool IsInputKey(Keys keyData)
        {
            MyDebug.GuiGraph.WriteLine("GirdDisplayY.IsInputKey");

            return base.IsInputKey(keyData);
        }

        private void GridDisplayY_Click(object sender, EventArgs e)
        {
            ScrollZoomController.RegisterScrollY(this.gridScrollBarY);
        }

        private void pbxGrid_Click(object sender, EventArgs e)
        {
            // The picture box is not selectable, so the panel takes focus and later keys reach
            // ProcessDialogKey.
            this.Focus();
            ScrollZoomController.RegisterScrollY(this.gridScrollBarY);
        }

        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            // Registers this scroll bar with the controller again before zooming.
            ScrollZoomController.RegisterScrollY(this.gridScrollBarY);
            zoomIn();
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            ScrollZoomController.RegisterScrollY(this.gridScrollBarY);
            zoomOut();
        }

        private void pbxGrid_Paint(object sender, PaintEventArgs e)
        {
            paintGrid(e);
        }

        /// <summary>
        /// Grid size is the picture box client area, excluding the 22-pixel button and scroll-bar
        /// column.
        /// </summary>
        protected override Size gridDisplySize => pbxGrid.ClientSize;

        internal void SetGraphSizePosition(int p1, int graphHeight)
        {
            return;
        }

        private void GridDisplayY_Resize(object sender, EventArgs e)
        {
            // The height, not the width, is the scroll length here: two 20-pixel buttons and 6
            // pixels of gaps are removed. At height 418 the scroll bar gets 372, zoom-in spans
            // 2–22, the scroll bar 24–396 and zoom-out 398–418.
            int scrollWidth = this.ClientSize.Height - 40 - 6;

            // Only Right and Left are handled. For any other GridDirection nothing is moved and
            // the painter size is not updated.
            if (this.GridDirection == Direction.Right)
            {
                this.pbxGrid.Left = 0;
                this.pbxGrid.Top = 0;
                // The picture box is placed first, because the column's Left is taken from its
                // Right edge.
                this.pbxGrid.Width = this.ClientSize.Width - 2 - 20;
                this.pbxGrid.Height = this.ClientSize.Height;

                this.btnZoomIn.Left = this.pbxGrid.Right + 2;
                this.btnZoomIn.Top = 2;
                this.btnZoomIn.Width = 20;
                this.btnZoomIn.Height = 20;


                this.gridScrollBarY.Left = this.pbxGrid.Right + 2;
                this.gridScrollBarY.Top = this.btnZoomIn.Bottom + 2;
                this.gridScrollBarY.Width= 20;
                this.gridScrollBarY.Height= scrollWidth;

                this.btnZoomOut.Left = this.pbxGrid.Right + 2;
                this.btnZoomOut.Top = this.gridScrollBarY.Bottom + 2;
                this.btnZoomOut.Width = 20;
                this.btnZoomOut.Height = 20;

                // Skipped while gridPainter is null; otherwise the painter gets the new picture
                // box size.
                if (this.gridPainter != null)
                {
                    this.gridPainter.GridDisplaySize = this.pbxGrid.ClientSize;
                }
            }
            else if (this.GridDirection == Direction.Left)
            {
                this.btnZoomIn.Left = 0;
                this.btnZoomIn.Top = 2;
                this.btnZoomIn.Width = 20;
                this.btnZoomIn.Height = 20;

                this.gridScrollBarY.Left = 0;
                this.gridScrollBarY.Top = this.btnZoomIn.Bottom + 2;
                this.gridScrollBarY.Width = 20;
                this.gridScrollBarY.Height = scrollWidth;

                this.btnZoomOut.Left = 0;
                this.btnZoomOut.Top = this.gridScrollBarY.Bottom + 2;
                this.btnZoomOut.Width = 20;
                this.btnZoomOut.Height = 20;

                // Placed last, because its Left comes from the scroll bar's Right edge. At width
                // 132 it spans 22–132.
                this.pbxGrid.Left = this.gridScrollBarY.Right + 2;
                this.pbxGrid.Top = 0;
                this.pbxGrid.Width = this.ClientSize.Width - 2 - 20;
                this.pbxGrid.Height = this.ClientSize.Height;

                if (this.gridPainter != null)
                {
                    this.gridPainter.GridDisplaySize = this.pbxGrid.ClientSize;
                }
            }
        }

        void INoticedActive.DrawActive(bool isActive)
        {
            if (isActive)
            {
                // Toggled by the scroll bar through the INoticedActive registration made in the
                // constructor.
                this.BorderStyle = BorderStyle.FixedSingle;
            }
            else
            {
                this.BorderStyle = BorderStyle.None;
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Releases this panel's scroll bar from the shared controller once base disposal has
            // run.
            ScrollZoomController.ReleaseScroll(this.gridScrollBarY);
        }

    }
}
