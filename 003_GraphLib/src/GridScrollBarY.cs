/*
 * A vertical scroll bar that scrolls and zooms the value window of one GridRange. Wheel and key
 * events go to ScrollZoomController, which sends commands back through IScrollZoom.Recieve to the
 * bar scrolled last. Dragging this bar registers it as the active Y bar. Initialize must run
 * before any scrolling or UpdateScrollBar call, since both read gridRange.
 */
using System.Windows.Forms;

namespace GraphLib
{
    internal class GridScrollBarY : VScrollBar, IGridScrollBar, IScrollZoom
    {
        private GridRange gridRange;
        private bool isActive;
        private INoticedActive ownerControl;

        public GridScrollBarY()
        {
            this.ContextMenuStrip = new ScrollContextMenu();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            ScrollZoomController.OnMouseWheel(e);
        }

        /// <summary>
        /// Both key overrides return false without calling the base class, so the base class's
        /// handling of these checks is bypassed.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return false;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            return false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            ScrollZoomController.OnKeyDown(e.KeyCode);
        }

        void IGridScrollBar.Initialize(GridRange gridRange)
        {
            this.gridRange = gridRange;
            ((ScrollContextMenu)this.ContextMenuStrip).Initialize(gridRange);

            UpdateScrollBar();
        }

        void IScrollZoom.Recieve(ScrollZoomCommand command)
        {
            switch (command)
            {
                case ScrollZoomCommand.ZoomIn:
                    gridRange.ZoomIn();
                    break;
                case ScrollZoomCommand.ZoomOut:
                    gridRange.ZoomOut();
                    break;
                case ScrollZoomCommand.ScrollUp:
                    gridRange.Scroll(1);
                    break;
                case ScrollZoomCommand.ScrollDown:
                    gridRange.Scroll(-1);
                    break;
            }
        }

        public void UpdateScrollBar()
        {
            // An empty window leaves the bar unchanged.
            if (gridRange.WindowRangeCount == 0)
                return;

            // Skips the update when the bar already shows this range and size.
            if (this.Value == gridRange.ScrollMaxCount - gridRange.WindowMaxCount
                && this.Maximum == gridRange.ScrollMaxCount - 1 && this.LargeChange == gridRange.WindowMaxCount - gridRange.WindowMinCount)
                return;

            this.Maximum = gridRange.ScrollMaxCount - 1;
            this.Minimum = gridRange.ScrollMinCount;
            this.SmallChange = 1;
            this.LargeChange = gridRange.WindowMaxCount - gridRange.WindowMinCount;
            // The value is inverted because a vertical bar grows downwards while values grow
            // upwards: with ScrollMaxCount 100 and a window of 60 to 80, Maximum becomes 99,
            // LargeChange 20 and Value 20.
            this.Value = gridRange.ScrollMaxCount - gridRange.WindowMaxCount;
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            ScrollZoomController.RegisterScrollY(this);

            // The sign is flipped for the same reason: moving the thumb from 20 to 25 calls
            // Scroll(-5).
            int d = -1 * (se.NewValue - se.OldValue);
            if (d != 0)
                gridRange.Scroll(d);
        }

        void IScrollZoom.NoticedIsActive(bool isActive)
        {
            // Requires RegisterINoticeActive to have been called first, because ownerControl is
            // used without a null check.
            ownerControl.DrawActive(isActive);
        }

        void IGridScrollBar.RegisterINoticeActive(INoticedActive noticed)
        {
            ownerControl = noticed;
        }
    }
}
