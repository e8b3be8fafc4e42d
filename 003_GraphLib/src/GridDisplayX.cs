/*
 * Horizontal axis panel: a grid picture box fills the top, and a bottom strip holds a zoom-out
 * button, a scroll bar and a zoom-in button. The constructor hands the scroll bar to the base
 * class and to the shared ScrollZoomController. Each click or zoom registers that scroll bar again
 * before acting. Dialog keys reaching the panel go to the controller, and the base paintGrid draws
 * the grid. The border is shown only while the scroll bar reports the panel as active.
 */
using Model;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GraphLib
{
    partial class GridDisplayX : GridDisplay, INoticedActive
    {
        int leftMargin;
        int graphWidth;

        public GridDisplayX()
        {
            // InitializeComponent must run first, because it creates gridScrollBarX, which the
            // next lines use.
            InitializeComponent();

            // Replaces the designer's FixedSingle border, so a border appears only through
            // DrawActive.
            this.BorderStyle = BorderStyle.None;

            this.gridScrollBar = this.gridScrollBarX;
            // Lets the scroll bar call DrawActive on this panel.
            this.gridScrollBar.RegisterINoticeActive(this);
            ScrollZoomController.RegisterScrollX(this.gridScrollBarX);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Base is not called, so KeyDown handlers attached to this panel are not raised.
            MyDebug.GuiGraph.WriteLine("GirdDisplayX.OnKeyDown");
        }

        protected override bool IsInputKey(Keys keyData)
        {
            MyDebug.GuiGraph.WriteLine("GirdDisplayX.IsInputKey");

            return base.IsInputKey(keyData);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            MyDebug.GuiGraph.WriteLine("GirdDisplayX.ProcessDialogKey");

            // Every dialog key, including Tab and arrows, is sent to the controller and reported
            // as handled, so it is not passed on for focus navigation.
            ScrollZoomController.OnKeyDown(keyData);

            return true;
        }


        private void GridDisplayX_Click(object sender, EventArgs e)
        {
            ScrollZoomController.RegisterScrollX(this.gridScrollBarX);
        }

        private void pbxGrid_Click(object sender, EventArgs e)
        {
            // The picture box is not selectable, so the panel itself takes focus and later keys
            // reach ProcessDialogKey.
            this.Focus();
            ScrollZoomController.RegisterScrollX(this.gridScrollBarX);
        }

        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            ScrollZoomController.RegisterScrollX(this.gridScrollBarX);
            zoomIn();
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            ScrollZoomController.RegisterScrollX(this.gridScrollBarX);
            zoomOut();
        }

        private void pbxGrid_Paint(object sender, PaintEventArgs e)
        {
            paintGrid(e);
        }

        /// <summary>
        /// Grid size is the picture box client area, not the whole panel, because the bottom 22
        /// pixels hold the buttons and scroll bar.
        /// </summary>
        protected override Size gridDisplySize => pbxGrid.ClientSize;

        internal void SetGraphSizePosition(int leftMargin, int graphWidth)
        {
            this.leftMargin = leftMargin;
            this.graphWidth = graphWidth;
        }

        private void GridDisplayX_Resize(object sender, EventArgs e)
        {
            // Two 20-pixel buttons and 6 pixels of gaps are subtracted. At width 532 the scroll
            // bar gets 486, zoom-out spans 0–20, the scroll bar 22–508 and zoom-in 510–530.
            int scrollWidth = this.ClientSize.Width - 40 - 6;

            this.pbxGrid.Left = 0;
            this.pbxGrid.Top = 0;
            this.pbxGrid.Width = this.ClientSize.Width;
            // Leaves 22 pixels at the bottom: a 2-pixel gap and the 20-pixel row below.
            this.pbxGrid.Height = this.ClientSize.Height - 2 - 20;

            this.btnZoomOut.Left = 0;
            this.btnZoomOut.Top = this.pbxGrid.Bottom + 2;
            this.btnZoomOut.Width = 20;
            this.btnZoomOut.Height = 20;


            this.gridScrollBarX.Left = this.btnZoomOut.Right + 2;
            this.gridScrollBarX.Top = this.pbxGrid.Bottom + 2;
            this.gridScrollBarX.Width = scrollWidth;
            this.gridScrollBarX.Height = 20;

            this.btnZoomIn.Left = this.gridScrollBarX.Right + 2;
            this.btnZoomIn.Top = this.pbxGrid.Bottom + 2;
            this.btnZoomIn.Width = 20;
            this.btnZoomIn.Height = 20;

            // Skipped while gridPainter is null; otherwise the painter gets the new picture box
            // size.
            if (this.gridPainter != null)
            {
                this.gridPainter.GridDisplaySize = this.pbxGrid.ClientSize;
            }
        }

        void INoticedActive.DrawActive(bool isActive)
        {
            if (isActive)
            {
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
            ScrollZoomController.ReleaseScroll(this.gridScrollBarX);
        }

    }
}
