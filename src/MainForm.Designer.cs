namespace ModelViewer
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exportXYZToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportPTSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportPLYToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLastFile1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLastFile2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLastFile3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLastFile4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLastFile5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusBar = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusFile = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pctSurface = new System.Windows.Forms.PictureBox();
            this.tabModes = new System.Windows.Forms.TabControl();
            this.imageListModes = new System.Windows.Forms.ImageList(this.components);
            this.tabView = new System.Windows.Forms.TabPage();
            this.fileInfo = new System.Windows.Forms.DataGridView();
            this.colCaption = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelView_ver1 = new System.Windows.Forms.Panel();
            this.radioSurface = new System.Windows.Forms.RadioButton();
            this.radioReflectivity = new System.Windows.Forms.RadioButton();
            this.radioReflWidth = new System.Windows.Forms.RadioButton();
            this.radioColor = new System.Windows.Forms.RadioButton();
            this.radioTemperature = new System.Windows.Forms.RadioButton();
            this.comboPalette = new System.Windows.Forms.ComboBox();
            this.pctPalette = new System.Windows.Forms.PictureBox();
            this.pctPaletteWide = new System.Windows.Forms.PictureBox();
            this.trackPaletteMin = new System.Windows.Forms.TrackBar();
            this.trackPaletteMax = new System.Windows.Forms.TrackBar();
            this.lblLayerRange = new System.Windows.Forms.Label();
            this.lblPaletteRange = new System.Windows.Forms.Label();
            this.panelViewSettings = new System.Windows.Forms.Panel();
            this.chkBacksides = new System.Windows.Forms.CheckBox();
            this.lblAmbient = new System.Windows.Forms.Label();
            this.trackAmbient = new System.Windows.Forms.TrackBar();
            this.tabMeasure = new System.Windows.Forms.TabPage();
            this.measInfo = new System.Windows.Forms.DataGridView();
            this.colQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colShape1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colShape2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelMeasureTools = new System.Windows.Forms.Panel();
            this.btnShape1 = new System.Windows.Forms.Button();
            this.btnShape2 = new System.Windows.Forms.Button();
            this.btnMeasDeleteLast = new System.Windows.Forms.Button();
            this.btnRecompute = new System.Windows.Forms.Button();
            this.chkAutoRecompute = new System.Windows.Forms.CheckBox();
            this.comboUnit = new System.Windows.Forms.ComboBox();
            this.comboMeasView = new System.Windows.Forms.ComboBox();
            this.tabMerge = new System.Windows.Forms.TabPage();
            this.btnMerge = new System.Windows.Forms.Button();
            this.btnMergeDeleteLast = new System.Windows.Forms.Button();
            this.btnMergeDeleteAll = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabModes.SuspendLayout();
            this.SuspendLayout();
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.fileToolStripMenuItem });
            this.menuStrip1.Name = "menuStrip1";
            //
            // fileToolStripMenuItem
            //
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator1,
            this.exportXYZToolStripMenuItem,
            this.exportPTSToolStripMenuItem,
            this.exportPLYToolStripMenuItem,
            this.toolStripSeparator2,
            this.toolStripLastFile1,
            this.toolStripLastFile2,
            this.toolStripLastFile3,
            this.toolStripLastFile4,
            this.toolStripLastFile5,
            this.toolStripSeparator3,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            this.fileToolStripMenuItem.DropDownOpening += new System.EventHandler(this.fileToolStripMenuItem_DropDownOpening);
            this.openToolStripMenuItem.Image = global::ModelViewer.Resource1.openHS;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O;
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            this.saveToolStripMenuItem.Image = global::ModelViewer.Resource1.saveHS;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S;
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Text = "Save &As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            this.exportXYZToolStripMenuItem.Name = "exportXYZToolStripMenuItem";
            this.exportXYZToolStripMenuItem.Text = "Export XYZ...";
            this.exportXYZToolStripMenuItem.Click += new System.EventHandler(this.exportXYZToolStripMenuItem_Click);
            this.exportPTSToolStripMenuItem.Name = "exportPTSToolStripMenuItem";
            this.exportPTSToolStripMenuItem.Text = "Export PTS...";
            this.exportPTSToolStripMenuItem.Click += new System.EventHandler(this.exportPTSToolStripMenuItem_Click);
            this.exportPLYToolStripMenuItem.Name = "exportPLYToolStripMenuItem";
            this.exportPLYToolStripMenuItem.Text = "Export PLY...";
            this.exportPLYToolStripMenuItem.Click += new System.EventHandler(this.exportPLYToolStripMenuItem_Click);
            this.toolStripLastFile1.Name = "toolStripLastFile1";
            this.toolStripLastFile1.Click += new System.EventHandler(this.toolStripLastFile_Click);
            this.toolStripLastFile2.Name = "toolStripLastFile2";
            this.toolStripLastFile2.Click += new System.EventHandler(this.toolStripLastFile_Click);
            this.toolStripLastFile3.Name = "toolStripLastFile3";
            this.toolStripLastFile3.Click += new System.EventHandler(this.toolStripLastFile_Click);
            this.toolStripLastFile4.Name = "toolStripLastFile4";
            this.toolStripLastFile4.Click += new System.EventHandler(this.toolStripLastFile_Click);
            this.toolStripLastFile5.Name = "toolStripLastFile5";
            this.toolStripLastFile5.Click += new System.EventHandler(this.toolStripLastFile_Click);
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            //
            // statusStrip1
            //
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.statusBar, this.statusFile, this.statusVersion });
            this.statusStrip1.Name = "statusStrip1";
            this.statusBar.Name = "statusBar";
            this.statusBar.Spring = true;
            this.statusBar.Text = "Ready.";
            this.statusBar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.statusFile.Name = "statusFile";
            this.statusVersion.Name = "statusVersion";
            //
            // splitContainer1
            //
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.pctSurface);
            this.splitContainer1.Panel2.Controls.Add(this.tabModes);
            this.splitContainer1.Size = new System.Drawing.Size(1184, 690);
            this.splitContainer1.SplitterDistance = 780;
            //
            // pctSurface
            //
            this.pctSurface.BackColor = System.Drawing.Color.Black;
            this.pctSurface.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pctSurface.Name = "pctSurface";
            this.pctSurface.Resize += new System.EventHandler(this.pctSurface_Resize);
            //
            // tabModes
            //
            this.imageListModes.Images.Add(global::ModelViewer.Resource1.SURFACE);
            this.imageListModes.Images.Add(global::ModelViewer.Resource1.InsertShape_32);
            this.imageListModes.Images.Add(global::ModelViewer.Resource1.merge_cells_icon);
            this.tabModes.Controls.Add(this.tabView);
            this.tabModes.Controls.Add(this.tabMeasure);
            this.tabModes.Controls.Add(this.tabMerge);
            this.tabModes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabModes.ImageList = this.imageListModes;
            this.tabModes.Name = "tabModes";
            this.tabModes.SelectedIndexChanged += new System.EventHandler(this.tabModes_SelectedIndexChanged);
            //
            // tabView
            //
            this.tabView.Controls.Add(this.panelViewSettings);
            this.tabView.Controls.Add(this.panelView_ver1);
            this.tabView.Controls.Add(this.fileInfo);
            this.tabView.ImageIndex = 0;
            this.tabView.Name = "tabView";
            this.tabView.Text = "View";
            //
            // fileInfo
            //
            this.fileInfo.AllowUserToAddRows = false;
            this.fileInfo.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.fileInfo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colCaption, this.colValue });
            this.fileInfo.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.fileInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.fileInfo.Name = "fileInfo";
            this.fileInfo.ReadOnly = true;
            this.fileInfo.RowHeadersVisible = false;
            this.fileInfo.Size = new System.Drawing.Size(390, 220);
            this.fileInfo.Visible = false;
            this.colCaption.HeaderText = "Property";
            this.colCaption.Name = "colCaption";
            this.colCaption.Width = 140;
            this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.HeaderText = "Value";
            this.colValue.Name = "colValue";
            //
            // panelView_ver1
            //
            this.panelView_ver1.Controls.Add(this.radioSurface);
            this.panelView_ver1.Controls.Add(this.radioReflectivity);
            this.panelView_ver1.Controls.Add(this.radioReflWidth);
            this.panelView_ver1.Controls.Add(this.radioColor);
            this.panelView_ver1.Controls.Add(this.radioTemperature);
            this.panelView_ver1.Controls.Add(this.comboPalette);
            this.panelView_ver1.Controls.Add(this.pctPalette);
            this.panelView_ver1.Controls.Add(this.pctPaletteWide);
            this.panelView_ver1.Controls.Add(this.trackPaletteMin);
            this.panelView_ver1.Controls.Add(this.trackPaletteMax);
            this.panelView_ver1.Controls.Add(this.lblLayerRange);
            this.panelView_ver1.Controls.Add(this.lblPaletteRange);
            this.panelView_ver1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelView_ver1.Name = "panelView_ver1";
            this.panelView_ver1.Size = new System.Drawing.Size(390, 340);
            this.panelView_ver1.Visible = false;
            this.radioSurface.Image = global::ModelViewer.Resource1.SURFACE;
            this.radioSurface.Location = new System.Drawing.Point(8, 6);
            this.radioSurface.Name = "radioSurface";
            this.radioSurface.Size = new System.Drawing.Size(180, 24);
            this.radioSurface.Text = "Surface";
            this.radioSurface.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.radioSurface.CheckedChanged += new System.EventHandler(this.radioLayer_CheckedChanged);
            this.radioReflectivity.Image = global::ModelViewer.Resource1.REFLECTIVITY;
            this.radioReflectivity.Location = new System.Drawing.Point(8, 32);
            this.radioReflectivity.Name = "radioReflectivity";
            this.radioReflectivity.Size = new System.Drawing.Size(180, 24);
            this.radioReflectivity.Text = "Reflectivity";
            this.radioReflectivity.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.radioReflectivity.CheckedChanged += new System.EventHandler(this.radioLayer_CheckedChanged);
            this.radioReflWidth.Image = global::ModelViewer.Resource1.REFL_WIDTH;
            this.radioReflWidth.Location = new System.Drawing.Point(8, 58);
            this.radioReflWidth.Name = "radioReflWidth";
            this.radioReflWidth.Size = new System.Drawing.Size(180, 24);
            this.radioReflWidth.Text = "Reflection Width";
            this.radioReflWidth.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.radioReflWidth.CheckedChanged += new System.EventHandler(this.radioLayer_CheckedChanged);
            this.radioColor.Image = global::ModelViewer.Resource1.COLOR;
            this.radioColor.Location = new System.Drawing.Point(8, 84);
            this.radioColor.Name = "radioColor";
            this.radioColor.Size = new System.Drawing.Size(180, 24);
            this.radioColor.Text = "Color";
            this.radioColor.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.radioColor.CheckedChanged += new System.EventHandler(this.radioLayer_CheckedChanged);
            this.radioTemperature.Image = global::ModelViewer.Resource1.TEMPERATURE;
            this.radioTemperature.Location = new System.Drawing.Point(8, 110);
            this.radioTemperature.Name = "radioTemperature";
            this.radioTemperature.Size = new System.Drawing.Size(180, 24);
            this.radioTemperature.Text = "Temperature";
            this.radioTemperature.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.radioTemperature.CheckedChanged += new System.EventHandler(this.radioLayer_CheckedChanged);
            this.comboPalette.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboPalette.Items.AddRange(new object[] { "Grayscale", "Rainbow", "Thermal" });
            this.comboPalette.Location = new System.Drawing.Point(8, 142);
            this.comboPalette.Name = "comboPalette";
            this.comboPalette.SelectedIndex = 1;
            this.comboPalette.Size = new System.Drawing.Size(256, 21);
            this.comboPalette.SelectedIndexChanged += new System.EventHandler(this.comboPalette_SelectedIndexChanged);
            this.pctPalette.Location = new System.Drawing.Point(8, 170);
            this.pctPalette.Name = "pctPalette";
            this.pctPalette.Size = new System.Drawing.Size(256, 16);
            this.pctPaletteWide.Location = new System.Drawing.Point(8, 194);
            this.pctPaletteWide.Name = "pctPaletteWide";
            this.pctPaletteWide.Size = new System.Drawing.Size(256, 16);
            this.trackPaletteMin.Location = new System.Drawing.Point(0, 212);
            this.trackPaletteMin.Maximum = 300;
            this.trackPaletteMin.Name = "trackPaletteMin";
            this.trackPaletteMin.Size = new System.Drawing.Size(272, 45);
            this.trackPaletteMin.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackPaletteMin.Value = 100;
            this.trackPaletteMin.Scroll += new System.EventHandler(this.trackPaletteMin_Scroll);
            this.trackPaletteMax.Location = new System.Drawing.Point(0, 256);
            this.trackPaletteMax.Maximum = 300;
            this.trackPaletteMax.Name = "trackPaletteMax";
            this.trackPaletteMax.Size = new System.Drawing.Size(272, 45);
            this.trackPaletteMax.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackPaletteMax.Value = 200;
            this.trackPaletteMax.Scroll += new System.EventHandler(this.trackPaletteMax_Scroll);
            this.lblLayerRange.Location = new System.Drawing.Point(8, 302);
            this.lblLayerRange.Name = "lblLayerRange";
            this.lblLayerRange.Size = new System.Drawing.Size(370, 14);
            this.lblPaletteRange.Location = new System.Drawing.Point(8, 320);
            this.lblPaletteRange.Name = "lblPaletteRange";
            this.lblPaletteRange.Size = new System.Drawing.Size(370, 14);
            //
            // panelViewSettings
            //
            this.panelViewSettings.Controls.Add(this.chkBacksides);
            this.panelViewSettings.Controls.Add(this.lblAmbient);
            this.panelViewSettings.Controls.Add(this.trackAmbient);
            this.panelViewSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelViewSettings.Name = "panelViewSettings";
            this.panelViewSettings.Size = new System.Drawing.Size(390, 80);
            this.chkBacksides.Checked = true;
            this.chkBacksides.Location = new System.Drawing.Point(8, 6);
            this.chkBacksides.Name = "chkBacksides";
            this.chkBacksides.Size = new System.Drawing.Size(250, 24);
            this.chkBacksides.Text = "Show model backsides";
            this.chkBacksides.CheckedChanged += new System.EventHandler(this.chkBacksides_CheckedChanged);
            this.lblAmbient.Location = new System.Drawing.Point(8, 38);
            this.lblAmbient.Name = "lblAmbient";
            this.lblAmbient.Size = new System.Drawing.Size(90, 20);
            this.lblAmbient.Text = "Ambient light";
            this.trackAmbient.Location = new System.Drawing.Point(100, 32);
            this.trackAmbient.Maximum = 100;
            this.trackAmbient.Name = "trackAmbient";
            this.trackAmbient.Size = new System.Drawing.Size(170, 45);
            this.trackAmbient.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackAmbient.Scroll += new System.EventHandler(this.trackAmbient_Scroll);
            //
            // tabMeasure
            //
            this.tabMeasure.Controls.Add(this.measInfo);
            this.tabMeasure.Controls.Add(this.panelMeasureTools);
            this.tabMeasure.ImageIndex = 1;
            this.tabMeasure.Name = "tabMeasure";
            this.tabMeasure.Text = "Measure";
            //
            // measInfo
            //
            this.measInfo.AllowUserToAddRows = false;
            this.measInfo.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.measInfo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colQuantity, this.colShape1, this.colShape2 });
            this.measInfo.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.measInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.measInfo.Name = "measInfo";
            this.measInfo.ReadOnly = true;
            this.measInfo.RowHeadersVisible = false;
            this.colQuantity.HeaderText = "Quantity";
            this.colQuantity.Name = "colQuantity";
            this.colQuantity.Width = 150;
            this.colShape1.HeaderText = "Shape 1";
            this.colShape1.Name = "colShape1";
            this.colShape1.Width = 110;
            this.colShape2.HeaderText = "Shape 2";
            this.colShape2.Name = "colShape2";
            this.colShape2.Width = 110;
            //
            // panelMeasureTools
            //
            this.panelMeasureTools.Controls.Add(this.btnShape1);
            this.panelMeasureTools.Controls.Add(this.btnShape2);
            this.panelMeasureTools.Controls.Add(this.btnMeasDeleteLast);
            this.panelMeasureTools.Controls.Add(this.btnRecompute);
            this.panelMeasureTools.Controls.Add(this.chkAutoRecompute);
            this.panelMeasureTools.Controls.Add(this.comboUnit);
            this.panelMeasureTools.Controls.Add(this.comboMeasView);
            this.panelMeasureTools.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMeasureTools.Name = "panelMeasureTools";
            this.panelMeasureTools.Size = new System.Drawing.Size(390, 104);
            this.btnShape1.Image = global::ModelViewer.Resource1.ball_red;
            this.btnShape1.Location = new System.Drawing.Point(8, 6);
            this.btnShape1.Name = "btnShape1";
            this.btnShape1.Size = new System.Drawing.Size(90, 28);
            this.btnShape1.Text = "Shape 1";
            this.btnShape1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnShape1.Click += new System.EventHandler(this.btnShape1_Click);
            this.btnShape2.Image = global::ModelViewer.Resource1.ball_blue;
            this.btnShape2.Location = new System.Drawing.Point(104, 6);
            this.btnShape2.Name = "btnShape2";
            this.btnShape2.Size = new System.Drawing.Size(90, 28);
            this.btnShape2.Text = "Shape 2";
            this.btnShape2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnShape2.Click += new System.EventHandler(this.btnShape2_Click);
            this.btnMeasDeleteLast.Location = new System.Drawing.Point(200, 6);
            this.btnMeasDeleteLast.Name = "btnMeasDeleteLast";
            this.btnMeasDeleteLast.Size = new System.Drawing.Size(120, 28);
            this.btnMeasDeleteLast.Text = "Delete last point";
            this.btnMeasDeleteLast.Click += new System.EventHandler(this.btnMeasDeleteLast_Click);
            this.btnRecompute.Location = new System.Drawing.Point(8, 40);
            this.btnRecompute.Name = "btnRecompute";
            this.btnRecompute.Size = new System.Drawing.Size(90, 28);
            this.btnRecompute.Text = "Recompute";
            this.btnRecompute.Click += new System.EventHandler(this.btnRecompute_Click);
            this.chkAutoRecompute.Checked = true;
            this.chkAutoRecompute.Location = new System.Drawing.Point(104, 42);
            this.chkAutoRecompute.Name = "chkAutoRecompute";
            this.chkAutoRecompute.Size = new System.Drawing.Size(130, 24);
            this.chkAutoRecompute.Text = "Auto recompute";
            this.chkAutoRecompute.CheckedChanged += new System.EventHandler(this.chkAutoRecompute_CheckedChanged);
            this.comboUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboUnit.Items.AddRange(new object[] { "mm", "cm", "dm", "m" });
            this.comboUnit.Location = new System.Drawing.Point(8, 76);
            this.comboUnit.Name = "comboUnit";
            this.comboUnit.SelectedIndex = 0;
            this.comboUnit.Size = new System.Drawing.Size(90, 21);
            this.comboUnit.SelectedIndexChanged += new System.EventHandler(this.comboUnit_SelectedIndexChanged);
            this.comboMeasView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboMeasView.Items.AddRange(new object[] { "Direct shape", "Snapped shape", "Cut plane", "Inter-shape" });
            this.comboMeasView.Location = new System.Drawing.Point(104, 76);
            this.comboMeasView.Name = "comboMeasView";
            this.comboMeasView.SelectedIndex = 1;
            this.comboMeasView.Size = new System.Drawing.Size(150, 21);
            this.comboMeasView.SelectedIndexChanged += new System.EventHandler(this.comboMeasView_SelectedIndexChanged);
            //
            // tabMerge
            //
            this.tabMerge.Controls.Add(this.btnMerge);
            this.tabMerge.Controls.Add(this.btnMergeDeleteLast);
            this.tabMerge.Controls.Add(this.btnMergeDeleteAll);
            this.tabMerge.ImageIndex = 2;
            this.tabMerge.Name = "tabMerge";
            this.tabMerge.Text = "Merge";
            this.btnMerge.Image = global::ModelViewer.Resource1.merge_cells_icon;
            this.btnMerge.Location = new System.Drawing.Point(8, 8);
            this.btnMerge.Name = "btnMerge";
            this.btnMerge.Size = new System.Drawing.Size(90, 28);
            this.btnMerge.Text = "Merge";
            this.btnMerge.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnMerge.Click += new System.EventHandler(this.btnMerge_Click);
            this.btnMergeDeleteLast.Location = new System.Drawing.Point(104, 8);
            this.btnMergeDeleteLast.Name = "btnMergeDeleteLast";
            this.btnMergeDeleteLast.Size = new System.Drawing.Size(120, 28);
            this.btnMergeDeleteLast.Text = "Delete last point";
            this.btnMergeDeleteLast.Click += new System.EventHandler(this.btnMergeDeleteLast_Click);
            this.btnMergeDeleteAll.Location = new System.Drawing.Point(230, 8);
            this.btnMergeDeleteAll.Name = "btnMergeDeleteAll";
            this.btnMergeDeleteAll.Size = new System.Drawing.Size(90, 28);
            this.btnMergeDeleteAll.Text = "Delete all";
            this.btnMergeDeleteAll.Click += new System.EventHandler(this.btnMergeDeleteAll_Click);
            //
            // MainForm
            //
            this.ClientSize = new System.Drawing.Size(1184, 736);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "ModelViewer";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tabModes.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exportXYZToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportPTSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportPLYToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        public System.Windows.Forms.ToolStripMenuItem toolStripLastFile1;
        public System.Windows.Forms.ToolStripMenuItem toolStripLastFile2;
        public System.Windows.Forms.ToolStripMenuItem toolStripLastFile3;
        public System.Windows.Forms.ToolStripMenuItem toolStripLastFile4;
        public System.Windows.Forms.ToolStripMenuItem toolStripLastFile5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        public System.Windows.Forms.ToolStripStatusLabel statusBar;
        public System.Windows.Forms.ToolStripStatusLabel statusFile;
        public System.Windows.Forms.ToolStripStatusLabel statusVersion;
        public System.Windows.Forms.SplitContainer splitContainer1;
        public System.Windows.Forms.PictureBox pctSurface;
        private System.Windows.Forms.TabControl tabModes;
        private System.Windows.Forms.ImageList imageListModes;
        private System.Windows.Forms.TabPage tabView;
        public System.Windows.Forms.DataGridView fileInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCaption;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        public System.Windows.Forms.Panel panelView_ver1;
        public System.Windows.Forms.RadioButton radioSurface;
        public System.Windows.Forms.RadioButton radioReflectivity;
        public System.Windows.Forms.RadioButton radioReflWidth;
        public System.Windows.Forms.RadioButton radioColor;
        public System.Windows.Forms.RadioButton radioTemperature;
        private System.Windows.Forms.ComboBox comboPalette;
        private System.Windows.Forms.PictureBox pctPalette;
        private System.Windows.Forms.PictureBox pctPaletteWide;
        private System.Windows.Forms.TrackBar trackPaletteMin;
        private System.Windows.Forms.TrackBar trackPaletteMax;
        private System.Windows.Forms.Label lblLayerRange;
        private System.Windows.Forms.Label lblPaletteRange;
        private System.Windows.Forms.Panel panelViewSettings;
        private System.Windows.Forms.CheckBox chkBacksides;
        private System.Windows.Forms.Label lblAmbient;
        private System.Windows.Forms.TrackBar trackAmbient;
        private System.Windows.Forms.TabPage tabMeasure;
        public System.Windows.Forms.DataGridView measInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colQuantity;
        private System.Windows.Forms.DataGridViewTextBoxColumn colShape1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colShape2;
        private System.Windows.Forms.Panel panelMeasureTools;
        private System.Windows.Forms.Button btnShape1;
        private System.Windows.Forms.Button btnShape2;
        private System.Windows.Forms.Button btnMeasDeleteLast;
        private System.Windows.Forms.Button btnRecompute;
        private System.Windows.Forms.CheckBox chkAutoRecompute;
        private System.Windows.Forms.ComboBox comboUnit;
        private System.Windows.Forms.ComboBox comboMeasView;
        private System.Windows.Forms.TabPage tabMerge;
        private System.Windows.Forms.Button btnMerge;
        private System.Windows.Forms.Button btnMergeDeleteLast;
        private System.Windows.Forms.Button btnMergeDeleteAll;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    }
}
