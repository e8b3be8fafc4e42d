namespace GraphLib
{
    partial class GridDisplayX
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridDisplayX));
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.pbxGrid = new System.Windows.Forms.PictureBox();
            this.gridScrollBarX = new GraphLib.GridScrollBarX();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomIn.Image")));
            this.btnZoomIn.Location = new System.Drawing.Point(497, 64);
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Size = new System.Drawing.Size(35, 25);
            this.btnZoomIn.TabIndex = 20;
            this.btnZoomIn.Text = "+";
            this.btnZoomIn.UseVisualStyleBackColor = true;
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomOut.Image")));
            this.btnZoomOut.Location = new System.Drawing.Point(0, 63);
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Size = new System.Drawing.Size(36, 25);
            this.btnZoomOut.TabIndex = 19;
            this.btnZoomOut.Text = "-";
            this.btnZoomOut.UseVisualStyleBackColor = true;
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // pbxGrid
            // 
            this.pbxGrid.BackColor = System.Drawing.SystemColors.Control;
            this.pbxGrid.Location = new System.Drawing.Point(0, 0);
            this.pbxGrid.Name = "pbxGrid";
            this.pbxGrid.Size = new System.Drawing.Size(532, 62);
            this.pbxGrid.TabIndex = 17;
            this.pbxGrid.TabStop = false;
            this.pbxGrid.Click += new System.EventHandler(this.pbxGrid_Click);
            this.pbxGrid.Paint += new System.Windows.Forms.PaintEventHandler(this.pbxGrid_Paint);
            // 
            // gridScrollBarX
            // 
            this.gridScrollBarX.Location = new System.Drawing.Point(39, 64);
            this.gridScrollBarX.Name = "gridScrollBarX";
            this.gridScrollBarX.Size = new System.Drawing.Size(455, 25);
            this.gridScrollBarX.TabIndex = 22;
            // 
            // GridDisplayX
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.gridScrollBarX);
            this.Controls.Add(this.btnZoomIn);
            this.Controls.Add(this.btnZoomOut);
            this.Controls.Add(this.pbxGrid);
            this.Name = "GridDisplayX";
            this.Size = new System.Drawing.Size(532, 117);
            this.Click += new System.EventHandler(this.GridDisplayX_Click);
            this.Resize += new System.EventHandler(this.GridDisplayX_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnZoomIn;
        private System.Windows.Forms.Button btnZoomOut;
        private System.Windows.Forms.PictureBox pbxGrid;
        private GridScrollBarX gridScrollBarX;
    }
}
