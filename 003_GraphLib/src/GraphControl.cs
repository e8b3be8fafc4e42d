/*
 * Lays out a plot surface with one bottom axis panel and up to three side axis panels, and keeps
 * their bounds in step with the control's size. The constructor builds one shared contents object
 * and a map from axis index to panel. Initialize must then hand that object to every child, switch
 * side axes on or off, run a first layout and register each axis panel to hear about clicked
 * points. Each layout pass on load, resize or client-size change recomputes bounds and then pushes
 * the plot size and origin offsets into the shared contents. Wheel and key input go to the static
 * scroll/zoom controller.
 */
using Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GraphLib
{
    public class GraphControl : UserControl
    {
        GraphContents contents;
        /// <summary>
        /// Holds all four axis panels by index, so Initialize can register each of them as a click
        /// listener in one loop.
        /// </summary>
        Dictionary<GridIndex, GridDisplay> gridDisplayDictionary;
        bool isInialized;
        GraphPictureBox pbxGraphDisplay;
        GridDisplayY gridDisplayY1;
        GridDisplayY gridDisplayY2;
        GridDisplayY gridDisplayY3;
        GridDisplayX gridDisplayX1;
        /// <summary>
        /// Static, so it is shared by every instance. While it is true, which is its default, each
        /// layout pass returns at once and the contents never receive a size.
        /// </summary>
        public static bool IsDesignMode = true;

        /// <summary>
        /// When true, the plot is made square, using the smaller of the computed width and height.
        /// </summary>
        public bool IsRegularTetragon = false;

        private IContainer components = null;

        public GraphControl()
        {
            InitializeComponent();

            if (DesignMode == true)
            {
            }
            else
            {
                contents = new GraphContents(this);
                gridDisplayX1.GridDirection = GridDisplay.Direction.Bottom;
                gridDisplayY1.GridDirection = GridDisplay.Direction.Left;
                gridDisplayY2.GridDirection = GridDisplay.Direction.Right;
                gridDisplayY3.GridDirection = GridDisplay.Direction.Right;
                gridDisplayDictionary = new Dictionary<GridIndex, GridDisplay>();
                gridDisplayDictionary.Add(GridIndex.X1, gridDisplayX1);
                gridDisplayDictionary.Add(GridIndex.Y1, gridDisplayY1);
                gridDisplayDictionary.Add(GridIndex.Y2, gridDisplayY2);
                gridDisplayDictionary.Add(GridIndex.Y3, gridDisplayY3);
            }
        }

        /// <summary>
        /// The Enabled flags set here are what fitClientSize reads when it reserves width for each
        /// side axis.
        /// </summary>
        public void Initialize(bool isEnableY1, bool isEnableY2, bool isEnableY3)
        {
            pbxGraphDisplay.Initialize(contents);
            gridDisplayX1.Initialize(contents, GridDisplay.Direction.Bottom, GridIndex.X1);
            gridDisplayY1.Initialize(contents, GridDisplay.Direction.Left, GridIndex.Y1);
            gridDisplayY2.Initialize(contents, GridDisplay.Direction.Right, GridIndex.Y2);
            gridDisplayY3.Initialize(contents, GridDisplay.Direction.Right, GridIndex.Y3);

            gridDisplayY1.Enabled = isEnableY1;
            gridDisplayY1.Visible = isEnableY1;

            gridDisplayY2.Enabled = isEnableY2;
            gridDisplayY2.Visible = isEnableY2;

            gridDisplayY3.Enabled = isEnableY3;
            gridDisplayY3.Visible = isEnableY3;

            // Runs only after the flags are set, because the plot width depends on how many side
            // axes are enabled.
            isInialized = true;
            fitClientSize();

            foreach (var g in gridDisplayDictionary.Values)
            {
                pbxGraphDisplay.RegisterNoticedList(g);
            }
        }

        private void GraphControl_Load(object sender, EventArgs e)
        {
            fitClientSize();
        }

        /// <summary>
        /// The base method is not called, so the wheel is handled only by the controller.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            ScrollZoomController.OnMouseWheel(e);
        }

        private void GraphControl_ClientSizeChanged(object sender, EventArgs e)
        {
            fitClientSize();
        }

        /// <summary>
        /// Example with a 935x517 client and all three side axes on: the gap is 450, the width is
        /// 935-50-450=435 and the height is 517-20-15-120=362. Y1 sits at (5,5) with a height of
        /// 382 and the plot at (160,15). Y2 starts at 600 and Y3 at 755. X1 lands at (120,392) with
        /// a width of 515. The origin margins come out as 40 and 10.
        /// </summary>
        private void fitClientSize()
        {
            if (IsDesignMode == true || !isInialized)
            {
                return;
            }
            int margin = 5;
            int xGridX = 40;
            int xGridY = 40;
            int yGridX = 10;
            int yGridY = 10;
            int yGridSize = 150;
            int xGridSize = 120;
            int yGridGap = 0;

            if (gridDisplayY1.Enabled == true)
            {
                yGridGap += yGridSize;
            }
            if (gridDisplayY2.Enabled == true)
            {
                yGridGap += yGridSize;
            }
            if (gridDisplayY3.Enabled == true)
            {
                yGridGap += yGridSize;
            }

            // Ten margins are always subtracted, whatever the number of enabled axes.
            int graphWidth = ClientSize.Width - margin * 10 - yGridGap;
            int graphHeight = ClientSize.Height - yGridX - yGridY - margin * 3 - xGridSize;

            if (gridDisplayY1.Enabled == true)
            {
                gridDisplayY1.Left = margin;
                gridDisplayY1.Top = margin;
                gridDisplayY1.Width = yGridSize;
                gridDisplayY1.Height = graphHeight + yGridX + yGridY;
            }
            else
            {
                // A hidden Y1 keeps only its place, so the bottom axis starts at 0 and the plot xGridX in.
                gridDisplayY1.Bounds = new Rectangle(xGridX - margin, margin, 0, graphHeight + yGridX + yGridY);
            }

            pbxGraphDisplay.Left = gridDisplayY1.Right + margin;
            pbxGraphDisplay.Top = margin + yGridX;

            if (IsRegularTetragon == false)
            {
                pbxGraphDisplay.Width = graphWidth;
                pbxGraphDisplay.Height = graphHeight;
            }
            else
            {
                // With 435x362, both sides become 362.
                pbxGraphDisplay.Width = graphWidth <= graphHeight ? graphWidth : graphHeight;
                pbxGraphDisplay.Height = graphWidth <= graphHeight ? graphWidth : graphHeight;
            }

            if (gridDisplayY2.Enabled == true)
            {
                gridDisplayY2.Left = pbxGraphDisplay.Right + margin;
                gridDisplayY2.Top = margin;
                gridDisplayY2.Width = yGridSize;
                gridDisplayY2.Height = graphHeight + yGridX + yGridY;
            }

            if (gridDisplayY3.Enabled == true)
            {
                gridDisplayY3.Left = (gridDisplayY2.Enabled ? gridDisplayY2.Right : pbxGraphDisplay.Right) + margin;
                gridDisplayY3.Top = margin;
                gridDisplayY3.Width = yGridSize;
                gridDisplayY3.Height = graphHeight + yGridX + yGridY;
            }

            // The bottom axis starts xGridX left of the plot and is xGridX+xGridY wider than
            // graphWidth, so its labels can run past both plot edges.
            gridDisplayX1.Left = pbxGraphDisplay.Left - xGridX;
            gridDisplayX1.Top = gridDisplayY1.Bottom + margin;
            gridDisplayX1.Width = graphWidth + xGridX + xGridY;
            gridDisplayX1.Height = xGridSize;

            // The size and both margins must be set before ConstructPaintPoints runs, since they
            // are what it builds from.
            contents.GraphDisplaySize = pbxGraphDisplay.ClientSize;
            contents.GraphOriginMarginX = Math.Abs(gridDisplayX1.Left - pbxGraphDisplay.Left);
            contents.GraphOriginMarginY = Math.Abs(gridDisplayY1.Top - pbxGraphDisplay.Top);
            contents.ConstructPaintPoints();
        }

        public IGraphContents GetIGraphContents()
        {
            return contents;
        }

        /// <summary>
        /// External listeners go into the same list as the axis panels and are told about the same
        /// clicks.
        /// </summary>
        public void RegisterNoticedClickedPoint(INoticedClickPoint noticed)
        {
            pbxGraphDisplay.RegisterNoticedList(noticed);
        }

        private void GraphControl_Resize(object sender, EventArgs e)
        {
            fitClientSize();
        }

        private void GraphControl_KeyDown(object sender, KeyEventArgs e)
        {
            ScrollZoomController.OnKeyDown(e.KeyCode);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            MyDebug.GuiGraph.WriteLine("GraphControl.OnKeyDown");
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Only logs, then defers to the base rules for which keys count as input keys.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            MyDebug.GuiGraph.WriteLine("GraphControl.IsInputKey");
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Every dialog key goes to the controller. Returning true marks it as handled, so base
        /// handling such as moving focus with Tab never happens.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            MyDebug.GuiGraph.WriteLine("GraphControl.ProcessDialogKey");
            ScrollZoomController.OnKeyDown(keyData);
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires Load, ClientSizeChanged and Resize to the layout pass and KeyDown to the
        /// controller. The bounds set here hold only until a layout pass runs with IsDesignMode
        /// false.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridDisplayX1 = new GridDisplayX();
            this.gridDisplayY3 = new GridDisplayY();
            this.gridDisplayY2 = new GridDisplayY();
            this.gridDisplayY1 = new GridDisplayY();
            this.pbxGraphDisplay = new GraphPictureBox();
            ((ISupportInitialize)(this.pbxGraphDisplay)).BeginInit();
            this.SuspendLayout();
            // 
            // gridDisplayX1
            // 
            this.gridDisplayX1.Location = new Point(114, 420);
            this.gridDisplayX1.Name = "gridDisplayX1";
            this.gridDisplayX1.Size = new Size(534, 93);
            this.gridDisplayX1.TabIndex = 15;
            // 
            // gridDisplayY3
            // 
            this.gridDisplayY3.Location = new Point(785, 3);
            this.gridDisplayY3.Name = "gridDisplayY3";
            this.gridDisplayY3.Size = new Size(134, 420);
            this.gridDisplayY3.TabIndex = 14;
            // 
            // gridDisplayY2
            // 
            this.gridDisplayY2.Location = new Point(654, 3);
            this.gridDisplayY2.Name = "gridDisplayY2";
            this.gridDisplayY2.Size = new Size(125, 420);
            this.gridDisplayY2.TabIndex = 12;
            // 
            // gridDisplayY1
            // 
            this.gridDisplayY1.Location = new Point(3, 3);
            this.gridDisplayY1.Name = "gridDisplayY1";
            this.gridDisplayY1.Size = new Size(134, 420);
            this.gridDisplayY1.TabIndex = 11;
            // 
            // pbxGraphDisplay
            // 
            this.pbxGraphDisplay.BackColor = Color.White;
            this.pbxGraphDisplay.Location = new Point(143, 3);
            this.pbxGraphDisplay.Name = "pbxGraphDisplay";
            this.pbxGraphDisplay.Size = new Size(505, 400);
            this.pbxGraphDisplay.TabIndex = 0;
            this.pbxGraphDisplay.TabStop = false;
            // 
            // GraphControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.gridDisplayX1);
            this.Controls.Add(this.gridDisplayY3);
            this.Controls.Add(this.gridDisplayY2);
            this.Controls.Add(this.gridDisplayY1);
            this.Controls.Add(this.pbxGraphDisplay);
            this.Name = "GraphControl";
            this.Size = new Size(935, 517);
            this.Load += new EventHandler(this.GraphControl_Load);
            this.ClientSizeChanged += new EventHandler(this.GraphControl_ClientSizeChanged);
            this.KeyDown += new KeyEventHandler(this.GraphControl_KeyDown);
            this.Resize += new EventHandler(this.GraphControl_Resize);
            ((ISupportInitialize)(this.pbxGraphDisplay)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
