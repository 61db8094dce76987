/*
 * Connects the window's menus, radio buttons, combo boxes, track bars and buttons to a
 * ModelViewer, and updates the window when the viewer raises its events. Control events flow one
 * way into viewer calls. The viewer's model-modified, layer-switched and layer-recolored events
 * flow back to set the title, the layer radios, the palette sliders, the palette images and the
 * range labels. The form is created before its viewer, so the Viewer property must be assigned
 * before any handler that dereferences Viewer runs; only the close and resize handlers allow for a
 * missing viewer. The radiosFollowLayer flag and an equality check on the palette keep the form's
 * own control updates from switching the layer again in the viewer.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ModelViewer
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Set only through the Viewer property; it stays null from construction until Program
        /// assigns it after the form is shown.
        /// </summary>
        private ModelViewer viewer;
        private bool radiosFollowLayer; //the radios follow a switched layer and do not switch it again

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The 3D view that draws into pctSurface and fills this form's controls.
        /// </summary>
        public ModelViewer Viewer
        {
            get { return viewer; }
            set
            {
                // Each assignment subscribes the form's three handlers to the given viewer, so
                // from then on the title, layer radios and palette controls follow it.
                viewer = value;
                viewer.OnModelModifiedChange += new EventHandler(viewer_OnModelModifiedChange);
                viewer.OnLayerSwitched += new EventHandler(viewer_OnLayerSwitched);
                viewer.OnLayerRecolored += new EventHandler(viewer_OnLayerRecolored);
            }
        }

        /// <summary>
        /// Returns the native window handle of pctSurface, the control that the viewer draws into.
        /// </summary>
        public IntPtr getDrawSurface()
        {
            return pctSurface.Handle;
        }

        private void OpenModel(string pathToFile)
        {
            // Only InvalidDataException is caught, and it is shown both in the status bar and in a
            // message box; any other exception from LoadModel leaves this method.
            try
            {
                Viewer.LoadModel(pathToFile);
            }
            catch (InvalidDataException ex)
            {
                statusBar.Text = "Error: " + ex.Message;
                MessageBox.Show(ex.Message, "Wrong file format", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private string AskSavePath(string filter)
        {
            // The filter takes description|pattern pairs. The method returns the chosen path, or
            // null when the dialog is cancelled, and every caller treats null as a reason to skip
            // the save or export.
            saveFileDialog1.Filter = filter;
            return saveFileDialog1.ShowDialog() == DialogResult.OK ? saveFileDialog1.FileName : null;
        }

        private void fileToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Recent-file entries show only when their Tag holds something, and the save and
            // export entries are disabled while the viewer's FileVersion is "0.0".
            foreach (ToolStripMenuItem item in new[] { toolStripLastFile1, toolStripLastFile2, toolStripLastFile3, toolStripLastFile4, toolStripLastFile5 })
                item.Visible = item.Tag != null;
            foreach (ToolStripMenuItem item in new[] { saveToolStripMenuItem, saveAsToolStripMenuItem, exportXYZToolStripMenuItem, exportPTSToolStripMenuItem, exportPLYToolStripMenuItem })
                item.Enabled = Viewer.FileVersion != "0.0";
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK) OpenModel(openFileDialog1.FileName);
        }

        private void toolStripLastFile_Click(object sender, EventArgs e)
        {
            // A Tag that is not a string gives null here, and the click then does nothing.
            string pathToFile = ((ToolStripItem)sender).Tag as string;
            if (pathToFile != null) OpenModel(pathToFile);
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Viewer.SaveModel();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string pathToFile = AskSavePath("Model version 1.0 (*.xml)|*.xml|All files (*.*)|*.*");
            if (pathToFile != null) Viewer.SaveModelAs(pathToFile);
        }

        private void exportXYZToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string pathToFile = AskSavePath("XYZ point cloud (*.xyz)|*.xyz");
            if (pathToFile != null) Viewer.SaveXYZ(pathToFile);
        }

        private void exportPTSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string pathToFile = AskSavePath("PTS point cloud (*.pts)|*.pts");
            if (pathToFile != null) Viewer.SavePTS(pathToFile);
        }

        private void exportPLYToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string pathToFile = AskSavePath("PLY mesh (*.ply)|*.ply");
            if (pathToFile != null) Viewer.SavePLY(pathToFile);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Viewer can still be null if the form closes before Program assigns it.
            if (Viewer != null) Viewer.Exit();
        }

        private void pctSurface_Resize(object sender, EventArgs e)
        {
            // Resize can fire before the Viewer property is set, hence the null check.
            if (Viewer != null) Viewer.ResetGraphics();
        }

        private void viewer_OnModelModifiedChange(object sender, EventArgs e)
        {
            // For example, a FilePath ending in scan.xml with unsaved changes gives the title
            // "ModelViewer - scan.xml (modified)".
            Text = "ModelViewer - " + Path.GetFileName(Viewer.FilePath) + (Viewer.ModelModified ? " (modified)" : "");
        }

        // ---------------- layers and palette ----------------

        private void radioLayer_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking a radio also raises CheckedChanged, so only the newly checked one acts.
            // While radiosFollowLayer is set, the check came from viewer_OnLayerSwitched and must
            // not switch the layer again.
            if (!((RadioButton)sender).Checked || radiosFollowLayer) return;
            if (sender == radioSurface) Viewer.SwitchLayer(ModelViewer.ModelLayers.SURFACE);
            if (sender == radioReflectivity) Viewer.SwitchLayer(ModelViewer.ModelLayers.REFLECTIVITY);
            if (sender == radioReflWidth) Viewer.SwitchLayer(ModelViewer.ModelLayers.REFL_WIDTH);
            if (sender == radioColor) Viewer.SwitchLayer(ModelViewer.ModelLayers.COLOR);
            if (sender == radioTemperature) Viewer.SwitchLayer(ModelViewer.ModelLayers.TEMPERATURE);
        }

        private void comboPalette_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting SelectedIndex from viewer_OnLayerSwitched raises this event too, and the
            // equality check stops it here. The combo's item order must match the order of
            // ReflectionPalettes.
            if (Viewer.ReflectionPalette == (ModelViewer.ReflectionPalettes)comboPalette.SelectedIndex) return;
            Viewer.ReflectionPalette = (ModelViewer.ReflectionPalettes)comboPalette.SelectedIndex;
            // Switching to the layer already shown lets the new palette take effect on it.
            Viewer.SwitchLayer(Viewer.ActualLayer);
        }

        private void trackPaletteMin_Scroll(object sender, EventArgs e)
        {
            // Converts the slider position to a fraction, e.g. Value 25 of Maximum 100 gives 0.25;
            // the float cast keeps the division from truncating to 0.
            Viewer.SetPalleteMinAsPercentage(trackPaletteMin.Value / (float)trackPaletteMin.Maximum);
        }

        private void trackPaletteMax_Scroll(object sender, EventArgs e)
        {
            Viewer.SetPalleteMaxAsPercentage(trackPaletteMax.Value / (float)trackPaletteMax.Maximum);
        }

        private void viewer_OnLayerSwitched(object sender, EventArgs e)
        {
            //a switched layer shows its whole value range: the middle third of the wide palette
            trackPaletteMin.Value = trackPaletteMin.Maximum / 3;
            // Multiplying before dividing keeps the two-thirds mark exact in integers, e.g.
            // Maximum 300 gives 100 and 200. Setting Value from code raises no Scroll event, so
            // these lines do not send new palette limits to the viewer.
            trackPaletteMax.Value = trackPaletteMax.Maximum * 2 / 3;
            comboPalette.SelectedIndex = (int)Viewer.ReflectionPalette;
            //the radio of the shown layer is checked, also where a key switched it
            radiosFollowLayer = true;
            if (Viewer.ActualLayer == ModelViewer.ModelLayers.SURFACE) radioSurface.Checked = true;
            if (Viewer.ActualLayer == ModelViewer.ModelLayers.REFLECTIVITY) radioReflectivity.Checked = true;
            if (Viewer.ActualLayer == ModelViewer.ModelLayers.REFL_WIDTH) radioReflWidth.Checked = true;
            if (Viewer.ActualLayer == ModelViewer.ModelLayers.COLOR) radioColor.Checked = true;
            if (Viewer.ActualLayer == ModelViewer.ModelLayers.TEMPERATURE) radioTemperature.Checked = true;
            // Cleared again so that later clicks on a radio switch the layer.
            radiosFollowLayer = false;
            // Refreshes the palette images and range labels for the new layer.
            viewer_OnLayerRecolored(sender, e);
        }

        private void viewer_OnLayerRecolored(object sender, EventArgs e)
        {
            pctPalette.Image = Viewer.PaletteImage(pctPalette.Size);
            pctPaletteWide.Image = Viewer.PaletteImage(pctPaletteWide.Size, true);
            // N2 gives two decimals with group separators in the current culture, e.g. 1234.5
            // becomes 1,234.50 in English.
            lblLayerRange.Text = "Layer values: " + Viewer.LayerValueMin.ToString("N2") + " to " + Viewer.LayerValueMax.ToString("N2");
            lblPaletteRange.Text = "Palette: " + Viewer.PaletteMin.ToString("N2") + " to " + Viewer.PaletteMax.ToString("N2");
        }

        // ---------------- view settings ----------------

        private void chkBacksides_CheckedChanged(object sender, EventArgs e)
        {
            Viewer.ShowModelBacksides = chkBacksides.Checked;
        }

        private void trackAmbient_Scroll(object sender, EventArgs e)
        {
            // Ambient light is Value divided by Maximum, e.g. 30 of 100 gives 0.3.
            Viewer.AmbientLight = trackAmbient.Value / (float)trackAmbient.Maximum;
        }

        // ---------------- measure and merge ----------------

        private void tabModes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The tab index is cast straight to ViewModes, so the tab order must match the enum
            // order.
            Viewer.ViewMode = (ModelViewer.ViewModes)tabModes.SelectedIndex;
        }

        private void btnShape1_Click(object sender, EventArgs e)
        {
            Viewer.Measure_StartDefineShape1();
        }

        private void btnShape2_Click(object sender, EventArgs e)
        {
            Viewer.Measure_StartDefineShape2();
        }

        private void btnMeasDeleteLast_Click(object sender, EventArgs e)
        {
            Viewer.Measure_DeleteLastPoint();
        }

        private void btnRecompute_Click(object sender, EventArgs e)
        {
            Viewer.Measure_Recompute();
        }

        private void chkAutoRecompute_CheckedChanged(object sender, EventArgs e)
        {
            Viewer.AutoMeasureRecompute = chkAutoRecompute.Checked;
        }

        private void comboUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo's items must be names of Units members; Enum.Parse throws
            // ArgumentException on any other text.
            Viewer.Unit = (ModelViewer.Units)Enum.Parse(typeof(ModelViewer.Units), (string)comboUnit.SelectedItem);
        }

        private void comboMeasView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is cast to MeasViewModes, so the item order must match the enum.
            Viewer.MeasurementViewMode = (ModelViewer.MeasViewModes)comboMeasView.SelectedIndex;
        }

        private void btnMerge_Click(object sender, EventArgs e)
        {
            Viewer.MergeSurfaces();
        }

        private void btnMergeDeleteLast_Click(object sender, EventArgs e)
        {
            Viewer.Merge_DeleteLastPoint();
        }

        private void btnMergeDeleteAll_Click(object sender, EventArgs e)
        {
            Viewer.Merge_DeleteAll();
        }
    }
}
