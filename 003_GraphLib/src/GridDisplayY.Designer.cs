namespace GraphLib
{
    partial class GridDisplayY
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridDisplayY));
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.gridScrollBarY = new GraphLib.GridScrollBarY();
            this.pbxGrid = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomIn.Image")));
            this.btnZoomIn.Location = new System.Drawing.Point(84, 0);
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Size = new System.Drawing.Size(22, 25);
            this.btnZoomIn.TabIndex = 16;
            this.btnZoomIn.Text = "+";
            this.btnZoomIn.UseVisualStyleBackColor = true;
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomOut.Image")));
            this.btnZoomOut.Location = new System.Drawing.Point(84, 392);
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Size = new System.Drawing.Size(22, 25);
            this.btnZoomOut.TabIndex = 15;
            this.btnZoomOut.Text = "-";
            this.btnZoomOut.UseVisualStyleBackColor = true;
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // gridScrollBarY
            // 
            this.gridScrollBarY.Location = new System.Drawing.Point(84, 30);
            this.gridScrollBarY.Name = "gridScrollBarY";
            this.gridScrollBarY.Size = new System.Drawing.Size(22, 359);
            this.gridScrollBarY.TabIndex = 14;
            // 
            // pbxGrid
            // 
            this.pbxGrid.BackColor = System.Drawing.SystemColors.Control;
            this.pbxGrid.Location = new System.Drawing.Point(0, 0);
            this.pbxGrid.Name = "pbxGrid";
            this.pbxGrid.Size = new System.Drawing.Size(81, 420);
            this.pbxGrid.TabIndex = 13;
            this.pbxGrid.TabStop = false;
            this.pbxGrid.Click += new System.EventHandler(this.pbxGrid_Click);
            this.pbxGrid.Paint += new System.Windows.Forms.PaintEventHandler(this.pbxGrid_Paint);
            // 
            // GridDisplayY
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.btnZoomIn);
            this.Controls.Add(this.btnZoomOut);
            this.Controls.Add(this.gridScrollBarY);
            this.Controls.Add(this.pbxGrid);
            this.Name = "GridDisplayY";
            this.Size = new System.Drawing.Size(132, 418);
            this.Click += new System.EventHandler(this.GridDisplayY_Click);
            this.Resize += new System.EventHandler(this.GridDisplayY_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnZoomIn;
        private System.Windows.Forms.Button btnZoomOut;
        private GridScrollBarY gridScrollBarY;
        private System.Windows.Forms.PictureBox pbxGrid;
    }
}
