/*
 * Shows one grid row per chart line, held as Unit objects in unitList, and keeps the grid a view
 * of that list. updateGrid copies every Unit into its row, and clicks change the Unit first and
 * then refresh the grid. Column objects fix each column's position, header, width and editability,
 * and the event handlers compare against those positions. The pen column is drawn by hand in
 * grid_CellPainting as a short sample line. The constructor must build the designer grid before
 * initalizeGrid adds the columns, and each accepted click is reported through the
 * INoticedGraphOptionChanged listener.
 */
using GraphLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MainGui.Graph
{
    public partial class GraphOptionControl: UserControl
    {
        /// <summary>
        /// Callback the control calls after a line's visibility is toggled or a pen dialog is
        /// confirmed with OK.
        /// </summary>
        public interface INoticedGraphOptionChanged
        {
            void Noticed();
        }
        /// <summary>
        /// The constructor is private, so these four static instances are the only values that can
        /// exist, and ToString returns the name each was built with.
        /// </summary>
        private class UnitType
        {
            private string name;
            private UnitType(string name)
            {
                this.name = name;
            }
            public override string ToString()
            {
                return name;
            }

            public static readonly UnitType Temp = new UnitType("温度");
            public static readonly UnitType DeviceV = new UnitType("電圧");
            public static readonly UnitType Bright = new UnitType("輝度");
            public static readonly UnitType Chromaticity = new UnitType("色度");
        }

        /// <summary>
        /// One chart line as shown in one grid row; the row index in the grid equals the index in
        /// unitList.
        /// </summary>
        private class Unit
        {
            public int No;
            public Pen GraphPen;
            public string Comment;
            public bool IsShow;
            /// <summary>
            /// Smaller and larger values are kept relative to each other by setDrawOrder when a
            /// unit is added.
            /// </summary>
            public int DrawOrder;
        }

        /// <summary>
        /// Binds a position in the grid to the settings applied to its column; Index must equal the
        /// order in which initalizeGrid adds the columns.
        /// </summary>
        private class Column
        {
            private string name;
            private int index;
            private int width;
            private DataGridViewColumn column;
            private bool isReadOnly;

            public Column(int index, string name, int width, bool isReadOnly, DataGridViewColumn column)
            {
                this.index = index;
                this.name = name;
                this.width = width;
                this.isReadOnly = isReadOnly;
                this.column = column;
            }

            public string Name
            {
                get { return name; }
            }

            public int Index
            {
                get { return index; }
            }

            /// <summary>
            /// Writes the stored settings onto the wrapped column and returns that same instance.
            /// </summary>
            public DataGridViewColumn GetDataGridViewColumn ()
            {
                column.HeaderText = name;
                column.Name = name;
                column.Width = width;
                column.Frozen = false;
                column.ReadOnly = isReadOnly;
                return column;
            }
        }

        /// <summary>
        /// Becomes true only at the end of initalizeGrid, so grid_CellValueChanged ignores changes
        /// raised while the columns are being set up.
        /// </summary>
        private bool isInitialized = false;
        private INoticedGraphOptionChanged noticed;

        List<Unit> unitList = new List<Unit>();

        Column ColumnNo = new Column(0, "No.", 40, true, new DataGridViewTextBoxColumn());
        Column ColumnGraph = new Column(1, "グラフ", 80, true, new DataGridViewTextBoxColumn());
        Column ColumnComment = new Column(2, "コメント", 200, false, new DataGridViewTextBoxColumn());
        Column ColumnIsShow = new Column(3, "表示", 40, false, new DataGridViewCheckBoxColumn());
        Column ColumnDrawOrder = new Column(4, "描画順", 60, false, new DataGridViewTextBoxColumn());    

        /// <summary>
        /// InitializeComponent must run first because it creates the grid that initalizeGrid
        /// configures.
        /// </summary>
        public GraphOptionControl()
        {
            InitializeComponent();
            initalizeGrid();
        }

        /// <summary>
        /// The owner's way in: its listener, one row per line it draws (the pen is shared, so a
        /// pen changed here draws at once), and whether the row at index is shown.
        /// </summary>
        public void SetListener(INoticedGraphOptionChanged listener)
        {
            noticed = listener;
        }

        public void AddLine(int no, Pen graphPen, string comment, bool isShow)
        {
            addNewUnit(no, graphPen, comment, isShow, no);
            updateGrid();
        }

        public bool IsShow(int index)
        {
            return unitList[index].IsShow;
        }

        private void saveGraphLineSettingForDebug ()
        {

        }

        private void updateGrid ()
        {
            // Setting RowCount adds or removes rows, so the grid always has exactly one row per
            // unit before the cells are filled.
            grid.RowCount = unitList.Count;

            for (int i = 0; i < unitList.Count; i++)
            {
                grid[ColumnNo.Index, i].Value = unitList[i].No.ToString();
                // The Pen object itself is stored, but the cell never shows it as text because
                // grid_CellPainting draws that column by hand.
                grid[ColumnGraph.Index, i].Value = unitList[i].GraphPen;
                grid[ColumnComment.Index, i].Value = unitList[i].Comment;
                grid[ColumnIsShow.Index, i].Value = unitList[i].IsShow;
                grid[ColumnDrawOrder.Index, i].Value = unitList[i].DrawOrder;
            }
        }

        /// <summary>
        /// Appends first and then calls setDrawOrder, so the new unit is already counted when the
        /// draw orders are compared.
        /// </summary>
        private void addNewUnit (int no, Pen graphPen, string comment, bool isShow, int drawOrder)
        {
            Unit unit = new Unit();
            unit.No = no;
            unit.GraphPen = graphPen;
            unit.Comment = comment;
            unit.IsShow = isShow;
            unit.DrawOrder = drawOrder;
            unitList.Add(unit);
            setDrawOrder(unit);
        }

        /// <summary>
        /// Finds the highest DrawOrder and how many units share it, with the new unit included. If
        /// the new unit alone holds that value, nothing changes. Otherwise every unit ranked
        /// strictly above it moves up by one. Example: orders 0,1,2 plus a new 1 give max 2 with
        /// count 1, so the 2 becomes 3 and the list is 0,1,3,1.
        /// </summary>
        private void setDrawOrder (Unit insertUnit)
        {
            // Starts at 0, so if every order is negative the count stays 0 and the shifting loop
            // always runs.
            int maxDrawOrder = 0;
            int sameLevelCount = 0;

            for (int i = 0; i < unitList.Count; i++)
            {
                if (maxDrawOrder < unitList[i].DrawOrder)
                {
                    maxDrawOrder = unitList[i].DrawOrder;
                    sameLevelCount = 1;
                }
                else if (maxDrawOrder == unitList[i].DrawOrder)
                {
                    sameLevelCount++;
                }
            }

            if ((maxDrawOrder == insertUnit.DrawOrder) && (sameLevelCount == 1))
            {
                //最下位
                return;
            }

            // The new unit is never shifted, because its own DrawOrder is not greater than itself.
            int order = 0;
            while (order < unitList.Count)
            {
                if (unitList[order].DrawOrder > insertUnit.DrawOrder)
                {
                    unitList[order].DrawOrder += 1;
                }
                order += 1;
            }
        }

        private void initalizeGrid()
        {
            grid.Left = 0;
            grid.Top = 0;
            grid.Width = this.ClientSize.Width;
            grid.Height = this.ClientSize.Height;
            grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            grid.Margin = new Padding(0, 0, 0, 0);
            grid.AllowUserToAddRows = false;
            grid.ScrollBars = ScrollBars.Both;
            // With the whole grid read-only, a checkbox cannot flip on its own, so grid_CellClick
            // applies the toggle through the Unit instead.
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            // The add order must match each Column's Index.
            grid.Columns.Add(ColumnNo.GetDataGridViewColumn());
            grid.Columns.Add(ColumnGraph.GetDataGridViewColumn());
            grid.Columns.Add(ColumnComment.GetDataGridViewColumn());
            grid.Columns.Add(ColumnIsShow.GetDataGridViewColumn());
            grid.Columns.Add(ColumnDrawOrder.GetDataGridViewColumn());
            isInitialized = true;

        }

        /// <summary>
        /// Commits at once so that an edited cell raises CellValueChanged immediately rather than
        /// when the current cell moves.
        /// </summary>
        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Skips changes during setup and changes on header cells, which have an index of -1.
        /// </summary>
        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!isInitialized) { return; }
            if (e.RowIndex < 0) { return; }
            if (e.ColumnIndex < 0) { return; }
        }

        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == ColumnGraph.Index)
            {
                if (0 <= e.RowIndex)
                {
                    int rowIndex = e.RowIndex;
                    // Row indexes come straight from the grid, so this relies on unitList and the
                    // grid rows being the same length and order.
                    Unit unit = unitList[rowIndex];

                    using (FormSelectGraphLine dlg = new FormSelectGraphLine())
                    {
                        dlg.SelectedPen = unit.GraphPen;
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            updateGrid();
                            noticed.Noticed();
                            saveGraphLineSettingForDebug();
                        }
                    }
                }
            }
            else if (e.ColumnIndex == ColumnIsShow.Index)
            {
                if (0 <= e.RowIndex)
                {
                    int rowIndex = e.RowIndex;
                    Unit unit = unitList[rowIndex];
                    // Uses the opposite of the value the cell currently shows, stores it on the
                    // unit, and then redraws every row from the list.
                    unit.IsShow = !((bool)grid[e.ColumnIndex, e.RowIndex].Value);
                    updateGrid();
                    noticed.Noticed();
                }
            }
        }

        /// <summary>
        /// Replaces the default look of the pen column with a white cell holding a horizontal
        /// sample of the pen, or an empty white cell when the pen is null.
        /// </summary>
        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == ColumnGraph.Index)
                {
                    if (0 <= e.RowIndex)
                    {
                        int rowIndex = e.RowIndex;
                        Unit unit = unitList[rowIndex];

                        if (unit.GraphPen != null)
                        {
                            Rectangle rect = e.CellBounds;
                            // The line runs from 20% to 80% of the cell width at half its height.
                            // For example, a cell at X=40, Y=0 that is 80 wide and 21 high gives x
                            // from 56 to 104 at y=10.
                            int lineX1 = (int)(rect.X + (rect.Width * 0.2));
                            int lineY1 = (int)(rect.Y + (rect.Height * 0.5));
                            int lineX2 = (int)(rect.X + (rect.Width * 0.8));
                            int lineY2 = lineY1;

                            // Draws only when the background part is requested, so partial
                            // repaints that exclude it fall back to default painting.
                            if ((e.PaintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
                            {
                                e.Graphics.FillRectangle(Brushes.White, e.CellBounds);
                                e.Graphics.DrawLine(unit.GraphPen, lineX1, lineY1, lineX2, lineY2);
                                e.Paint(e.ClipBounds, DataGridViewPaintParts.Border);
                                // Stops the grid's own painting, so no text for the stored Pen is
                                // drawn over the line.
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            if ((e.PaintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
                            {
                                e.Graphics.FillRectangle(Brushes.White, e.CellBounds);
                                e.Paint(e.ClipBounds, DataGridViewPaintParts.Border);
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
