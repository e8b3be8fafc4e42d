/*
 * A right-click menu for a scroll bar that switches its GridRange between auto and manual range
 * and between linear and log scale. The item handlers write the flags straight to gridRange. The
 * check marks are refreshed from it each time the menu opens, so they reflect changes made
 * elsewhere. Initialize must be called before the menu is opened or clicked.
 */
using System.Windows.Forms;

namespace GraphLib
{
    internal class ScrollContextMenu : ContextMenuStrip
    {
        private GridRange gridRange;

        private ToolStripMenuItem itemAutoRange = new ToolStripMenuItem("オートレンジ");
        private ToolStripMenuItem itemManualRange = new ToolStripMenuItem("マニュアルレンジ");
        private ToolStripSeparator itemSeparater = new ToolStripSeparator();

        private ToolStripMenuItem itemLinearScale = new ToolStripMenuItem("リニアスケール");
        private ToolStripMenuItem itemLogScale = new ToolStripMenuItem("ログスケール");


        internal ScrollContextMenu()
        {
            // The handlers read gridRange when clicked, not when attached, so binding it later in
            // Initialize is enough.
            this.itemAutoRange.Click += (sender, args) =>
            {
                gridRange.IsAutoRange = true;
            };
            this.Items.Add(itemAutoRange);

            this.itemManualRange.Click += (sender, args) =>
            {
                gridRange.IsAutoRange = false;
            };
            this.Items.Add(itemManualRange);

            this.Items.Add(itemSeparater);

            this.itemLinearScale.Click += (sender, args) =>
            {
                gridRange.IsLinearScale = true;
            };
            this.Items.Add(this.itemLinearScale);

            this.itemLogScale.Click += (sender, args) =>
            {
                gridRange.IsLinearScale = false;
            };
            this.Items.Add(itemLogScale);
        }

        internal void Initialize(GridRange gridRange)
        {
            this.gridRange = gridRange;
        }

        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            base.OnOpening(e);

            // Each pair is set as opposites, so exactly one item of each pair shows a check mark.
            this.itemAutoRange.Checked = gridRange.IsAutoRange;
            this.itemManualRange.Checked = !gridRange.IsAutoRange;
            this.itemLinearScale.Checked = gridRange.IsLinearScale;
            this.itemLogScale.Checked = !gridRange.IsLinearScale;
        }
    }
}
