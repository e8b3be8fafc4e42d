/*
 * Horizontal scrollbar bound to a GridRange: it mirrors the range's division counts in Minimum,
 * Maximum, LargeChange and Value, and turns drags, wheel input and ScrollZoomCommand messages into
 * GridRange.Scroll, ZoomIn and ZoomOut calls. IGridScrollBar.Initialize must run before scrolling,
 * and RegisterINoticeActive before NoticedIsActive.
 */
using Model;
using System.Windows.Forms;

namespace GraphLib
{
    class GridScrollBarX : HScrollBar, IGridScrollBar, IScrollZoom
    {
        GridRange gridRange;
        bool isActive;
        INoticedActive ownerControl;

        public GridScrollBarX()
        {
            this.ContextMenuStrip = new ScrollContextMenu();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Wheel input is handed to ScrollZoomController instead of the base scrollbar
            // handling.
            ScrollZoomController.OnMouseWheel(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            MyDebug.GuiGraph.WriteLine("GridScrollBarX.OnKeyDown");
            base.OnKeyDown(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            MyDebug.GuiGraph.WriteLine("GridScrollBarX.IsInputKey");
            return base.IsInputKey(keyData);
        }
        protected override bool ProcessDialogKey(Keys keyData)
        {
            MyDebug.GuiGraph.WriteLine("GridScrollBarX.ProcessDialogKey");
            return base.ProcessDialogKey(keyData);
        }

        void IGridScrollBar.Initialize(GridRange gridRange)
        {
            this.gridRange = gridRange;
            ((ScrollContextMenu)ContextMenuStrip).Initialize(gridRange);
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
                    // ScrollUp moves the window one division toward larger values.
                    gridRange.Scroll(1);
                    break;

                case ScrollZoomCommand.ScrollDown:
                    gridRange.Scroll(-1);
                    break;
            }
        }

        public void UpdateScrollBar()
        {
            // Skipped for an empty window, which would make LargeChange 0.
            if (gridRange.WindowRangeCount == 0) return;
            // WinForms lets Value reach only Maximum - LargeChange + 1, so with LargeChange as the
            // window width the last thumb position is ScrollMaxCount minus that width, the last
            // valid window start.
            Maximum = gridRange.ScrollMaxCount - 1;
            Minimum = gridRange.ScrollMinCount;
            SmallChange = 1;
            LargeChange = gridRange.WindowMaxCount - gridRange.WindowMinCount;
            Value = gridRange.WindowMinCount;
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            ScrollZoomController.RegisterScrollX(this);
            // Only the difference in divisions is passed on, so GridRange applies its own end
            // limits.
            int changeCount = se.NewValue - se.OldValue;
            if (0 != changeCount)
            {
                gridRange.Scroll(changeCount);
            }
        }

        void IScrollZoom.NoticedIsActive(bool isActive)
        {
            ownerControl.DrawActive(isActive);
        }

        void IGridScrollBar.RegisterINoticeActive(INoticedActive noticed)
        {
            ownerControl = noticed;
        }
    }
}
