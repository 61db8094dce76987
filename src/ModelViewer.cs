/*
 * Loads, displays, measures, merges and saves 3D scan meshes inside a WinForms form, using an XNA
 * Game loop that renders into a control handle supplied by the form. LoadModel scans the file for
 * its version and available layers, then a version loader fills the shared `vertices`/`indices`
 * arrays and per-vertex layer arrays; normals, the model center and GPU buffers are computed from
 * them. Every frame, Update polls keyboard and mouse to change the view transform or pick vertices
 * in MEASURE and MERGE mode, and Draw renders the buffers plus overlays under
 * `lockGraphicBuffers`. Measurement and merging share an adjacency table and per-triangle area and
 * volume lists, built lazily and cleared whenever the triangle set changes. Any edit to vertices
 * or indices becomes visible only after UpdateModelData re-uploads them, and saving writes XML
 * version 1.0 and then reloads the written file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XNAHelper;
using System.IO;
using System.Xml;
using System.Threading;
using System.Globalization;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Drawing;
using Color = Microsoft.Xna.Framework.Color;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace ModelViewer
{
    /// <summary>
    /// Runs the XNA game loop but presents into the form's drawing control and keeps its own game
    /// window hidden; all model, measurement and merge state lives in the fields below and is
    /// shared by every method.
    /// </summary>
    public class ModelViewer : Game
    {
        readonly Color COLOR_AXES_X = Color.White;
        readonly Color COLOR_AXES_Y = Color.Blue;
        readonly Color COLOR_AXES_Z = Color.Red;

        readonly Color COLOR_TEXT = Color.Green;
        /// <summary>
        /// Shape 1 and shape 2 each use a base color for inner points, clicked points and the
        /// snapped outline, and a light variant for the selection point and the closing segment.
        /// </summary>
        readonly Color COLOR_SHAPE1 = Color.Red;
        readonly Color COLOR_SHAPE1_LIGHT = Color.Yellow;
        readonly Color COLOR_SHAPE2 = Color.Blue;
        readonly Color COLOR_SHAPE2_LIGHT = Color.LightBlue;
        readonly Color COLOR_INTERSHAPE = Color.DarkGreen;
        readonly Color COLOR_MERGING_POINTS = Color.Magenta;
        readonly Color COLOR_MERGING_SURFACE = Color.Orange;

        /// <summary>
        /// COLOR_DEFAULT is the plain SURFACE color and the color used to clear highlights.
        /// COLOR_NO_VALUE marks NaN temperature samples. Both hold the same color, so a NaN sample
        /// looks like an uncolored point.
        /// </summary>
        readonly Color COLOR_DEFAULT = Color.FloralWhite;
        readonly Color COLOR_NO_VALUE = Color.FloralWhite;

        /// <summary>
        /// Layer values are powers of two so AvailableLayers can collect several with |= and test
        /// them with HasFlag, while ActualLayer holds a single value.
        /// </summary>
        public enum ModelLayers { NONE = 0, SURFACE = 1, REFLECTIVITY = 2, REFL_WIDTH = 4, TEMPERATURE = 8, COLOR = 16 }
        public enum ReflectionPalettes { GRAYSCALE, RAINBOW, THERMAL }
        public enum ViewModes { VIEW, MEASURE, MERGE }
        public enum MeasViewModes { DIRECT_SHAPE, SNAPPED_SHAPE, CUT_PLANE, INTERSHAPE }
        /// <summary>
        /// Each value is the number of millimetres in one unit. Lengths are divided by it, areas by
        /// its square and volumes by its cube; for example 2500 model units shown in m give 2500 /
        /// 1000 = 2.5 m.
        /// </summary>
        public enum Units { mm = 1, cm = 10, dm = 100, m = 1000 } //definováno ve výchozí jednotce MILIMETRY
        /// <summary>
        /// Selects which of the two measured shapes receives newly clicked boundary points and
        /// right-clicked selection points.
        /// </summary>
        public enum MeasDefineStates { DEFINE_SHAPE1, DEFINE_SHAPE2 }

        /// <summary>
        /// DrawModel splits the model's triangle list into draw calls of at most this many
        /// triangles each.
        /// </summary>
        private const int MAX_NUM_PRIMITIVES = 1000000;
        /// <summary>
        /// Picking rejects the nearest vertex when its perpendicular distance from the mouse ray,
        /// in model coordinates, is larger than this.
        /// </summary>
        private const float MAX_CLICKED_DISTANCE = 2;


        /* GRAPHICS */
        private MainForm parentForm = null;
        /// <summary>
        /// Window handle of the form's drawing control; graphics_PreparingDeviceSettings makes the
        /// device present into it.
        /// </summary>
        private IntPtr drawSurface;
        private GraphicsDeviceManager graphics;
        private GraphicsDevice dev;
        private SpriteBatch spriteBatch;
        private SpriteFont spriteFont;
        private Effect effect;
        private VertexBuffer vertexBuffer;
        private IndexBuffer indexBuffer;
        /// <summary>
        /// Projection is set in ResetGraphics, view and world are rebuilt in every Draw;
        /// UnprojectClickedPoint reuses the last drawn ones so picking matches the frame on screen.
        /// </summary>
        private Matrix viewMatrix, projectionMatrix, worldMatrix;
        /// <summary>
        /// Mouse state of the previous processed frame, used to detect press and release edges,
        /// drag deltas and scroll wheel deltas.
        /// </summary>
        private MouseState lastMouseState;

        /* data verze 0.1 */
        private float[,] heightData;
        /// <summary>
        /// Grid spacing read from a version 0.1 header; a grid vertex at column i and row j gets X
        /// = i * Xres and Y = j * Yres.
        /// </summary>
        private float Xres;
        private float Yres;

        /// <summary>
        /// Text log of edits made since the last load or save; a non-empty value means the model is
        /// modified.
        /// </summary>
        private string _modelModifications = "";

        /* LAYERS */
        public ModelLayers AvailableLayers { get; private set; }
        /// <summary>
        /// Set only by SwitchLayer; RecolorLayer uses it to decide which layer array to repaint
        /// after a palette change.
        /// </summary>
        public ModelLayers ActualLayer { get; private set; }

        /* layer SURFACE */
        private VertexPositionColorNormal[] vertices = new VertexPositionColorNormal[0];
        /// <summary>
        /// Flat triangle list: triangle k occupies indices[3k], [3k+1] and [3k+2], each an index
        /// into vertices, and triangleAreas[k] and triangleVolumes[k] belong to the same triangle.
        /// </summary>
        private int[] indices = new int[0];

        /* layer REFLECTIVITY */
        public ReflectionPalettes ReflectionPalette { get; set; }

        /* metadata */
        public string FilePath { get; private set; }
        /// <summary>
        /// "0.0" while nothing is loaded; LoadModel sets it from the model element's version
        /// attribute, or to "0.1" when the file is not parseable XML.
        /// </summary>
        public string FileVersion { get; private set; }

        private ViewModes _viewMode = ViewModes.VIEW;
        private Units _unit = Units.mm;
        public bool ShowModelBacksides { get; set; }
        public float LayerValueMin { get; private set; }
        public float LayerValueMax { get; private set; }
        /// <summary>
        /// Value range mapped onto the color scale; writing through the PaletteMin and PaletteMax
        /// properties repaints the current layer.
        /// </summary>
        private float _paletteMin = 0; //paleta byla změněna oproti stávajícím hodnotám v modelu
        private float _paletteMax = 0;
        /// <summary>
        /// Passed unchanged to the effect parameter xAmbient in every Draw.
        /// </summary>
        public float AmbientLight { get; set; } //0 - 1

        /// <summary>
        /// View transform state changed by keyboard and mouse and turned into the world matrix in
        /// Draw; the keyboard keeps modelScale at or above 0.0001 and the scroll wheel at or above
        /// 0.
        /// </summary>
        private float modelAngleX = 0, modelAngleZ = 0, modelScale = 1;
        private float modelOffsetX = 0, modelOffsetZ = 0;
        /// <summary>
        /// Model center from XnaHelper.ComputeZeroPoint; Draw translates by its negative first, so
        /// scaling and rotation happen around it.
        /// </summary>
        private Vector3 zeroPoint = new Vector3(0, 0, 0);

        /// <summary>
        /// Chooses which measurement overlays Draw shows and whether inner points are highlighted.
        /// </summary>
        private MeasViewModes _measurementView = MeasViewModes.SNAPPED_SHAPE;

        /// <summary>
        /// LeftClickDuration accumulates seconds while the left button is held; a release under 0.2
        /// s counts as a click, anything longer is treated as a drag only.
        /// </summary>
        private float LeftClickDuration = 0, RightClickDuration = 0;

        /// <summary>
        /// Shared by UpdateModelData and Draw so buffers are never replaced or disposed while a
        /// frame uses them.
        /// </summary>
        private object lockGraphicBuffers = new object();

        /* pomocné datové struktury */
        private Dictionary<int, HashSet<int>> neighbourPointTable = new Dictionary<int, HashSet<int>>();

        /// <summary>
        /// Starts as an empty metadata block and is replaced by the file's block; UpdateMetadata
        /// adds missing children before saving.
        /// </summary>
        private XElement modelMetadata = new XElement("block", new XAttribute("type", "metadata"));
        /// <summary>
        /// Kept as read and written back unchanged by SaveModelAs.
        /// </summary>
        private XElement modelTrajectory = new XElement("block", new XAttribute("type", "trajectory"));

        /* datové vrstvy */
        private ushort[] modelReflectivity = new ushort[0];
        /// <summary>
        /// Per-vertex layer arrays indexed like vertices; an empty array means the layer is absent,
        /// and WriteLayerToFile then writes no block for it.
        /// </summary>
        private ushort[] modelReflWidth = new ushort[0];
        private Color[] modelColor = new Color[0];
        private float[] modelTemperature = new float[0];

        /* datové struktury SLUČOVÁNÍ */
        private List<int> mergePoints = new List<int>();
        /// <summary>
        /// mergePoints holds clicked outline vertices, used in pairs per outline; mergingSurfaces
        /// holds the preview triangle indices that MergeSurfaces appends to the model.
        /// </summary>
        private List<int> mergingSurfaces = new List<int>();

        /// <summary>
        /// edgePoints are vertices with fewer than six neighbours; surfaceEdges are ordered chains
        /// of them built by ComputeMergePrerequisites, each treated as one closed outline.
        /// </summary>
        private HashSet<int> edgePoints = new HashSet<int>();
        private List<List<int>> surfaceEdges = new List<List<int>>();

        /* datové struktury MĚŘENÍ */
        private List<int> measShape1Points = new List<int>();
        /// <summary>
        /// For shape 1: measShape1Points are the clicked vertices, measShape1Poly concatenates the
        /// shortest mesh paths between consecutive clicks, segmentLength1[i] is how many vertices
        /// path i added so the last one can be removed, closingSegment1 is the path from the last
        /// click back to the first, selectionPoint1 is the right-clicked fill seed, innerPoints1
        /// the flood-filled vertices, and cuttingSurface1 the triangles that close the shape.
        /// </summary>
        private List<int> measShape1Poly = new List<int>();
        private List<int> segmentLength1 = new List<int>();
        private List<int> closingSegment1 = new List<int>();
        private int selectionPoint1 = -1;
        private HashSet<int> innerPoints1 = new HashSet<int>();
        private List<int> cuttingSurface1 = new List<int>();

        /// <summary>
        /// Same roles as the shape 1 fields, for the second shape.
        /// </summary>
        private List<int> measShape2Points = new List<int>();
        private List<int> measShape2Poly = new List<int>();
        private List<int> segmentLength2 = new List<int>();
        private List<int> closingSegment2 = new List<int>();
        private int selectionPoint2 = -1;
        private HashSet<int> innerPoints2 = new HashSet<int>();
        private List<int> cuttingSurface2 = new List<int>();

        /// <summary>
        /// Triangle list joining the outlines of both shapes, filled only when both shapes have a
        /// selection point.
        /// </summary>
        private List<int> intershape = new List<int>();

        /// <summary>
        /// ResetShape1 and ResetShape2 set this, so starting a shape also directs later clicks to
        /// it.
        /// </summary>
        private MeasDefineStates measState = MeasDefineStates.DEFINE_SHAPE1;

        /// <summary>
        /// Filled by ComputeCommonPrerequisites together with neighbourPointTable and cleared
        /// together with it, so the three always describe the same triangle set.
        /// </summary>
        private float entireModelArea = 0;
        private List<float> triangleAreas = new List<float>();
        private List<float> triangleVolumes = new List<float>();

        /// <summary>
        /// When false, RecomputeMeasurements does nothing unless called with forceRecompute, as
        /// Measure_Recompute does.
        /// </summary>
        public bool AutoMeasureRecompute { get; set; }
        /// <summary>
        /// Changing the unit recomputes the measurement table so every value is shown in the new
        /// unit.
        /// </summary>
        public Units Unit
        {
            get{return _unit;}
            set {
                _unit = value;
                RecomputeMeasurements();
            }
        }

        /// <summary>
        /// Raised on every assignment to ModelModifications, including += appends and resets to the
        /// empty string.
        /// </summary>
        public event EventHandler OnModelModifiedChange;
        public string ModelModifications
        {
            get { return _modelModifications; }
            set
            {
                _modelModifications = value;
                if (OnModelModifiedChange != null) OnModelModifiedChange(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// True as soon as any modification text has been logged since the last load or save.
        /// </summary>
        public bool ModelModified
        {
            get { return _modelModifications != ""; }
        }
        /// <summary>
        /// The setter runs ModeSwitchedProcedures, which rebuilds the merge preview when entering
        /// MERGE.
        /// </summary>
        public ViewModes ViewMode
        {
            get { return _viewMode; }
            set
            {
                _viewMode = value;
                ModeSwitchedProcedures();
            }
        }
        /// <summary>
        /// The setter repaints highlighted inner points to match the new view mode.
        /// </summary>
        public MeasViewModes MeasurementViewMode
        {
            get { return _measurementView; }
            set { _measurementView = value; RecolorShapes(); }
        }

        /// <summary>
        /// Grid size from the most recent version 0.1 header; the surface grid, background grid and
        /// side walls are all built with it.
        /// </summary>
        private int modelWidth = 0, modelHeight = 0;

        public event EventHandler OnLayerRecolored;
        /// <summary>
        /// Each assignment repaints the current layer through RecolorLayer and raises
        /// OnLayerRecolored.
        /// </summary>
        public float PaletteMin 
        {
            get { return _paletteMin; }
            set
            {
                _paletteMin = value;
                RecolorLayer();
            }
        }
        public float PaletteMax
        {
            get { return _paletteMax; }
            set
            {
                _paletteMax = value;
                RecolorLayer();
            }
        }

        /// <summary>
        /// Raised by SwitchLayer after ActualLayer has been updated.
        /// </summary>
        public event EventHandler OnLayerSwitched;


        /// <summary>
        /// Points the device at the form's drawing control, hides the game window each time it
        /// becomes visible, and sets defaults; assigning ViewMode here runs ModeSwitchedProcedures,
        /// which does nothing for VIEW.
        /// </summary>
        public ModelViewer(MainForm form)
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            parentForm = form;
            drawSurface = form.getDrawSurface();



            graphics.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(graphics_PreparingDeviceSettings);
            System.Windows.Forms.Control.FromHandle(this.Window.Handle).VisibleChanged += new EventHandler(Game1_VisibleChanged);

            AvailableLayers = ModelLayers.NONE;
            ReflectionPalette = ReflectionPalettes.RAINBOW;
            LayerValueMin = 0;
            LayerValueMax = 0;
            FileVersion = "0.0";
            AmbientLight = 0;
            ShowModelBacksides = true;
            ViewMode = ViewModes.VIEW;
            _measurementView = MeasViewModes.SNAPPED_SHAPE;
            _unit = Units.mm;
            AutoMeasureRecompute = true;

            // With the invariant culture, number formatting in exports, metadata and the
            // measurement table uses '.' as decimal separator whatever the system locale is.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        }
        /// <summary>
        /// Only stores the path; LoadContent opens it once the graphics device exists.
        /// </summary>
        public ModelViewer(MainForm form, string pathToFile)
            : this(form)
        {
            FilePath = pathToFile;
        }

        protected override void Initialize()
        {
            Microsoft.Xna.Framework.Input.Mouse.WindowHandle = parentForm.Handle; //assign mouse with form. Doesn't need to have window in focus when mouse moved
            base.Initialize();
        }

        /// <summary>
        /// Runs when the graphics device is ready: sizes the back buffer and projection, loads the
        /// font and the shader effect, and opens the file given to the constructor without adding
        /// it to the recent-file list.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            dev = graphics.GraphicsDevice;
            // dev must be assigned before ResetGraphics, because the projection matrix is computed
            // only when dev is not null.
            ResetGraphics();
            spriteBatch = new SpriteBatch(GraphicsDevice);

            spriteFont = Content.Load<SpriteFont>("model_font");
            effect = Content.Load<Effect>("model_effects");

            // File.Exists returns false for a null path, so the form-only constructor starts with
            // no model.
            if (File.Exists(FilePath)) LoadModel(FilePath, false);
        }
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Returns silently when the file does not exist. Otherwise the previous model is unloaded,
        /// measurement and merge state reset, and the file scanned once for its version and block
        /// types before the matching loader reads it again.
        /// </summary>
        public void LoadModel(string pathToFile, bool saveToLastFileList = true)
        {
            if (!File.Exists(pathToFile)) return;
            parentForm.statusBar.Text = "Loading file ...";
            // Lets the form repaint the status text before the blocking load starts.
            System.Windows.Forms.Application.DoEvents(); //aktualizovat UI

            UnloadModel(saveToLastFileList);
            ResetMeasurement();
            ResetMerging();
            FilePath = pathToFile;


            //načíst verzi souboru
            XmlReader reader = XmlReader.Create(FilePath);
            // Reads the whole document; a text file in version 0.1 format makes the first Read
            // throw. Any XmlException, even one after a version attribute was read, sets the
            // version to "0.1".
            try
            {
                while (reader.Read())
                {
                    if (reader.Name.Equals("model") && reader.NodeType == XmlNodeType.Element) FileVersion = reader.GetAttribute("version");

                    //zjistit, jaké vrstvy jsou dostupné
                    if (reader.Name.Equals("block") && reader.NodeType == XmlNodeType.Element)
                    {
                        // Flags only accumulate here; UnloadModel reset them to NONE just before,
                        // so they describe this file alone.
                        if (reader.GetAttribute("type") == "vertices") AvailableLayers |= ModelLayers.SURFACE;
                        if (reader.GetAttribute("type") == "reflectivity") AvailableLayers |= ModelLayers.REFLECTIVITY;
                        if (reader.GetAttribute("type") == "refl_width") AvailableLayers |= ModelLayers.REFL_WIDTH;
                        if (reader.GetAttribute("type") == "temperature") AvailableLayers |= ModelLayers.TEMPERATURE;
                        if (reader.GetAttribute("type") == "color") AvailableLayers |= ModelLayers.COLOR;
                    }
                }
            }
            catch (XmlException)
            {
                FileVersion = "0.1";
            }
            reader.Close();

            // For an unsupported version the arrays stay empty from UnloadModel, the user is
            // warned and the layer panel is hidden.
            switch (FileVersion)
            {
                case "0.1": LoadVersion0_1(FilePath); break;
                case "1.0": LoadVersion1_0(FilePath); break;
                default: 
                    parentForm.statusBar.Text = "Error: File in unsupported format.";
                    parentForm.statusFile.Text = "";
                    parentForm.statusVersion.Text = "[version " + FileVersion + "]";
                    MessageBox.Show("Unsupported format of file", "Wrong file format", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    parentForm.panelView_ver1.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// Clears geometry, layers and metadata, but not the GPU buffers, which keep the old model
        /// until the next UpdateModelData.
        /// </summary>
        public void UnloadModel(bool saveToLastFileList = true)
        {
            vertices = new VertexPositionColorNormal[0];
            indices = new int[0];
            parentForm.fileInfo.Visible = false;
            FileVersion = "0.0";
            AvailableLayers = ModelLayers.NONE;
            modelMetadata = new XElement("block", new XAttribute("type", "metadata"));
            modelTrajectory = new XElement("block", new XAttribute("type", "trajectory"));
            modelReflectivity = new ushort[0];
            modelReflWidth = new ushort[0];
            modelColor = new Color[0];
            modelTemperature = new float[0];

            if (saveToLastFileList)
            {
                //posunout seznam naposledy otevřených souborů
                parentForm.toolStripLastFile5.Text = parentForm.toolStripLastFile4.Text;
                parentForm.toolStripLastFile4.Text = parentForm.toolStripLastFile3.Text;
                parentForm.toolStripLastFile3.Text = parentForm.toolStripLastFile2.Text;
                parentForm.toolStripLastFile2.Text = parentForm.toolStripLastFile1.Text;
                parentForm.toolStripLastFile5.Tag = parentForm.toolStripLastFile4.Tag;
                parentForm.toolStripLastFile4.Tag = parentForm.toolStripLastFile3.Tag;
                parentForm.toolStripLastFile3.Tag = parentForm.toolStripLastFile2.Tag;
                parentForm.toolStripLastFile2.Tag = parentForm.toolStripLastFile1.Tag;
                // FilePath still names the model being unloaded, because LoadModel assigns the new
                // path only after this call; so slot 1 records the file being closed and the entry
                // in slot 5 is dropped.
                parentForm.toolStripLastFile1.Tag = FilePath;
                parentForm.toolStripLastFile1.Text = Path.GetFileName(FilePath);
            }
        }
        /// <summary>
        /// Builds a closed solid from one text grid: the height surface, a flat background grid at
        /// height zero with reversed winding, and side walls joining their borders.
        /// </summary>
        void LoadVersion0_1(string fileName)
        {
            parentForm.fileInfo.Visible = false;
            float scalingOfBackground = 1.0F;

            ShowModelFromFile(FilePath, scalingOfBackground);
            // Index of the first background vertex, equal to the surface vertex count; for a 100 x
            // 50 grid the surface uses 0..4999 and the background starts at 5000.
            int firstBackLevelOffset = vertices.Length;
            ShowBackground(FilePath);
            FillSidesOfModel(firstBackLevelOffset);
            // Normals are computed only after surface, background and walls are all appended, so
            // every triangle contributes.
            CalculateNormals();

            ComputeZeroPoint();
            UpdateModelData();

            parentForm.statusBar.Text = "File loaded.";
            parentForm.statusFile.Text = FilePath;
            parentForm.statusVersion.Text = "[ver 0.1]";
            parentForm.panelView_ver1.Visible = false;
            // Clears the modification log, which also raises OnModelModifiedChange.
            ModelModifications = "";
        }
        /// <summary>
        /// Enables one radio button per available layer, streams the file block by block into the
        /// matching arrays, validates sizes, then computes normals, center and GPU buffers.
        /// </summary>
        void LoadVersion1_0(string fileName)
        {
            parentForm.panelView_ver1.Visible = true;
            parentForm.radioSurface.Enabled = AvailableLayers.HasFlag(ModelLayers.SURFACE);
            parentForm.radioReflectivity.Enabled = AvailableLayers.HasFlag(ModelLayers.REFLECTIVITY);
            parentForm.radioReflWidth.Enabled = AvailableLayers.HasFlag(ModelLayers.REFL_WIDTH);
            parentForm.radioColor.Enabled = AvailableLayers.HasFlag(ModelLayers.COLOR);
            parentForm.radioTemperature.Enabled = AvailableLayers.HasFlag(ModelLayers.TEMPERATURE);

            parentForm.radioSurface.Checked = true;

            using (XmlReader reader = XmlReader.Create(fileName))
            {
                while (reader.Read())
                {
                    if (reader.Name.Equals("block") && reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.GetAttribute("type") == "metadata")
                        {
                            modelMetadata = XNode.ReadFrom(reader) as XElement;
                            // Fills the file info grid; its layer row uses AvailableLayers from
                            // the scan LoadModel made before this loader.
                            ParseMetadata(modelMetadata);
                        }
                        if (reader.GetAttribute("type") == "vertices")
                        {
                            // Decoded bytes are capped at the block's declared length.
                            byte[] bytes = ReadBase64Block(reader);
                            LoadVertices(bytes);
                        }
                        if (reader.GetAttribute("type") == "indices")
                        {
                            byte[] bytes = ReadBase64Block(reader);
                            LoadIndices(bytes);
                        }
                        if (reader.GetAttribute("type") == "trajectory")
                        {
                            modelTrajectory = XNode.ReadFrom(reader) as XElement;
                        }

                        // Two bytes per value in machine byte order; an odd trailing byte is
                        // dropped by the integer division.
                        if (reader.GetAttribute("type") == "reflectivity")
                        {
                            byte[] bytes = ReadBase64Block(reader);
                            modelReflectivity = new ushort[bytes.Length / 2];
                            Buffer.BlockCopy(bytes, 0, modelReflectivity, 0, modelReflectivity.Length * 2);
                        }
                        if (reader.GetAttribute("type") == "refl_width")
                        {
                            byte[] bytes = ReadBase64Block(reader);
                            modelReflWidth = new ushort[bytes.Length / 2];
                            Buffer.BlockCopy(bytes, 0, modelReflWidth, 0, modelReflWidth.Length * 2);
                        }
                        // Four bytes per vertex in R, G, B, A order, the same order SaveModelAs
                        // flattens colors into.
                        if (reader.GetAttribute("type") == "color")
                        {
                            byte[] bytes = ReadBase64Block(reader);
                            modelColor = new Color[bytes.Length / 4];
                            for (int i = 0; i + 3 < bytes.Length; i += 4)
                                modelColor[i / 4] = new Color(bytes[i], bytes[i + 1], bytes[i + 2], bytes[i + 3]);
                        }
                        if (reader.GetAttribute("type") == "temperature")
                        {
                            // Four bytes per value in machine byte order; trailing bytes beyond a
                            // multiple of four are dropped.
                            byte[] bytes = ReadBase64Block(reader);
                            modelTemperature = new float[bytes.Length / 4]; //datový formát float v MS .NET použit je
                            Buffer.BlockCopy(bytes, 0, modelTemperature, 0, modelTemperature.Length * 4);
                        }
                    }
                }
            }

            // Every triangle needs three indices that address existing vertices, and every present
            // layer needs at least one entry per vertex, because the coloring loops and the
            // selection point output index layers by vertex number. A failure throws
            // InvalidDataException out of LoadModel.
            if (indices.Length % 3 != 0 || indices.Any(idx => idx < 0 || idx >= vertices.Length))
                throw new InvalidDataException("Model indices do not match the vertex data.");
            if ((AvailableLayers.HasFlag(ModelLayers.REFLECTIVITY) && modelReflectivity.Length < vertices.Length) ||
                (AvailableLayers.HasFlag(ModelLayers.REFL_WIDTH) && modelReflWidth.Length < vertices.Length) ||
                (AvailableLayers.HasFlag(ModelLayers.COLOR) && modelColor.Length < vertices.Length) ||
                (AvailableLayers.HasFlag(ModelLayers.TEMPERATURE) && modelTemperature.Length < vertices.Length))
                throw new InvalidDataException("Model layer data do not match the vertex data.");

            // Normals, center and GPU buffers are computed only from data that passed the checks
            // above.
            CalculateNormals();

            ComputeZeroPoint();
            UpdateModelData();

            parentForm.statusBar.Text = "File loaded.";
            parentForm.statusFile.Text = FilePath;
            parentForm.statusVersion.Text = "[ver 1.0]";
            ModelModifications = ""; //vymazat historii změn
        }
        /// <summary>
        /// Twelve bytes per vertex, three floats X, Y, Z; 24 bytes give two vertices and 25 bytes
        /// also give two, the extra byte being ignored. Normals stay zero until CalculateNormals
        /// runs.
        /// </summary>
        void LoadVertices(byte[] bytes)
        {

            vertices = new VertexPositionColorNormal[bytes.Length / 12];
            for (int i = 0; i + 12 <= bytes.Length; i += 12)
            {
                float[] b = new float[3];
                Buffer.BlockCopy(bytes, i, b, 0, 12); //délka se zadává v BYTES
                vertices[i/12].Position = new Vector3(b[0], b[1], b[2] );
                vertices[i/12].Color = COLOR_DEFAULT;
            }
        }
        /// <summary>
        /// Four bytes per index in machine byte order; their range is checked after the whole file
        /// is read.
        /// </summary>
        void LoadIndices(byte[] bytes)
        {
            indices = new int[bytes.Length / 4];
            Buffer.BlockCopy(bytes, 0, indices, 0, indices.Length * 4);
        }
        /// <summary>
        /// Reads the base64 content of the current element in chunks of at most 64 KiB, never more
        /// than the length attribute declares; a declared length of 100000 reads up to 65536 and
        /// then up to 34464 bytes. The result is shorter when the content ends early. A missing or
        /// non-numeric attribute makes Int32.Parse throw.
        /// </summary>
        private static byte[] ReadBase64Block(XmlReader reader)
        {
            int declared = Int32.Parse(reader.GetAttribute("length"));
            if (declared < 0) throw new InvalidDataException("Invalid block length.");
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] buffer = new byte[65536];
                int read;
                while (ms.Length < declared &&
                       (read = reader.ReadElementContentAsBase64(buffer, 0, (int)Math.Min(buffer.Length, declared - ms.Length))) > 0)
                    ms.Write(buffer, 0, read);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Appends a grid of modelWidth * modelHeight vertices in row order, index = column + row *
        /// modelWidth; with width 4 the vertex at column 2, row 1 gets index 6. Appending lets the
        /// surface and background grids be stacked in one array.
        /// </summary>
        private void LoadVertices_0_1()
        {
            VertexPositionColorNormal[] v = new VertexPositionColorNormal[modelWidth * modelHeight];

            for (int i = 0; i < modelWidth; i++)
            {
                for (int j = 0; j < modelHeight; j++)
                {
                    v[i + j * modelWidth].Position = new Vector3(i*Xres, j*Yres, heightData[i, j]);
                    v[i + j * modelWidth].Color = Color.FloralWhite;
                }
            }

            int len = vertices.Length;
            Array.Resize(ref vertices, vertices.Length + v.Length);
            v.CopyTo(vertices, len);
        }

        /// <summary>
        /// Appends two triangles per grid cell, using vertex numbers shifted by offset:
        /// (x,y+1),(x+1,y),(x,y) and (x,y+1),(x+1,y+1),(x+1,y). A triangle is left out when all
        /// three of its vertices have Position.Y equal to zero. With defineClockwise false the last
        /// two indices swap, reversing the winding.
        /// </summary>
        private void LoadIndices(int offset = 0, bool defineClockwise = true)
        {
            // Sized for every cell of the grid; for a 3 x 3 grid that is 2 * 2 * 6 = 24 entries,
            // and cell (0,0) with offset 0 yields 3,1,0 and 3,4,1 in clockwise order.
            int[] i = new int[(modelWidth-1) * (modelHeight-1) * 3 * 2];
            int n = 0;
            for (int x = 0; x < modelWidth-1; x++)
            {
                for (int y = 0; y < modelHeight-1; y++)
                {
                    if ((vertices[offset + x + (y + 1) * modelWidth].Position.Y == 0 && vertices[offset + x + 1 + y * modelWidth].Position.Y == 0) &&
                        (vertices[offset + x + y * modelWidth].Position.Y == 0)) { }
                    else
                    {
                        i[n++] = offset + x + (y + 1) * modelWidth;
                        if (defineClockwise) { i[n++] = offset + x + 1 + y * modelWidth; i[n++] = offset + x + y * modelWidth; } //napojit clockwise
                        else { i[n++] = offset + x + y * modelWidth; i[n++] = offset + x + 1 + y * modelWidth; } 
                        //naplnit triangle 2 (left-top)  
                    }

                    if ((vertices[offset + x + (y + 1) * modelWidth].Position.Y == 0 && vertices[offset + x + 1 + y * modelWidth].Position.Y == 0) &&
                        (vertices[offset + x + 1 + (y + 1) * modelWidth].Position.Y == 0)) { }
                    else
                    {
                        i[n++] = offset + x + (y + 1) * modelWidth;
                        if (defineClockwise) { i[n++] = offset + x + 1 + (y + 1) * modelWidth; i[n++] = offset + x + 1 + y * modelWidth; } //napojit clockwise
                        else { i[n++] = offset + x + 1 + y * modelWidth; i[n++] = offset + x + 1 + (y + 1) * modelWidth; }
                        //naplnit trojúhelník 1 (left-bottom)
                    }
                }
            }

            int len = indices.Length;
            Array.Resize(ref indices, indices.Length + i.Length);
            i.CopyTo(indices, len);
        }

        /// <summary>
        /// Text layout: Xres, Yres, width and height on one line each, then width * height height
        /// values, one per line, x running fastest within each row; all parsed with the invariant
        /// culture.
        /// </summary>
        private void LoadHeightData(string filename, float scalingOfData)
        {
            using (TextReader file = new StreamReader(filename))
            {
                //Default
                Xres = float.Parse(file.ReadLine(), CultureInfo.InvariantCulture.NumberFormat);
                Yres = float.Parse(file.ReadLine(), CultureInfo.InvariantCulture.NumberFormat);
                int width = int.Parse(file.ReadLine(), CultureInfo.InvariantCulture.NumberFormat);
                int height = int.Parse(file.ReadLine(), CultureInfo.InvariantCulture.NumberFormat);
                modelHeight = height;
                modelWidth = width;

                //Reading height data
                heightData = new float[modelWidth, modelHeight];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        heightData[x, y] = float.Parse(file.ReadLine(), CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the same header as LoadHeightData but sets every height to zero, so the background
        /// grid has exactly the footprint of the surface grid.
        /// </summary>
        private void LoadBackground(string filename)
        {
            TextReader file = new StreamReader(filename);

            //Default
            Xres = float.Parse(file.ReadLine(), CultureInfo.InvariantCulture.NumberFormat);
            Yres = float.Parse(file.ReadLine(), CultureInfo.InvariantCulture.NumberFormat);
            int width = int.Parse(file.ReadLine(), CultureInfo.InvariantCulture.NumberFormat);
            int height = int.Parse(file.ReadLine(), CultureInfo.InvariantCulture.NumberFormat);
            modelHeight = height;
            modelWidth = width;

            //Reading height data
            heightData = new float[modelWidth, modelHeight];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    heightData[x, y] = 0;
                }
            }

            file.Close();
        }

        /// <summary>
        /// Records the current vertex count before appending, so the new triangles reference the
        /// vertices this call adds.
        /// </summary>
        private void ShowModelFromFile(string filename, float scalingOfData = 1)
        {
            int firstBackLevelOffset = vertices.Length;
            LoadHeightData(filename, scalingOfData);
            LoadVertices_0_1();
            LoadIndices(firstBackLevelOffset);
        }

        /// <summary>
        /// Same grid as the surface but flat and with reversed winding, so its triangles face the
        /// opposite way.
        /// </summary>
        private void ShowBackground(string filename)
        {
            int firstBackLevelOffset = vertices.Length;
            LoadBackground(filename);
            LoadVertices_0_1();
            LoadIndices(firstBackLevelOffset, false);
        }

        /// <summary>
        /// Builds four walls; each wall copies one border row of the surface grid and the matching
        /// row of the background grid (offsetOfLayer2 later), then joins them with two triangles
        /// per step. That needs 4 * (modelWidth + modelHeight) vertices and 12 * (modelWidth - 1 +
        /// modelHeight - 1) indices, for example 20 and 36 for a 3 x 2 grid.
        /// </summary>
        private void FillSidesOfModel(int offsetOfLayer2)
        {
            VertexPositionColorNormal[] sideVertices = new VertexPositionColorNormal[4 * (modelWidth + modelHeight)];
            int[] sideIndices = new int[12 * (modelWidth - 1 + modelHeight - 1)];
            int n = 0;
            int v = 0;
            int start;

            //přední strana
            for (int x = 0; x < modelWidth; x++)
            {
                // Front wall: surface row y = 0, which is vertex 0..modelWidth - 1, followed by
                // the same row of the background grid.
                sideVertices[v] = vertices[x];
                sideVertices[v++].Normal = new Vector3(0, -1, 0);
            }
            for (int x = 0; x < modelWidth; x++)
            {
                sideVertices[v] = vertices[x + offsetOfLayer2];
                sideVertices[v++].Normal = new Vector3(0, -1, 0);
            }
            // Side vertices are appended after all existing vertices, so the first one will get
            // index vertices.Length; for a 3 x 2 grid this is 12, and the first quad is 12,13,15
            // and 15,13,16.
            start = vertices.Length;
            for (int x = 0; x < modelWidth - 1; x++)
            {
                sideIndices[n++] = start + x;
                sideIndices[n++] = start + x + 1;
                sideIndices[n++] = start + x + modelWidth;
                sideIndices[n++] = start + x + modelWidth;
                sideIndices[n++] = start + x + 1;
                sideIndices[n++] = start + x + 1 + modelWidth;
            }

            //zadní strana
            start = vertices.Length + v;
            for (int x = 0; x < modelWidth; x++)
            {
                sideVertices[v] = vertices[(modelHeight - 1) * modelWidth + x];
                sideVertices[v++].Normal = new Vector3(0, 1, 0);
            }
            for (int x = 0; x < modelWidth; x++)
            {
                sideVertices[v] = vertices[(modelHeight - 1) * modelWidth + offsetOfLayer2 + x];
                sideVertices[v++].Normal = new Vector3(0, 1, 0);
            }
            for (int x = 0; x < modelWidth - 1; x++)
            {
                sideIndices[n++] = start + x;
                sideIndices[n++] = start + x + modelWidth;
                sideIndices[n++] = start + x + 1;
                sideIndices[n++] = start + x + modelWidth;
                sideIndices[n++] = start + x + 1 + modelWidth;
                sideIndices[n++] = start + x + 1;
            }

            //levá strana
            start = vertices.Length + v;
            for (int y = 0; y < modelHeight; y++)
            {
                sideVertices[v] = vertices[y * modelWidth];
                sideVertices[v++].Normal = new Vector3(-1, 0, 0);
            }
            for (int y = 0; y < modelHeight; y++)
            {
                sideVertices[v] = vertices[y * modelWidth + offsetOfLayer2];
                sideVertices[v++].Normal = new Vector3(-1, 0, 0);
            }
            for (int y = 0; y < modelHeight - 1; y++)
            {
                sideIndices[n++] = start + y;
                sideIndices[n++] = start + y + modelHeight;
                sideIndices[n++] = start + y + 1;
                sideIndices[n++] = start + y + modelHeight;
                sideIndices[n++] = start + y + 1 + modelHeight;
                sideIndices[n++] = start + y + 1;
            }

            //pravá strana
            start = vertices.Length + v;
            for (int y = 0; y < modelHeight; y++)
            {
                sideVertices[v] = vertices[(y + 1) * modelWidth - 1];
                sideVertices[v++].Normal = new Vector3(1, 0, 0);
            }
            for (int y = 0; y < modelHeight; y++)
            {
                sideVertices[v] = vertices[(y + 1) * modelWidth - 1 + offsetOfLayer2];
                sideVertices[v++].Normal = new Vector3(1, 0, 0);
            }
            for (int y = 0; y < modelHeight - 1; y++)
            {
                sideIndices[n++] = start + y;
                sideIndices[n++] = start + y + 1;
                sideIndices[n++] = start + y + modelHeight;
                sideIndices[n++] = start + y + modelHeight;
                sideIndices[n++] = start + y + 1;
                sideIndices[n++] = start + y + 1 + modelHeight;
            }

            // Both start values were taken before either array grows, so appending the indices
            // before the vertices changes nothing.
            int len = indices.Length;
            Array.Resize(ref indices, indices.Length + sideIndices.Length);
            sideIndices.CopyTo(indices, len);

            len = vertices.Length;
            Array.Resize(ref vertices, vertices.Length + sideVertices.Length);
            sideVertices.CopyTo(vertices, len);
        }

        /// <summary>
        /// Converts hue, saturation and lightness in 0..1 into RGB by picking one of six hue
        /// sextants; h = 0, sl = 1, l = 0.5 gives v = 1 and m = 0, hence pure red 255,0,0. An h of
        /// exactly 1 gives sextant 6, which no case matches, so the color stays the gray l. Alpha
        /// keeps the Color struct default.
        /// </summary>
        public static Color HSL2RGB(double h, double sl, double l)
        {
            double v;
            double r, g, b;

            r = l;   // default to gray
            g = l;
            b = l;
            v = (l <= 0.5) ? (l * (1.0 + sl)) : (l + sl - l * sl);
            if (v > 0)
            {
                double m;
                double sv;
                int sextant;
                double fract, vsf, mid1, mid2;

                m = l + l - v;
                sv = (v - m) / v;
                h *= 6.0;
                sextant = (int)h;
                fract = h - sextant;
                vsf = v * sv * fract;
                mid1 = m + vsf;
                mid2 = v - vsf;

                switch (sextant)
                {
                    case 0:
                        r = v;
                        g = mid1;
                        b = m;
                        break;
                    case 1:
                        r = mid2;
                        g = v;
                        b = m;
                        break;
                    case 2:
                        r = m;
                        g = v;
                        b = mid1;
                        break;
                    case 3:
                        r = m;
                        g = mid2;
                        b = v;
                        break;
                    case 4:
                        r = mid1;
                        g = m;
                        b = v;
                        break;
                    case 5:
                        r = v;
                        g = m;
                        b = mid2;
                        break;
                }
            }
            Color c = new Color();
            c.R = Convert.ToByte(r * 255.0f);
            c.G = Convert.ToByte(g * 255.0f);
            c.B = Convert.ToByte(b * 255.0f);
            return c;
        }

        /// <summary>
        /// Optionally finds the layer's min and max and makes them both the value range and the
        /// palette range, then maps every vertex through the chosen color scale and re-uploads
        /// buffers. An empty layer returns without changing any color. The loop runs over
        /// vertices.Length, so the layer must be at least that long, which LoadVersion1_0 checks.
        /// </summary>
        private void LoadUshortLayer(ushort[] layerdata, bool computeConstraits)
        {
            if (layerdata.Length == 0) return;

            if (computeConstraits)
            {
                ushort min = ushort.MaxValue;
                ushort max = 0;
                for (int i = 0; i < layerdata.Length; i++)
                {
                    if (layerdata[i] > max) max = layerdata[i];
                    if (layerdata[i] < min) min = layerdata[i];
                }
                // Each palette property assignment runs RecolorLayer, which repaints ActualLayer
                // from its own array with the range set so far, before this call finishes its own
                // coloring.
                LayerValueMin = min; PaletteMin = min; LayerValueMax = max; PaletteMax = max;
            }

            Color[] colorScale;
            switch (ReflectionPalette)
            {
                case ReflectionPalettes.RAINBOW: colorScale = XnaHelper.RAINBOW_SCALE; break;
                case ReflectionPalettes.GRAYSCALE: colorScale = XnaHelper.GRAY_SCALE; break;
                case ReflectionPalettes.THERMAL: colorScale = XnaHelper.THERMO_SCALE; break;
                default: colorScale = XnaHelper.THERMO_SCALE; break;
            }

            for (int i = 0; i < vertices.Length; i++)
                vertices[i].Color = XnaHelper.GetColorByValue(layerdata[i], colorScale, PaletteMin, PaletteMax);

            UpdateModelData();
        }
        /// <summary>
        /// Like LoadUshortLayer, but NaN values take no part in the min and max and are drawn with
        /// COLOR_NO_VALUE.
        /// </summary>
        private void LoadFloatLayer(float[] layerdata, bool computeConstraits)
        {
            if (layerdata.Length == 0) return;

            if (computeConstraits)
            {
                float min = float.MaxValue;
                float max = float.MinValue;
                for (int i = 0; i < layerdata.Length; i++)
                {
                    if (!float.IsNaN(layerdata[i]))
                    {
                        if (layerdata[i] > max) max = layerdata[i];
                        if (layerdata[i] < min) min = layerdata[i];
                    }
                }
                // When every value is NaN, the sentinels are still untouched and the range becomes
                // 0..0.
                if (min == float.MaxValue && max == float.MinValue) { min = 0; max = 0; }
                LayerValueMin = min; PaletteMin = min; LayerValueMax = max; PaletteMax = max;
            }

            Color[] colorScale;
            switch (ReflectionPalette)
            {
                case ReflectionPalettes.RAINBOW: colorScale = XnaHelper.RAINBOW_SCALE; break;
                case ReflectionPalettes.GRAYSCALE: colorScale = XnaHelper.GRAY_SCALE; break;
                case ReflectionPalettes.THERMAL: colorScale = XnaHelper.THERMO_SCALE; break;
                default: colorScale = XnaHelper.THERMO_SCALE; break;
            }

            for (int i = 0; i < vertices.Length; i++)
            {
                if (float.IsNaN(layerdata[i])) vertices[i].Color = COLOR_NO_VALUE;
                else vertices[i].Color = XnaHelper.GetColorByValue(layerdata[i], colorScale, PaletteMin, PaletteMax);
            }

            UpdateModelData();
        }

        /// <summary>
        /// Copies the stored colors directly onto the vertices; the palette range is zeroed because
        /// no scale applies.
        /// </summary>
        private void LoadColorLayer(Color[] layerdata)
        {
            if (layerdata.Length == 0) return;
            LayerValueMin = 0; PaletteMin = 0; LayerValueMax = 0; PaletteMax = 0;

            for (int i = 0; i < vertices.Length; i++)
                vertices[i].Color = layerdata[i];

            UpdateModelData();
        }

        /// <summary>
        /// Repaints the current layer with the present palette range without recomputing it; the
        /// COLOR layer is left as is because its colors ignore the palette. Only version 1.0 models
        /// are repainted, but the event is raised in every case.
        /// </summary>
        private void RecolorLayer()
        {
            if (FileVersion == "1.0")
            {
                if (ActualLayer == ModelLayers.REFLECTIVITY) LoadUshortLayer(modelReflectivity, false);
                if (ActualLayer == ModelLayers.REFL_WIDTH) LoadUshortLayer(modelReflWidth, false);
                if (ActualLayer == ModelLayers.TEMPERATURE) LoadFloatLayer(modelTemperature, false);
                if (ActualLayer == ModelLayers.SURFACE) { for (int i = 0; i < vertices.Length; i++) vertices[i].Color = COLOR_DEFAULT; UpdateModelData(); }
            }
            if (OnLayerRecolored != null) OnLayerRecolored(this, EventArgs.Empty);
        }

        // ---------------- V1.0 ----------------

        private void ParseMetadata(XElement metadata)
        {
            // Adds one caption/value row for every descendant element of the metadata block, so
            // every descendant needs a caption attribute or Attribute(...).Value throws.
            this.parentForm.fileInfo.Visible = true;
            this.parentForm.fileInfo.Rows.Clear();

            foreach (var userdata in metadata.Descendants())
            {
                this.parentForm.fileInfo.Rows.Add(userdata.Attribute("caption").Value, userdata.Value);
            }

            //--- určení dostupných vrstev ---
            string availLayers = "";
            if (AvailableLayers.HasFlag(ModelLayers.SURFACE))
                availLayers += "Surface";
            if (AvailableLayers.HasFlag(ModelLayers.REFLECTIVITY))
                availLayers += ", Reflectivity";
            if (AvailableLayers.HasFlag(ModelLayers.REFL_WIDTH))
                availLayers += ", Reflection Width";
            if (AvailableLayers.HasFlag(ModelLayers.TEMPERATURE))
                availLayers += ", Temperature";
            if (AvailableLayers.HasFlag(ModelLayers.COLOR))
                availLayers += ", Color";
            this.parentForm.fileInfo.Rows.Add("Available Layers", availLayers);
        }

        /// <summary>
        /// Normals from the model's shared vertices and triangle list.
        /// </summary>
        private void CalculateNormals()
        {
            XnaHelper.CalculateNormals(vertices, indices);
        }
        /// <summary>
        /// Uses identity indices, so every three consecutive entries form their own triangle;
        /// DrawSurface relies on this for unshared vertex arrays. The parameter hides the field of
        /// the same name.
        /// </summary>
        private void CalculateNormals(VertexPositionColorNormal[] vertices)
        {
            int[] dummyIndices = new int[vertices.Length];
            for (int i = 0; i < vertices.Length; i++) dummyIndices[i] = i;
            XnaHelper.CalculateNormals(vertices, dummyIndices);
        }

        /// <summary>
        /// Center and bounds come from XnaHelper.ComputeZeroPoint, which must supply the keys minX
        /// through maxZ; the rows are appended to the file info grid after the metadata rows.
        /// </summary>
        private void ComputeZeroPoint()
        {
            Dictionary<string, float> constraints;
            zeroPoint = XnaHelper.ComputeZeroPoint(vertices, out constraints);

            this.parentForm.fileInfo.Rows.Add("Model Center", "[" + zeroPoint.X.ToString("F1") + " " + zeroPoint.Y.ToString("F1") + " " + zeroPoint.Z.ToString("F1") + "]");
            this.parentForm.fileInfo.Rows.Add("Model Constraints", "X: " + constraints["minX"].ToString("F1") + " to " + constraints["maxX"].ToString("F1") +
                                                                 "\nY: " + constraints["minY"].ToString("F1") + " to " + constraints["maxY"].ToString("F1") +
                                                                 "\nZ: " + constraints["minZ"].ToString("F1") + " to " + constraints["maxZ"].ToString("F1"));
            this.parentForm.fileInfo.Rows.Add("Number of Points", vertices.Length.ToString());
            this.parentForm.fileInfo.Rows.Add("Number of Triangles", (indices.Length/3).ToString());
        }

        /// <summary>
        /// Replaces both GPU buffers with the current arrays, so every change to positions, colors
        /// or indices needs this call to become visible. With fewer than three vertices or indices
        /// the old buffers stay bound. Doing the swap under the lock keeps Draw from using a
        /// disposed buffer.
        /// </summary>
        private void UpdateModelData()
        {
            if (vertices.Length < 3) return;
            if (indices.Length < 3) return;

            lock (lockGraphicBuffers)
            {
                if (vertexBuffer != null) vertexBuffer.Dispose();
                if (indexBuffer != null) indexBuffer.Dispose();
                vertexBuffer = new VertexBuffer(dev, VertexPositionColorNormal.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
                vertexBuffer.SetData(vertices);
                indexBuffer = new IndexBuffer(dev, typeof(int), indices.Length, BufferUsage.WriteOnly);
                indexBuffer.SetData(indices);

                dev.Indices = indexBuffer;
                dev.SetVertexBuffer(vertexBuffer);
            }
        }
        

        /// <summary>
        /// One pass over the triangles builds vertex adjacency and the per-triangle area and signed
        /// volume lists, aligned with triangle numbers. Triangle (0,1,2) adds 1 and 2 to vertex 0's
        /// set, 0 and 2 to vertex 1's and 0 and 1 to vertex 2's. The lists are appended to, so
        /// callers clear them first; vertices used by no triangle get no entry.
        /// </summary>
        private void ComputeCommonPrerequisites()
        {
            // Creates an empty set for every vertex referenced by a triangle before any sets are
            // filled.
            for (int i = 0; i < indices.Length; i++) neighbourPointTable[indices[i]] = new HashSet<int>();

            for (int i = 0; i < indices.Length; i += 3)
            {
                neighbourPointTable[indices[i]].Add(indices[i + 1]);
                neighbourPointTable[indices[i]].Add(indices[i + 2]);
                neighbourPointTable[indices[i + 1]].Add(indices[i]);
                neighbourPointTable[indices[i + 1]].Add(indices[i + 2]);
                neighbourPointTable[indices[i + 2]].Add(indices[i]);
                neighbourPointTable[indices[i + 2]].Add(indices[i + 1]);

                float area = ComputeTriangleArea(vertices[indices[i]].Position, vertices[indices[i + 1]].Position, vertices[indices[i + 2]].Position);
                float volume = ComputeSignedTriangleVolume(vertices[indices[i]].Position, vertices[indices[i + 1]].Position, vertices[indices[i + 2]].Position);

                triangleAreas.Add(area);
                triangleVolumes.Add(volume);
                entireModelArea += area;
            }
        }

        /// <summary>
        /// Adds any missing standard children, so a model converted from version 0.1 is saved with
        /// complete metadata, then stamps the modification time and appends the pending
        /// modification log to the changelist. The default title and the timestamp use local time.
        /// </summary>
        private void UpdateMetadata()
        {
            //pokud <block type="metadata"> ještě neexistuje, vytvoření podbloků
            if (modelMetadata.Element("created") == null) modelMetadata.Add(new XElement("created", new XAttribute("caption", "File Created"), "unknown"));
            if (modelMetadata.Element("modified") == null) modelMetadata.Add(new XElement("modified", new XAttribute("caption", "Last Modified"), "converted from version 0.1"));
            if (modelMetadata.Element("title") == null) modelMetadata.Add(new XElement("title", new XAttribute("caption", "Model Title"), "Model converted " + DateTime.Now.ToString("dd. MM. yyy HH:mm")));
            if (modelMetadata.Element("notes") == null) modelMetadata.Add(new XElement("notes", new XAttribute("caption", "Notes"), "Model converted from version 0.1 with RoScan 3D software"));
            if (modelMetadata.Element("author") == null) modelMetadata.Add(new XElement("author", new XAttribute("caption", "Author"), "undefined author"));
            if (modelMetadata.Element("scan_transf") == null) modelMetadata.Add(new XElement("scan_transf", new XAttribute("caption", "Scanner Transformation"), "unknown"));
            if (modelMetadata.Element("num_profiles") == null) modelMetadata.Add(new XElement("num_profiles", new XAttribute("caption", "Number of Profiles"), "unknown"));
            if (modelMetadata.Element("changelist") == null) modelMetadata.Add(new XElement("changelist", new XAttribute("caption", "List of Changes"), ""));

            //aktualizace voleb metadat
            modelMetadata.Element("modified").Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            //aktualizace seznamu úprav (předpokládá se nastavení proměnné ModelModifications v rámci předchozí úpravy)
            modelMetadata.Element("changelist").Value += ModelModifications;
        }

        /// <summary>
        /// Inverse of LoadVertices: three floats per vertex in machine byte order. The length
        /// attribute must be written before the base64 text, and ReadBase64Block uses it to cap
        /// reading.
        /// </summary>
        private void WriteVerticesToFile(XmlWriter xml)
        {
            //writing three-coordinates pre each vertex
            byte[] bytes = new byte[vertices.Length * 12];
            for (int i = 0; i < vertices.Length; i++)
                Buffer.BlockCopy(new float[] { vertices[i].Position.X, vertices[i].Position.Y, vertices[i].Position.Z }, 0, bytes, 12 * i, 12);

            xml.WriteAttributeString("length", bytes.Length.ToString());
            xml.WriteBase64(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// Four bytes per index in machine byte order, the layout LoadIndices(byte[]) expects.
        /// </summary>
        private void WriteIndicesToFile(XmlWriter xml)
        {
            byte[] bytes = new byte[indices.Length * 4];
            Buffer.BlockCopy(indices, 0, bytes, 0, bytes.Length);
            xml.WriteAttributeString("length", bytes.Length.ToString());
            xml.WriteBase64(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// Writes a complete block only for a non-empty layer; Buffer.ByteLength gives the byte
        /// size of a primitive array, for example 1000 ushort values give 2000 bytes.
        /// Buffer.BlockCopy accepts only primitive arrays, so colors arrive here already flattened
        /// to bytes.
        /// </summary>
        private void WriteLayerToFile(XmlWriter xml, string type, Array layer)
        {
            if (layer.Length == 0) return; //the model has no such layer
            byte[] bytes = new byte[Buffer.ByteLength(layer)];
            Buffer.BlockCopy(layer, 0, bytes, 0, bytes.Length);
            xml.WriteStartElement("block"); xml.WriteAttributeString("type", type);
            xml.WriteAttributeString("length", bytes.Length.ToString());
            xml.WriteBase64(bytes, 0, bytes.Length);
            xml.WriteEndElement();
        }

        /// <summary>
        /// Unprojects a 2D point (usually mouse position) to 3D. Returns found point from provided point array.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="points"></param>
        /// <returns></returns>
        private int UnprojectClickedPoint(int x, int y, int[] points = null)
        {
            // Default candidates are the triangle indices, so every vertex used by a triangle is
            // tested, once per use.
            if (points == null) points = indices;

            // Unprojecting screen depths 0 and 1 with the world matrix included gives two points,
            // and so a ray, in model coordinates.
            Vector3 nearPoint = new Vector3(x, y, 0);
            Vector3 farPoint = new Vector3(x, y, 1);

            Vector3 nearClickedPoint = GraphicsDevice.Viewport.Unproject(nearPoint, projectionMatrix, viewMatrix, worldMatrix);
            Vector3 farClickedPoint = GraphicsDevice.Viewport.Unproject(farPoint, projectionMatrix, viewMatrix, worldMatrix);

            Vector3 mouseDirection = farClickedPoint - nearClickedPoint;
            mouseDirection.Normalize();

            Ray pickRay = new Ray(nearClickedPoint, mouseDirection);

            float minDistance = float.MaxValue; int minDistPoint = -1;
            for (int i = 0; i < points.Length; i++)
            {
                // The cross product of the unit direction with the offset has the perpendicular
                // distance to the ray's line as its length; direction (0,0,1) and offset (3,4,10)
                // give (-4,3,0), length 5. The winner is the vertex nearest to that line, not the
                // one nearest to the camera.
                float a = Vector3.Cross(pickRay.Direction, vertices[points[i]].Position-pickRay.Position).Length();
                if (a < minDistance) { minDistPoint = points[i]; minDistance = a; }
            }

            // Returns -1 when even the nearest candidate is farther than MAX_CLICKED_DISTANCE.
            if (minDistance <= MAX_CLICKED_DISTANCE) return minDistPoint; else return -1;
        }

        /// <summary>
        /// timeDif is in seconds: arrows pan 40 units per second with Shift held and rotate 1
        /// radian per second without it, Q and A change the scale by 2 per second, and the number
        /// pad switches layers.
        /// </summary>
        private void ProcessKeyboard(float timeDif)
        {
            KeyboardState keyState = Keyboard.GetState();
            if (keyState.IsKeyDown(Keys.LeftShift) || keyState.IsKeyDown(Keys.RightShift))
            {
                if (keyState.IsKeyDown(Keys.Left)) modelOffsetX -= 40 * timeDif;
                if (keyState.IsKeyDown(Keys.Right)) modelOffsetX += 40 * timeDif;
                if (keyState.IsKeyDown(Keys.Up)) modelOffsetZ += 40 * timeDif;
                if (keyState.IsKeyDown(Keys.Down)) modelOffsetZ -= 40 * timeDif;
            }
            else
            {
                if (keyState.IsKeyDown(Keys.Left)) modelAngleZ -= timeDif;
                if (keyState.IsKeyDown(Keys.Right)) modelAngleZ += timeDif;
                if (keyState.IsKeyDown(Keys.Up)) modelAngleX -= timeDif;
                if (keyState.IsKeyDown(Keys.Down)) modelAngleX += timeDif;
            }

            if (keyState.IsKeyDown(Keys.Q)) modelScale += 2 * timeDif;
            if (keyState.IsKeyDown(Keys.A)) modelScale -= 2 * timeDif;

            // Keys are polled every frame, so a held number pad key runs SwitchLayer again on each
            // frame.
            if (keyState.IsKeyDown(Keys.NumPad1)) SwitchLayer(ModelLayers.SURFACE);
            if (keyState.IsKeyDown(Keys.NumPad2)) { ReflectionPalette = ReflectionPalettes.GRAYSCALE; SwitchLayer(ModelLayers.REFLECTIVITY); }
            if (keyState.IsKeyDown(Keys.NumPad3)) { ReflectionPalette = ReflectionPalettes.GRAYSCALE; SwitchLayer(ModelLayers.REFL_WIDTH); }
            if (keyState.IsKeyDown(Keys.NumPad4)) SwitchLayer(ModelLayers.COLOR);
            if (keyState.IsKeyDown(Keys.NumPad5)) { ReflectionPalette = ReflectionPalettes.THERMAL; SwitchLayer(ModelLayers.TEMPERATURE); }


            // Keeps the scale positive, since LeftMouseDrag divides by it.
            if (modelScale < 0.0001) modelScale = 0.0001f;
        }
        /// <summary>
        /// Turns mouse state changes into clicks, drags and zoom. Pressing a button resets its
        /// duration, releasing the left or right button within 0.2 s of the press runs the click
        /// handler, and holding the left button drags. One standard 120-step wheel notch changes
        /// the scale by 0.12.
        /// </summary>
        private void ProcessMouse(float timeDif)
        {
            MouseState mouseState = Mouse.GetState();
            KeyboardState keyState = Keyboard.GetState();

            if (!IsActive) return;
            // This early return also skips storing lastMouseState, so the first processed frame
            // back inside the surface compares against the state from before the pointer left.
            if ((mouseState.X - parentForm.splitContainer1.Left) > parentForm.pctSurface.Width || (mouseState.Y - parentForm.splitContainer1.Top) > parentForm.pctSurface.Height) return; //mimo povolený area

            //mouse click
            if (lastMouseState.LeftButton == ButtonState.Released && mouseState.LeftButton == ButtonState.Pressed)
            {
                LeftClickDuration = 0;
            }
            if (lastMouseState.RightButton == ButtonState.Released && mouseState.RightButton == ButtonState.Pressed)
            {
                RightClickDuration = 0;
            }


            if (lastMouseState.LeftButton == ButtonState.Pressed && mouseState.LeftButton == ButtonState.Released)
            {
                if (LeftClickDuration < 0.2) LeftMouseClick(mouseState);
            }
            if (lastMouseState.RightButton == ButtonState.Pressed && mouseState.RightButton == ButtonState.Released)
            {
                if (RightClickDuration < 0.2) RightMouseClick(mouseState);
            }

            //mouse drag
            if (mouseState.LeftButton == ButtonState.Pressed)
            {
                // The delta is measured against the previous frame; comparing whole states means a
                // scroll-only change also calls the drag handler with a zero delta.
                if (mouseState != lastMouseState) LeftMouseDrag(keyState, mouseState.X - lastMouseState.X, mouseState.Y - lastMouseState.Y);
                LeftClickDuration += timeDif;
            }

            modelScale += (mouseState.ScrollWheelValue - lastMouseState.ScrollWheelValue) / 1000F;
            if (modelScale < 0) modelScale = 0;

            lastMouseState = mouseState;
        }

        /// <summary>
        /// With Shift held the model pans 0.25 units per pixel; otherwise rotation per pixel
        /// shrinks as the scale grows, so 100 pixels at scale 2 rotate by 0.25 radians.
        /// </summary>
        private void LeftMouseDrag(KeyboardState keyState, int difX, int difY)
        {
            if (keyState.IsKeyDown(Keys.LeftShift) || keyState.IsKeyDown(Keys.RightShift))
            {
                modelOffsetX += 0.25f * difX;
                modelOffsetZ -= 0.25f * difY;
            }
            else
            {
                modelAngleZ += 0.005F/modelScale * difX;
                modelAngleX += 0.005F/modelScale * difY;
            }
        }
        /// <summary>
        /// Mouse coordinates are made relative to the split container before picking. MEASURE adds
        /// the picked vertex to the current shape; MERGE first builds the adjacency and outlines if
        /// needed and picks only among outline vertices.
        /// </summary>
        private void LeftMouseClick(MouseState mouseState)
        {
            if (ViewMode == ViewModes.MEASURE)
            {
                int clickedPoint = UnprojectClickedPoint(mouseState.X - parentForm.splitContainer1.Left, mouseState.Y - parentForm.splitContainer1.Top);
                if (clickedPoint != -1) Measure_SelectShapePoint(clickedPoint);
            }
            if (ViewMode == ViewModes.MERGE)
            {
                if (neighbourPointTable.Count <= 0) ComputeCommonPrerequisites();
                if (edgePoints.Count <= 0) ComputeMergePrerequisites();
                int clickedPoint = UnprojectClickedPoint(mouseState.X - parentForm.splitContainer1.Left, mouseState.Y - parentForm.splitContainer1.Top, edgePoints.ToArray());
                if (clickedPoint != -1)
                {
                    mergePoints.Add(clickedPoint);
                    MergePreview();
                }
            }
        }
        /// <summary>
        /// In MEASURE mode a right-clicked vertex becomes the fill seed of the shape being defined,
        /// which decides where the inner points and the cutting surface lie.
        /// </summary>
        private void RightMouseClick(MouseState mouseState)
        {
            if (ViewMode == ViewModes.MEASURE)
            {
                int clickedPoint = UnprojectClickedPoint(mouseState.X - parentForm.splitContainer1.Left, mouseState.Y - parentForm.splitContainer1.Top);
                if (clickedPoint != -1)
                {
                    if (measState == MeasDefineStates.DEFINE_SHAPE1) { selectionPoint1 = clickedPoint; RecomputeMeasurements(); }
                    if (measState == MeasDefineStates.DEFINE_SHAPE2) { selectionPoint2 = clickedPoint; RecomputeMeasurements(); }
                }
            }
        }

        /// <summary>
        /// A* over the adjacency table, with Euclidean edge lengths as cost and the straight
        /// distance to the target as heuristic. Returns the vertices from start to end, both
        /// included, [start] when both are equal, and an empty list when end is unreachable.
        /// </summary>
        private List<int> FindShortestPath(int start, int end)
        {
            //algoritmus A*
            if (neighbourPointTable.Count <= 0) ComputeCommonPrerequisites();

            HashSet<int> openSet = new HashSet<int>(); //definition: openSet is a set of vertices (V) to process
            HashSet<int> closedSet = new HashSet<int>();//definition: closedSet is a set of vertices (V) already processed

            Dictionary<int, int> cameFrom = new Dictionary<int, int>(); //definition: cameFrom is a resulting path list, index-index

            Dictionary<int, float> fScore = new Dictionary<int, float>(); //definition: fScore is a value of "f" of function f(x) = g(x) + h(x) for given edge. Lower is better.
            Dictionary<int, float> gScore = new Dictionary<int, float>(); //definition: gScore is a value of "g" of function f(x) = g(x) + h(x) for given edge
            Dictionary<int, float> hScore = new Dictionary<int, float>(); //definition: hScore is a value of "h" of function f(x) = g(x) + h(x) for given edge

            openSet.Add(start);
            gScore[start] = 0;
            hScore[start] = GetDistance(start, end);
            fScore[start] = gScore[start] + hScore[start];

            while (openSet.Count > 0)
            {
                // Picks the open vertex with the lowest f value by scanning every scored vertex,
                // so each step costs time proportional to the vertices seen so far.
                int current = fScore.Where(x => openSet.Contains(x.Key)).OrderBy(x => x.Value).First().Key; //vertex in openSet having the lowest f score value

                if (current == end)
                {
                    return ReconstructPath(cameFrom, current);
                }
                openSet.Remove(current);
                closedSet.Add(current);

                HashSet<int> neighbours = neighbourPointTable[current];
                foreach (int neighbour in neighbours)
                {
                    if (closedSet.Contains(neighbour))
                    {
                        continue;
                    }
                    else if (openSet.Contains(neighbour))
                    {
                        // An already open neighbour takes the new predecessor only when the path
                        // through current is strictly shorter.
                        float tmpG = gScore[current] + GetDistance(current, neighbour);
                        if (tmpG < gScore[neighbour])
                        {
                            cameFrom[neighbour] = current;
                            gScore[neighbour] = tmpG;
                            fScore[neighbour] = gScore[neighbour] + hScore[neighbour];
                        }
                    }
                    else
                    {
                        openSet.Add(neighbour);
                        cameFrom[neighbour] = current;
                        gScore[neighbour] = gScore[current] + GetDistance(current, neighbour);
                        hScore[neighbour] = GetDistance(neighbour, end);
                        fScore[neighbour] = gScore[neighbour] + hScore[neighbour];
                    }
                }
            }
            return new List<int>();
        }

        /// <summary>
        /// Follows cameFrom back from the end vertex to a vertex without predecessor (the start)
        /// and builds the list on the way back out of the recursion, so the order runs start to
        /// end; recursion depth equals the path length.
        /// </summary>
        private List<int> ReconstructPath(Dictionary<int, int> cameFrom, int currentNode)
        {
            if (cameFrom.ContainsKey(currentNode))
            {
                List<int> p = ReconstructPath(cameFrom, cameFrom[currentNode]);
                p.Add(currentNode);
                return p;
            }
            else
            {
                List<int> p = new List<int>(1);
                p.Add(currentNode);
                return p;
            }
        }

        /// <summary>
        /// Angle at V between the directions to A and B in degrees; A = (1,0,0), V at the origin
        /// and B = (0,1,0) give 90, and isConvex false turns that into 270. Indices at or beyond
        /// the vertex count give NaN.
        /// </summary>
        private float GetAngle(int A, int V, int B, bool isConvex = true)
        {
            if ((A >= vertices.Length || V >= vertices.Length) || B >= vertices.Length) return float.NaN;
            Vector3 VA = vertices[A].Position - vertices[V].Position;
            Vector3 VB = vertices[B].Position - vertices[V].Position;

            VA.Normalize();
            VB.Normalize();
            float output = MathHelper.ToDegrees((float)Math.Acos(Vector3.Dot(VA, VB)));
            if (isConvex) return output; else return 360 - output;
        }
        private float GetDistance(int from, int to)
        {
            return ((vertices[to].Position - vertices[from].Position).Length());
        }
        /// <summary>
        /// Divides the model distance by the millimetres per unit; 2500 model units in Units.m give
        /// 2.5.
        /// </summary>
        private float GetDistance(int from, int to, Units unit)
        {
            return ((vertices[to].Position - vertices[from].Position).Length()) / (int)unit; //jednotka unit je definována jako hodnota, o kterou se provádí podělení
        }

        /// <summary>
        /// Sums consecutive segment lengths and appends a line per segment with its length and the
        /// angle at its end point. The last segment's angle uses the first point as the next one,
        /// as if the polygon were closed: for P0, P1, P2 the angles are at P1 toward P2 and at P2
        /// toward P0.
        /// </summary>
        private float PolygonLength(List<int> polygon, ref string lengths)
        {
            float result = 0;
            if (polygon.Count > 1)
            {
                for (int i = 1; i < polygon.Count; i++)
                {
                    float len = GetDistance(polygon[i - 1], polygon[i], Unit);
                    result += len;
                    string angle = "";
                    if (i+1 < polygon.Count) angle = " / " + GetAngle(polygon[i - 1], polygon[i], polygon[i + 1]).ToString("N2") + "°"; else angle = " / " + GetAngle(polygon[i - 1], polygon[i], polygon[0]).ToString("N2") + "°";
                    lengths += len.ToString("N2") + " " + Unit.ToString() + angle + Environment.NewLine; 
                }
            }
            return result;
        }
        /// <summary>
        /// Plain sum of consecutive segment lengths in the current unit; zero for fewer than two
        /// points.
        /// </summary>
        private float PolygonLength(List<int> polygon)
        {
            float result = 0;
            if (polygon.Count > 1)
            {
                for (int i = 1; i < polygon.Count; i++)
                {
                    result += GetDistance(polygon[i - 1], polygon[i], Unit);
                }
            }
            return result;
        }

        /// <summary>
        /// Half the length of the cross product of two edges; (0,0,0), (2,0,0), (0,3,0) give cross
        /// (0,0,6) and area 3.
        /// </summary>
        private float ComputeTriangleArea(Vector3 P1, Vector3 P2, Vector3 P3)
        {
            Vector3 cross = Vector3.Cross(P2 - P1, P3 - P1);
            return cross.Length() / 2;
        }

        /// <summary>
        /// Adds the precomputed areas of triangles whose three vertices all belong to the inner
        /// points or the boundary, then divides by the unit squared. triangleAreas must match the
        /// current triangle list.
        /// </summary>
        private float ComputeShapeArea(HashSet<int> innerPoints, List<int> boundaryPoints = null)
        {
            HashSet<int> shapePoints = new HashSet<int>(innerPoints);
            if (boundaryPoints != null) shapePoints.UnionWith(boundaryPoints);
            float area = 0;
            for (int i = 0; i < indices.Length; i += 3)
            {
                if (shapePoints.Contains(indices[i]) && shapePoints.Contains(indices[i + 1]) && shapePoints.Contains(indices[i + 2]))
                {
                    area += triangleAreas[i / 3];
                }
            }
            return area / ((int)(Unit) * (int)(Unit));
        }

        /// <summary>
        /// Flood fill over the adjacency table from startpoint that stops at boundary vertices;
        /// boundary vertices themselves are never included. A seed on the boundary gives an empty
        /// set, and a boundary that does not separate the mesh lets the fill cover the whole
        /// connected part.
        /// </summary>
        private HashSet<int> FillShape(List<int> boundary, int startpoint)
        {
            //algorytmus pro vypnění výplně:
            //na začátku: VSTUP = Hrana pv.
            //Dokud je VSTUP neprázdná: 
                //Odeber libovolný Vrchol v ze VSTUPu.
                //Pokud je Vrchol v prázdný nebo je označen jako UVNITŘ nebo NA_HRANĚ: Jdi na další krok algoritmu.
                //Označ Vrchol v jako UVNITŘ.
                //Pro každý Soused n vrcholu v:
                    //Pokud se n nachází na hranici plochy nebo pokud je již označen jako UVNITŘ:
                    //Přeskoč na další soused.
                    //Přidej n do VSTUPu.
            if (boundary.Count < 3) return new HashSet<int>();
            if (startpoint < 0) return new HashSet<int>();
            HashSet<int> innerPoints = new HashSet<int>();
            HashSet<int> vstup = new HashSet<int>();
            vstup.Add(startpoint);

            while (vstup.Count > 0)
            {
                int v = vstup.First();
                vstup.Remove(v);
                if (!boundary.Contains(v) && !innerPoints.Contains(v))
                {
                    innerPoints.Add(v);
                    foreach (int n in neighbourPointTable[v])
                    {
                        if (!innerPoints.Contains(n)) vstup.Add(n);
                    }
                }
            }
            return innerPoints;
        }

        /// <summary>
        /// Builds the triangle list that closes a measured shape. The boundary is cut into pieces
        /// by the segment lengths, with the closing path and the clicked points appended as two
        /// more pieces, and each piece with more than two vertices emits triples of neighbours
        /// while removing the middle vertex; [a,b,c,d] gives (d,a,b) and then (b,c,d).
        /// </summary>
        List<int> SurfaceTriangulation(List<int> boundary, List<int> segmentLength, int closingSegLength, List<int> clickedPoints, int selectionPoint)
        {
            List<int> surface = new List<int>();

            //make segmentLength to be compatible with boundary
            List<int> workBoundary = new List<int>(boundary);
            List<int> workSegmentLength = new List<int>(segmentLength);
            workSegmentLength.Add(closingSegLength);

            //append clicked vertices before the ear clipping algorithm
            workBoundary.AddRange(clickedPoints);
            workSegmentLength.Add(clickedPoints.Count);

            while (workBoundary.Count > 0)
            {
                List<int> subshape = new List<int>(workBoundary.GetRange(0, workSegmentLength[0]));
                workBoundary.RemoveRange(0, workSegmentLength[0]);
                workSegmentLength.RemoveAt(0);

                //ear clipping algorithm
                while (subshape.Count > 2)
                {
                    for (int i = 0; i < subshape.Count; i++)
                    {
                        //indexy pro left/center/right
                        int li = i - 1 < 0 ? subshape.Count - 1 : i - 1;
                        int ci = i;
                        int ri = i + 1 >= subshape.Count ? 0 : i + 1;

                        //append into surface
                        surface.Add(subshape[li]);
                        surface.Add(subshape[ci]);
                        surface.Add(subshape[ri]);

                        subshape.RemoveAt(i);
                    }
                }
            }

            //check if the surface is oriented outwards
            List<bool> orientOut = new List<bool>();
            // Tests the fan of clicked points (first, i, i+1) against the selection point; when
            // more than half of the fan triangles have it above their plane, every output triangle
            // is flipped by swapping its first and third index. A selection point of -1 never
            // counts as above.
            for (int i = 1; i < clickedPoints.Count - 1; i++) orientOut.Add(PointAbovePlane(clickedPoints[0], clickedPoints[i], clickedPoints[i + 1], selectionPoint));
            int outCount = orientOut.Where(x => x == true).Count();
            if (outCount > orientOut.Count / 2) //ano, normály opačně
            {
                for (int i = 0; i < surface.Count; i+=3)
                {
                    //v celém seznamu otočit normály
                    int tmp = surface[i]; surface[i] = surface[i + 2]; surface[i + 2] = tmp; 
                }
            }

            return surface;
        }

        /// <summary>
        /// Removes repeated vertices from both outlines, stretches the shorter one to the other's
        /// length, and joins matching positions with two triangles per step; two outlines of 3
        /// vertices give 4 triangles.
        /// </summary>
        List<int> IntershapeTriangulation(List<int> boundary1, List<int> boundary2)
        {
            if (boundary1.Count < 1 || boundary2.Count < 1) return new List<int>();

            List<int> workBoundary1 = new List<int>(boundary1.Distinct());
            List<int> workBoundary2 = new List<int>(boundary2.Distinct());
            List<int> surface = new List<int>();

            if (workBoundary1.Count < workBoundary2.Count) workBoundary1 = InterpolateList(workBoundary1, workBoundary2.Count);
            if (workBoundary2.Count < workBoundary1.Count) workBoundary2 = InterpolateList(workBoundary2, workBoundary1.Count);

            for (int i = 1; i < workBoundary1.Count; i++)
            {
                //rozdělení na trojúhelníky
                surface.Add(workBoundary1[i - 1]);
                surface.Add(workBoundary1[i]);
                surface.Add(workBoundary2[i - 1]);

                surface.Add(workBoundary1[i]);
                surface.Add(workBoundary2[i]);
                surface.Add(workBoundary2[i - 1]);
            }

            return surface;
        }

        /// <summary>
        /// Stretches a list to the requested length by repeating entries in order; [a,b,c]
        /// stretched to 6 gives step 3 and [a,b,b,c,c,c].
        /// </summary>
        private List<int> InterpolateList(List<int> list, int length)
        {
            List<int> outList = new List<int>();
            if (list.Count < 1) return outList;

            int ii = -1;
            float step = ((float)length) / (list.Count-1); //inverted step
            for (int i = 0; i < length; i++)
            {
                if (i >= ii * step) ii++;
                outList.Add(list[ii]);
            }

            return outList;
        }

        /// <summary>
        /// The determinant equals (a x b) . p for the edges from B to A and to C and the offset to
        /// the point, so it is true when the point lies on the side a x b points to; a = (1,0,0), b
        /// = (0,1,0), p = (0,0,1) give 1. Any negative index returns false.
        /// </summary>
        private bool PointAbovePlane(int planeA, int planeB, int planeC, int point)
        {
            if (planeA < 0 || planeB < 0 || planeC < 0 || point < 0) return false;

            Vector3 a = vertices[planeA].Position - vertices[planeB].Position;
            Vector3 b = vertices[planeC].Position - vertices[planeB].Position;
            Vector3 p = vertices[point].Position - vertices[planeB].Position;

            float det = a.X * b.Y * p.Z + b.X * p.Y * a.Z + p.X * a.Y * b.Z - p.X * b.Y * a.Z - b.X * a.Y * p.Z - a.X * p.Y * b.Z;

            return (det > 0);
        }

        /// <summary>
        /// Signed volume of the tetrahedron formed by the origin and the triangle, P1 . (P2 x P3) /
        /// 6; (1,0,0), (0,1,0), (0,0,1) give 1/6. Summed over a closed, consistently wound surface
        /// these terms give the enclosed volume.
        /// </summary>
        private float ComputeSignedTriangleVolume(Vector3 P1, Vector3 P2, Vector3 P3)
        {
            float a = P3.X * P2.Y * P1.Z;
            float b = P2.X * P3.Y * P1.Z;
            float c = P3.X * P1.Y * P2.Z;
            float d = P1.X * P3.Y * P2.Z;
            float e = P2.X * P1.Y * P3.Z;
            float f = P1.X * P2.Y * P3.Z;
            return (1/6.0F) * (-a+b+c-d-e+f);
        }
        /// <summary>
        /// Sums the precomputed signed volumes of the shape's mesh triangles plus those of its
        /// cutting surface, which closes the patch, then takes the absolute value and divides by
        /// the unit cubed.
        /// </summary>
        private float ComputeShapeVolume(HashSet<int> innerPoints, List<int> cuttingSurface, List<int> boundaryPoints = null)
        {
            HashSet<int> shapePoints = new HashSet<int>(innerPoints);
            if (boundaryPoints != null) shapePoints.UnionWith(boundaryPoints);
            float volume = 0;
            for (int i = 0; i < indices.Length; i += 3)
            {
                if (shapePoints.Contains(indices[i]) && shapePoints.Contains(indices[i + 1]) && shapePoints.Contains(indices[i + 2]))
                {
                    volume += triangleVolumes[i / 3];
                }
            }
            for (int i = 0; i < cuttingSurface.Count; i += 3) volume += ComputeSignedTriangleVolume(vertices[cuttingSurface[i]].Position, vertices[cuttingSurface[i + 1]].Position, vertices[cuttingSurface[i + 2]].Position);
            return Math.Abs(volume) / ((float)(int)(Unit) * (int)(Unit) * (int)(Unit));
        }
        /// <summary>
        /// Same summation for both shapes at once, closed by the triangles between their outlines
        /// instead of cutting surfaces.
        /// </summary>
        private float ComputeIntershapeVolume(HashSet<int> shape1InnerPoints, HashSet<int> shape2InnerPoints, List<int> intershapeTriangles, List<int> boundary1Points = null, List<int> boundary2Points = null)
        { 
            HashSet<int> shapePoints = new HashSet<int>(shape1InnerPoints);
            shapePoints.UnionWith(shape2InnerPoints);
            if (boundary1Points != null) shapePoints.UnionWith(boundary1Points);
            if (boundary2Points != null) shapePoints.UnionWith(boundary2Points);
            
            float volume = 0;
            for (int i = 0; i < indices.Length; i += 3)
            {
                if (shapePoints.Contains(indices[i]) && shapePoints.Contains(indices[i + 1]) && shapePoints.Contains(indices[i + 2]))
                {
                    volume += triangleVolumes[i / 3];
                }
            }
            for (int i = 0; i < intershapeTriangles.Count; i += 3) volume += ComputeSignedTriangleVolume(vertices[intershapeTriangles[i]].Position, vertices[intershapeTriangles[i + 1]].Position, vertices[intershapeTriangles[i + 2]].Position);
            

            return Math.Abs(volume) / ((float)(int)(Unit) * (int)(Unit) * (int)(Unit));
        }

        /// <summary>
        /// Adds the clicked vertex to the current shape; from the second point on, the shortest
        /// path from the previous click is appended to the snapped outline and the closing path
        /// from the new last point to the first is recomputed. Clicks A, B, C give path(A,B) +
        /// path(B,C), with B stored twice, and closing path(C,A).
        /// </summary>
        private void Measure_SelectShapePoint(int IDpoint)
        {
            if (measState == MeasDefineStates.DEFINE_SHAPE1) 
            {
                measShape1Points.Add(IDpoint);
                if (measShape1Points.Count > 1)
                {
                    var newPath = FindShortestPath(measShape1Points[measShape1Points.Count - 2], measShape1Points[measShape1Points.Count - 1]);
                    measShape1Poly.AddRange(newPath);
                    segmentLength1.Add(newPath.Count);
                    closingSegment1 = FindShortestPath(measShape1Points[measShape1Points.Count - 1], measShape1Points[0]);
                }
            }
            else
            {
                measShape2Points.Add(IDpoint);
                if (measShape2Points.Count > 1)
                {
                    var newPath = FindShortestPath(measShape2Points[measShape2Points.Count-2], measShape2Points[measShape2Points.Count-1]);
                    measShape2Poly.AddRange(newPath);
                    segmentLength2.Add(newPath.Count);
                    closingSegment2 = FindShortestPath(measShape2Points[measShape2Points.Count - 1], measShape2Points[0]);
                }
            }
            RecomputeMeasurements();
        }
        /// <summary>
        /// Recomputes every measurement of both shapes and rebuilds the result table: direct and
        /// snapped lengths, flood fill, areas, volumes, the volume between the shapes and selection
        /// point details. Skipped entirely unless automatic recomputation is on or forced.
        /// </summary>
        private void RecomputeMeasurements(bool forceRecompute = false)
        {
            if (AutoMeasureRecompute | forceRecompute)
            {
                if (neighbourPointTable.Count <= 0) ComputeCommonPrerequisites();

                string lengths1 = "", lengths2 = "";
                float len1 = PolygonLength(measShape1Points, ref lengths1);
                float len2 = PolygonLength(measShape2Points, ref lengths2);

                float totalLen1 = 0;
                // The direct shape is closed by a straight segment from the last clicked point
                // back to the first.
                if (measShape1Points.Count > 1) //uzavřít obrazec spojnicí posl. bodu s prvním
                {
                    float segmentLastToFirst = GetDistance(measShape1Points[measShape1Points.Count - 1], measShape1Points[0], Unit);
                    totalLen1 = len1 + segmentLastToFirst;
                    // The angle for the closing segment is measured at the first point, between
                    // the last point and the second one.
                    if (segmentLastToFirst > 0) lengths1 += "(" + segmentLastToFirst.ToString("N2") + " " + _unit.ToString() + " / " + GetAngle(measShape1Points[measShape1Points.Count - 1], measShape1Points[0], measShape1Points[1]).ToString("N2") + "°)";
                }
                float totalLen2 = 0;
                if (measShape2Points.Count > 1) //uzavřít obrazec spojnicí posl. bodu s prvním
                {
                    float segmentLastToFirst = GetDistance(measShape2Points[measShape2Points.Count - 1], measShape2Points[0], Unit);
                    totalLen2 = len2 + segmentLastToFirst;
                    if (segmentLastToFirst > 0) lengths2 += "(" + segmentLastToFirst.ToString("N2") + " " + _unit.ToString() + " / " + GetAngle(measShape2Points[measShape2Points.Count - 1], measShape2Points[0], measShape2Points[1]).ToString("N2") + "°)";
                }

                //snapping okrajů
                float length1 = PolygonLength(measShape1Poly);
                float length2 = PolygonLength(measShape2Poly);
                float clsingSegLength1 = PolygonLength(closingSegment1);
                float clsingSegLength2 = PolygonLength(closingSegment2);
                float totalPolyLength1 = length1 + clsingSegLength1;
                float totalPolyLength2 = length2 + clsingSegLength2;

                string polyLengths1 = "";
                int x = 0;
                // Walks the snapped outline with a running offset, one range per click segment;
                // lengths [4,3] give ranges 0..3 and 4..6.
                for (int i = 0; i < segmentLength1.Count; i++)
                {
                    polyLengths1 += PolygonLength(measShape1Poly.GetRange(x, segmentLength1[i])).ToString("N2") + " " + _unit.ToString() + Environment.NewLine;
                    x += segmentLength1[i];
                }
                if (clsingSegLength1 > 0) polyLengths1 += "(" + clsingSegLength1.ToString("N2") + " " + _unit.ToString() + ")";

                string polyLengths2 = "";
                x = 0;
                for (int i = 0; i < segmentLength2.Count; i++)
                {
                    polyLengths2 += PolygonLength(measShape2Poly.GetRange(x, segmentLength2[i])).ToString("N2") + " " + _unit.ToString() + Environment.NewLine;
                    x += segmentLength2[i];
                }
                if (clsingSegLength2 > 0) polyLengths2 += "(" + clsingSegLength2.ToString("N2") + " " + _unit.ToString() + ")";

                //Obarvení vstupních bodů a oblasti povrchu (dle koeficientu)
                UnhighlightShapes();
                // The previous highlight is already cleared at this point; otherwise vertices of
                // an older fill would keep shape colors after the inner sets are replaced.
                var createdShape1 = new List<int>(measShape1Poly);
                createdShape1.AddRange(closingSegment1);
                // Snapped outline plus closing path is the full boundary; the right-clicked
                // selection point seeds the fill.
                innerPoints1 = FillShape(createdShape1, selectionPoint1);
                cuttingSurface1 = SurfaceTriangulation(createdShape1, segmentLength1, closingSegment1.Count, measShape1Points, selectionPoint1);
                float area1; float volume1;
                // Without a selection point there is no fill, so area and volume are reported as
                // zero.
                if (selectionPoint1 != -1)
                {
                    area1 = ComputeShapeArea(innerPoints1, createdShape1);
                    volume1 = ComputeShapeVolume(innerPoints1, cuttingSurface1, createdShape1);
                }
                else { area1 = 0; volume1 = 0; }

                var createdShape2 = new List<int>(measShape2Poly);
                createdShape2.AddRange(closingSegment2);
                innerPoints2 = FillShape(createdShape2, selectionPoint2);
                cuttingSurface2 = SurfaceTriangulation(createdShape2, segmentLength2, closingSegment2.Count, measShape2Points, selectionPoint2);
                float area2; float volume2;
                if (selectionPoint2 != -1)
                {
                    area2 = ComputeShapeArea(innerPoints2, createdShape2);
                    volume2 = ComputeShapeVolume(innerPoints2, cuttingSurface2, createdShape2);
                }
                else { area2 = 0; volume2 = 0;}
                // Only these view modes show the filled inner points in shape colors.
                if (MeasurementViewMode == MeasViewModes.SNAPPED_SHAPE || MeasurementViewMode == MeasViewModes.CUT_PLANE || MeasurementViewMode == MeasViewModes.INTERSHAPE) HighlightShapes();


                //výpočet vnitřního objemu v rámci tratí (a jejich sítí pro vykrytí mezer vyjma)
                float intershapeVolume;
                // The volume between the shapes needs a fill for each of them.
                if (selectionPoint1 != -1 && selectionPoint2 != -1)
                {
                    intershape = IntershapeTriangulation(createdShape1, createdShape2);
                    intershapeVolume = ComputeIntershapeVolume(innerPoints1, innerPoints2, intershape, createdShape1, createdShape2);
                }
                else intershapeVolume = 0;


                //výstup pro jeden bod
                string selectionPoint1Str = "", selectionPoint2Str = "";
                if (selectionPoint1 >= 0) selectionPoint1Str +=
                    "X: " + vertices[selectionPoint1].Position.X.ToString("N3") + Environment.NewLine +
                    "Y: " + vertices[selectionPoint1].Position.Y.ToString("N3") + Environment.NewLine +
                    "Z: " + vertices[selectionPoint1].Position.Z.ToString("N3") + Environment.NewLine +
                    "Color: " + vertices[selectionPoint1].Color.ToString()+ Environment.NewLine +
                    (AvailableLayers.HasFlag(ModelLayers.REFLECTIVITY) ? "Reflectivity: " + modelReflectivity[selectionPoint1] + Environment.NewLine : "") +
                    (AvailableLayers.HasFlag(ModelLayers.REFL_WIDTH)   ? "Refl. Width: " + modelReflWidth[selectionPoint1] + Environment.NewLine : "") +
                    (AvailableLayers.HasFlag(ModelLayers.TEMPERATURE)  ? "Temperature: " + (modelTemperature[selectionPoint1] + 20) + Environment.NewLine : "") +
                    (AvailableLayers.HasFlag(ModelLayers.COLOR)        ? "Orig. Color: " + modelColor[selectionPoint1] + Environment.NewLine : "");
                if (selectionPoint2 >= 0) selectionPoint2Str +=
                    "X: " + vertices[selectionPoint2].Position.X.ToString("N3") + Environment.NewLine +
                    "Y: " + vertices[selectionPoint2].Position.Y.ToString("N3") + Environment.NewLine +
                    "Z: " + vertices[selectionPoint2].Position.Z.ToString("N3") + Environment.NewLine +
                    "Color: " + vertices[selectionPoint2].Color.ToString() + Environment.NewLine +
                    (AvailableLayers.HasFlag(ModelLayers.REFLECTIVITY) ? "Reflectivity: " + modelReflectivity[selectionPoint2] + Environment.NewLine : "") +
                    (AvailableLayers.HasFlag(ModelLayers.REFL_WIDTH)   ? "Ref. Width: " + modelReflWidth[selectionPoint2] + Environment.NewLine : "") +
                    (AvailableLayers.HasFlag(ModelLayers.TEMPERATURE)  ? "Temperature: " + (modelTemperature[selectionPoint2] + 20) + Environment.NewLine : "") +
                    (AvailableLayers.HasFlag(ModelLayers.COLOR)        ? "Orig. Color: " + modelColor[selectionPoint2] + Environment.NewLine : "");


                //výsledky zanést do datagridu
                parentForm.measInfo.Rows.Clear();
                // The table always has 18 rows; the section headers land at rows 0, 5, 10, 13 and
                // 16, the positions styled below, so adding or removing a row shifts them.
                parentForm.measInfo.Rows.Add("DEFINED SHAPE", "", "");
                parentForm.measInfo.Rows.Add("Number of boundary points", measShape1Points.Count.ToString(), measShape2Points.Count.ToString());
                parentForm.measInfo.Rows.Add("Boundary length (without closing segment)", len1.ToString("N2") + " " + _unit.ToString(), len2.ToString("N2") + " " + _unit.ToString());
                parentForm.measInfo.Rows.Add("Boundary length (with closing segment)", totalLen1.ToString("N2") + " " + _unit.ToString(), totalLen2.ToString("N2") + " " + _unit.ToString());
                parentForm.measInfo.Rows.Add("Length and ending angle of each boundary segment", lengths1, lengths2);

                parentForm.measInfo.Rows.Add("SNAPPED SHAPE", "", "");
                parentForm.measInfo.Rows.Add("Number of snapped points", measShape1Poly.Count.ToString(), measShape2Poly.Count.ToString());
                parentForm.measInfo.Rows.Add("Boundary length (without closing segment)", length1.ToString("N2") + " " + _unit.ToString(), length2.ToString("N2") + " " + _unit.ToString());
                parentForm.measInfo.Rows.Add("Boundary length (with closing segment)", totalPolyLength1.ToString("N2") + " " + _unit.ToString(), totalPolyLength2.ToString("N2") + " " + _unit.ToString());
                parentForm.measInfo.Rows.Add("Length of each boundary segment", polyLengths1, polyLengths2);

                parentForm.measInfo.Rows.Add("SURFACE AREAS", "", "");
                parentForm.measInfo.Rows.Add("Snapped shape area", area1.ToString("N2") + " " + _unit.ToString() + "2", area2.ToString("N2") + " " + _unit.ToString() + "2");
                parentForm.measInfo.Rows.Add("Entire model surface area", (entireModelArea / ((int)(Unit) * (int)(Unit))).ToString("N2") + " " + _unit.ToString() + "2", "");

                parentForm.measInfo.Rows.Add("VOLUMES", "", "");
                parentForm.measInfo.Rows.Add("Highlighted shape volume", volume1.ToString("N2") + " " + _unit.ToString() + "3", volume2.ToString("N2") + " " + _unit.ToString() + "3");
                parentForm.measInfo.Rows.Add("Inter-shape volume", intershapeVolume.ToString("N2") + " " + _unit.ToString() + "3", "");

                parentForm.measInfo.Rows.Add("SINGLE POINT", "", "");
                parentForm.measInfo.Rows.Add("Selection point (right-clicked)", selectionPoint1Str, selectionPoint2Str);

                // Gray background and left alignment mark the five section header rows.
                parentForm.measInfo.Rows[0].Cells[0].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[0].Cells[1].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[0].Cells[2].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[0].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;

                parentForm.measInfo.Rows[5].Cells[0].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[5].Cells[1].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[5].Cells[2].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[5].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;

                parentForm.measInfo.Rows[10].Cells[0].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[10].Cells[1].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[10].Cells[2].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[10].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;

                parentForm.measInfo.Rows[13].Cells[0].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[13].Cells[1].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[13].Cells[2].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[13].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;

                parentForm.measInfo.Rows[16].Cells[0].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[16].Cells[1].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[16].Cells[2].Style.BackColor = System.Drawing.Color.LightGray;
                parentForm.measInfo.Rows[16].Cells[0].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;

            }
        }
        /// <summary>
        /// Returns the old fill to the default color before the shape is cleared, then directs
        /// clicks to shape 1; the next recompute finds no seed and empties innerPoints1.
        /// </summary>
        public void Measure_StartDefineShape1()
        {
            foreach (int i in innerPoints1) vertices[i].Color = COLOR_DEFAULT;
            UpdateModelData();
            ResetShape1();
            RecomputeMeasurements();
        }
        /// <summary>
        /// Same as Measure_StartDefineShape1, for the second shape.
        /// </summary>
        public void Measure_StartDefineShape2()
        {
            foreach (int i in innerPoints2) vertices[i].Color = COLOR_DEFAULT;
            UpdateModelData();
            ResetShape2();
            RecomputeMeasurements();
        }
        /// <summary>
        /// Removes the last clicked point of the shape being defined; while points remain, the path
        /// segment that point added is cut from the snapped outline and the closing path is
        /// recomputed from the new last point.
        /// </summary>
        public void Measure_DeleteLastPoint()
        {
            if (measState == MeasDefineStates.DEFINE_SHAPE1)
            {
                if (measShape1Points.Count > 0)
                {
                    measShape1Points.RemoveAt(measShape1Points.Count - 1);
                    if (measShape1Points.Count > 0)
                    {
                        measShape1Poly.RemoveRange(measShape1Poly.Count - segmentLength1[segmentLength1.Count - 1], segmentLength1[segmentLength1.Count - 1]);
                        segmentLength1.RemoveAt(segmentLength1.Count - 1);
                        closingSegment1 = FindShortestPath(measShape1Points[measShape1Points.Count - 1], measShape1Points[0]);
                    }
                    RecomputeMeasurements();
                }
            }
            else if (measState == MeasDefineStates.DEFINE_SHAPE2)
            {
                if (measShape2Points.Count > 0)
                {
                    measShape2Points.RemoveAt(measShape2Points.Count - 1);
                    if (measShape2Points.Count > 0)
                    {
                        measShape2Poly.RemoveRange(measShape2Poly.Count - segmentLength2[segmentLength2.Count - 1], segmentLength2[segmentLength2.Count - 1]);
                        segmentLength2.RemoveAt(segmentLength2.Count - 1);
                        closingSegment2 = FindShortestPath(measShape2Points[measShape2Points.Count - 1], measShape2Points[0]);
                    }
                    RecomputeMeasurements();
                }
            }
        }
        /// <summary>
        /// Recomputes even when automatic recomputation is off.
        /// </summary>
        public void Measure_Recompute()
        {
            RecomputeMeasurements(true);
        }

        /// <summary>
        /// Appends the preview triangles to the model permanently, clears the measurement tables so
        /// they are rebuilt with the new triangles, re-uploads buffers, logs the change and clears
        /// the merge points, which also empties the preview.
        /// </summary>
        public void MergeSurfaces()
        {
            int oldLength = indices.Length;
            Array.Resize(ref indices, oldLength + mergingSurfaces.Count);
            for (int i = 0; i < mergingSurfaces.Count; i++)
            {
                indices[oldLength + i] = mergingSurfaces[i];
            }
            neighbourPointTable.Clear(); triangleAreas.Clear(); triangleVolumes.Clear(); entireModelArea = 0; //measuring tables are computed again with the new triangles
            UpdateModelData();
            ModelModifications += DateTime.Now.ToString("dd. MM. yyy HH:mm") + " - Merging surfaces" + Environment.NewLine;
            Merge_DeleteAll();
        }
        /// <summary>
        /// Removing a point can leave an outline with an odd count, whose pairs then drop out of
        /// the preview.
        /// </summary>
        public void Merge_DeleteLastPoint()
        {
            if (mergePoints.Count > 0) mergePoints.RemoveAt(mergePoints.Count - 1);
            MergePreview();
        }
        public void Merge_DeleteAll()
        {
            mergePoints.Clear();
            MergePreview();
        }

        /// <summary>
        /// Maps 0..1 onto a range three layer spans wide that starts one span below the minimum: 0
        /// gives min - span, 1/3 gives min, 2/3 gives max and 1 gives max + span. With min 100 and
        /// max 200, 0.5 gives 150.
        /// </summary>
        public void SetPalleteMinAsPercentage(float percent)
        {
            PaletteMin = percent * (LayerValueMax - LayerValueMin) * 3 + LayerValueMin - (LayerValueMax - LayerValueMin);
        }
        public void SetPalleteMaxAsPercentage(float percent)
        {
            PaletteMax = percent * (LayerValueMax - LayerValueMin) * 3 + LayerValueMin - (LayerValueMax - LayerValueMin);
        }

        /// <summary>
        /// Paints one color column per pixel. With getWide the columns span the same widened range
        /// as the slider mapping, otherwise only the palette range; the color lookup always uses
        /// PaletteMin..PaletteMax.
        /// </summary>
        public System.Drawing.Bitmap PaletteImage(Size size, bool getWide = false)
        {
            Bitmap p = new Bitmap(size.Width, size.Height);

            Color[] colorScale;
            switch (ReflectionPalette)
            {
                case ReflectionPalettes.RAINBOW: colorScale = XnaHelper.RAINBOW_SCALE; break;
                case ReflectionPalettes.GRAYSCALE: colorScale = XnaHelper.GRAY_SCALE; break;
                case ReflectionPalettes.THERMAL: colorScale = XnaHelper.THERMO_SCALE; break;
                default: colorScale = XnaHelper.THERMO_SCALE; break;
            }
            double imin, imax;
            if (getWide)
            {
                imin = (double)LayerValueMin - (LayerValueMax - LayerValueMin);
                imax = (double)LayerValueMax + (LayerValueMax - LayerValueMin);
            }
            else
            {
                imin = (double)PaletteMin;
                imax = (double)PaletteMax;
            }
            double step = (imax - imin) / p.Width;
            for (int i = 0; i < p.Width; i++)
            {
                var c = XnaHelper.GetColorByValue(i * step + imin, colorScale, PaletteMin, PaletteMax);
                for (int j = 0; j < p.Height; j++) p.SetPixel(i, j, System.Drawing.Color.FromArgb(c.R, c.G, c.B));
            }
            return p;
        }

        /// <summary>
        /// Entering MERGE rebuilds the preview from the points still stored.
        /// </summary>
        private void ModeSwitchedProcedures()
        {
            if (ViewMode  == ViewModes.MERGE)
            {
                MergePreview();
            }
        }

        /// <summary>
        /// Returns the stretch of a closed outline between two positions, going the shorter way
        /// around and ordered from start to end. On a 10-vertex outline, 2 to 5 gives [2,3,4,5],
        /// while 2 to 8 wraps and gives [2,1,0,9,8].
        /// </summary>
        List<int> ExtractPartOfEdge(int pointStart, int pointEnd, List<int> edgeShape)
        {
            List<int> res;
            if (Math.Abs(pointStart - pointEnd) < edgeShape.Count - Math.Abs(pointStart - pointEnd))
            {
                if (pointStart < pointEnd) res = edgeShape.GetRange(pointStart, pointEnd - pointStart + 1); //to ve správném pořadí
                else
                {
                    res = edgeShape.GetRange(pointEnd, pointStart - pointEnd + 1);
                    res.Reverse();
                }
            }
            else
            {
                if (pointStart > pointEnd)
                {
                    res = edgeShape.GetRange(pointStart, edgeShape.Count - pointStart);
                    res.AddRange(edgeShape.GetRange(0, pointEnd + 1));
                }
                else
                {
                    res = edgeShape.GetRange(pointEnd, edgeShape.Count - pointEnd);
                    res.AddRange(edgeShape.GetRange(0, pointStart + 1));
                    res.Reverse();
                }
            }
            return res;
        }

        /// <summary>
        /// Groups merge points by outline and handles them in pairs: each pair marks a stretch of
        /// its own outline, both points are mapped to the nearest positions on the outline nearest
        /// to the first point, and the two stretches are stretched to equal length and joined by a
        /// strip of triangles. Grouping runs before the outlines are built, so the first call on a
        /// fresh model yields an empty preview.
        /// </summary>
        void MergePreview()
        {
            //uspořádat mergePoints na jednotlivé skupiny pro každý surface (musí být v jednom surface)
            List<List<int>> mergePointSetsPerSurface = new List<List<int>>();
            for (int i = 0; i < surfaceEdges.Count; i++)
            {
                List<int> pointsOnOneSurface = new List<int>();
                for (int j = 0; j < mergePoints.Count; j++) if (surfaceEdges[i].Contains(mergePoints[j])) pointsOnOneSurface.Add(mergePoints[j]);
                mergePointSetsPerSurface.Add(pointsOnOneSurface);
            }

            if (neighbourPointTable.Count <= 0) ComputeCommonPrerequisites();
            if (surfaceEdges.Count <= 0) ComputeMergePrerequisites(); 

            //zjistit, ze které strany jde surface slučovat zjistit, jsou-li na pořadné pozici
            List<int> outputSurface = new List<int>();
            foreach (List<int> points in mergePointSetsPerSurface)
            {
                // An outline with an odd number of points is skipped until its pair is complete.
                if (points.Count % 2 != 0) continue;
                for (int i = 0; i < points.Count; i += 2)
                {
                    int pstart = points[i]; int pend = points[i+1];
                    float minDist = float.MaxValue; int startP = -1, closestP = -1, endP = -1, closestEP = -1; int startEdgeInd = -1, endEdgeInd = -1;
                    for (int s = 0; s < surfaceEdges.Count; s++)
                    {
                        if (surfaceEdges[s].Contains(pstart))
                        {
                            startEdgeInd = s;
                            startP = surfaceEdges[s].IndexOf(pstart);
                            endP = surfaceEdges[s].IndexOf(pend);
                        }
                        else
                        {
                            float distance;
                            int nearest = GetNearestPoint(pstart, surfaceEdges[s], out distance);
                            if (distance < minDist)
                            {
                                minDist = distance;
                                closestP = nearest;
                                endEdgeInd = s;
                            }
                        }
                    }
                    // Nothing is merged when no other outline exists.
                    if (endEdgeInd == -1) continue; //no other outline to merge with
                    closestEP = GetNearestPoint(pend, surfaceEdges[endEdgeInd]);
                    List<int> mergeStart = ExtractPartOfEdge(startP, endP, surfaceEdges[startEdgeInd]);
                    List<int> mergeEnd = ExtractPartOfEdge(closestP, closestEP, surfaceEdges[endEdgeInd]);
                    if (mergeStart.Count < mergeEnd.Count) mergeStart = InterpolateList(mergeStart, mergeEnd.Count);
                    if (mergeEnd.Count < mergeStart.Count) mergeEnd = InterpolateList(mergeEnd, mergeStart.Count);

                    for (int j = 1; j < mergeStart.Count; j++)
                    {
                        outputSurface.Add(mergeStart[j - 1]);
                        outputSurface.Add(mergeStart[j]);
                        outputSurface.Add(mergeEnd[j - 1]);

                        outputSurface.Add(mergeStart[j]);
                        outputSurface.Add(mergeEnd[j]);
                        outputSurface.Add(mergeEnd[j - 1]);
                    }
                }
            }
            mergingSurfaces = outputSurface;
        }

        /// <summary>
        /// Vertices with fewer than six neighbours count as outline points, since an interior
        /// vertex of the grid triangulation touches six. Each chain starts at an outline point with
        /// fewer than three unused outline neighbours and walks to unused outline neighbours until
        /// none is left; First throws when no remaining point meets the start condition.
        /// </summary>
        private void ComputeMergePrerequisites()
        {
            //nalezt body, které jsou na okraji modelu
            edgePoints = new HashSet<int>(neighbourPointTable.Where(x => x.Value.Count < 6).Select(x => x.Key));

            //a spojit je na linie
            HashSet<int> outlinePoints = new HashSet<int>(edgePoints);
            while (outlinePoints.Count > 0)
            {
                List<int> edge = new List<int>();
                int previous = -1;

                //bod s nejnižším počtem sousedů bude určitě z některého odhraničení
                int active = outlinePoints.First(x => neighbourPointTable[x].Where(y => outlinePoints.Contains(y)).Count() < 3);
                int next = neighbourPointTable[active].Where(x => outlinePoints.Contains(x)).DefaultIfEmpty(-1).First();

                edge.Add(active);
                outlinePoints.Remove(active);

                while (next != -1)
                {
                    previous = active; active = next;
                    // The second OrderBy decides by neighbour count; because LINQ sorting is
                    // stable, ties keep the first ordering, which puts vertices not adjacent to
                    // previous first.
                    next = neighbourPointTable[active].Where(x => outlinePoints.Contains(x)).OrderBy(x => neighbourPointTable[previous].Contains(x)).OrderBy(x => neighbourPointTable[x].Count).DefaultIfEmpty(-1).First(); //prefer vertices most near to the path
                    edge.Add(active);
                    outlinePoints.Remove(active);
                }
                surfaceEdges.Add(edge);
            }
        }
        /// <summary>
        /// Called on every load so no outline or point refers to the previous model's vertices.
        /// </summary>
        void ResetMerging()
        {
            mergePoints.Clear();
            mergingSurfaces.Clear();
            edgePoints.Clear();
            surfaceEdges.Clear();
        }

        /// <summary>
        /// Shape 2 is reset first, so measState ends at DEFINE_SHAPE1.
        /// </summary>
        private void ResetMeasurement()
        {
            ResetShape2();
            ResetShape1();
            intershape.Clear();
            neighbourPointTable.Clear();
            triangleAreas.Clear();
            triangleVolumes.Clear();
            entireModelArea = 0;
        }
        /// <summary>
        /// Shows the fills in these view modes and returns them to the default color otherwise.
        /// </summary>
        private void RecolorShapes()
        {
            if (MeasurementViewMode == MeasViewModes.SNAPPED_SHAPE || MeasurementViewMode == MeasViewModes.CUT_PLANE || MeasurementViewMode == MeasViewModes.INTERSHAPE) HighlightShapes();
            else UnhighlightShapes();
        }
        /// <summary>
        /// Recolors only inner points, then re-uploads the buffers.
        /// </summary>
        private void HighlightShapes()
        {
            foreach (int i in innerPoints1) vertices[i].Color = COLOR_SHAPE1;
            foreach (int i in innerPoints2) vertices[i].Color = COLOR_SHAPE2;
            UpdateModelData();
        }
        private void UnhighlightShapes()
        {
            foreach (int i in innerPoints1) vertices[i].Color = COLOR_DEFAULT;
            foreach (int i in innerPoints2) vertices[i].Color = COLOR_DEFAULT;
            UpdateModelData();
        }
        /// <summary>
        /// Also makes shape 1 the target of later clicks.
        /// </summary>
        private void ResetShape1()
        {
            measState = MeasDefineStates.DEFINE_SHAPE1;
            measShape1Points.Clear(); measShape1Poly.Clear();
            closingSegment1.Clear(); segmentLength1.Clear();
            selectionPoint1 = -1;
        }
        /// <summary>
        /// Also makes shape 2 the target of later clicks.
        /// </summary>
        private void ResetShape2()
        {
            measState = MeasDefineStates.DEFINE_SHAPE2;
            measShape2Points.Clear(); measShape2Poly.Clear();
            closingSegment2.Clear(); segmentLength2.Clear();
            selectionPoint2 = -1;
        }

        private int GetNearestPoint(int point, List<int> otherPoints)
        {
            float x; return GetNearestPoint(point, otherPoints, out x); 
        }
        /// <summary>
        /// Returns the position within otherPoints, not a vertex number, and -1 with distance
        /// float.MaxValue for an empty list; MergePreview passes these positions to
        /// ExtractPartOfEdge.
        /// </summary>
        private int GetNearestPoint(int point, List<int> otherPoints, out float minDistance)
        {
            int index = -1; minDistance = float.MaxValue;
            for (int i = 0; i < otherPoints.Count; i++)
            {
                if (GetDistance(point, otherPoints[i]) < minDistance) { minDistance = GetDistance(point, otherPoints[i]); index = i; }
            }
            return index;
        }
        private List<HashSet<int>> GetCombinations(int numOfItems, int sizeOfGroup)
        {
            var combinations = new List<HashSet<int>>();
            for (int i = 0; i < numOfItems; i++) for (int j = 0; j < numOfItems; j++) combinations.Add(new HashSet<int>() { i, j });
            return combinations.Where(x => x.Count > 1).Distinct(HashSet<int>.CreateSetComparer()).ToList();
        }

        protected override void Update(GameTime gameTime)
        {
            // Milliseconds to seconds; a frame of 16.7 ms gives 0.0167.
            float timeDif = (float)gameTime.ElapsedGameTime.TotalMilliseconds / 1000;
            ProcessKeyboard(timeDif);
            ProcessMouse(timeDif);

            base.Update(gameTime);
        }
        /// <summary>
        /// The camera sits at (0,-200,0) with Z up and looks at the negated pan offset. The world
        /// matrix applies left to right: move the model center to the origin, scale, rotate about Z
        /// and then X, and translate by the pan.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            Vector3 cameraPosition = new Vector3(0, -200, 0);
            Vector3 modelPosition = new Vector3(-modelOffsetX, 0, -modelOffsetZ);

            viewMatrix = Matrix.CreateLookAt(cameraPosition, modelPosition, new Vector3(0, 0, 1));
            worldMatrix = Matrix.CreateTranslation(-zeroPoint);
            worldMatrix *= Matrix.CreateScale(modelScale);
            worldMatrix *= Matrix.CreateRotationZ(modelAngleZ);
            worldMatrix *= Matrix.CreateRotationX(modelAngleX);
            worldMatrix *= Matrix.CreateTranslation(modelOffsetX, 0, modelOffsetZ);

            // The same lock as UpdateModelData, so buffers cannot change during the frame.
            lock (lockGraphicBuffers)
            {
                RasterizerState rasterizerState = new RasterizerState();
                // With backsides shown nothing is culled; otherwise counter-clockwise triangles
                // are dropped.
                rasterizerState.CullMode = ShowModelBacksides ? CullMode.None : CullMode.CullCounterClockwiseFace;
                rasterizerState.FillMode = FillMode.Solid;
                dev.RasterizerState = rasterizerState;

                effect.CurrentTechnique = effect.Techniques["Colored"];
                effect.Parameters["xView"].SetValue(viewMatrix);
                effect.Parameters["xProjection"].SetValue(projectionMatrix);
                effect.Parameters["xWorld"].SetValue(worldMatrix);

                GraphicsDevice.Clear(Color.Black);


                // The light shines along the viewing direction, from the camera toward the model.
                Vector3 direction = modelPosition - cameraPosition; direction.Normalize(); //from camera to modelPosition
                effect.Parameters["xLightDirection"].SetValue(direction);
                effect.Parameters["xAmbient"].SetValue(AmbientLight);
                effect.Parameters["xEnableLighting"].SetValue(true);
                effect.Parameters["xAllowBottomView"].SetValue(true);

                // The shaded technique draws the model, the cube markers and the surface overlays.
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    DrawModel();

                    if (ViewMode == ViewModes.MEASURE)
                    {
                        DrawMeasPoints();
                        if (MeasurementViewMode == MeasViewModes.CUT_PLANE)
                        {
                            DrawSurface(cuttingSurface1, COLOR_SHAPE1);
                            DrawSurface(cuttingSurface2, COLOR_SHAPE2);
                        }
                        if (MeasurementViewMode == MeasViewModes.INTERSHAPE)
                        {
                            DrawSurface(intershape, COLOR_INTERSHAPE);
                        }
                    }
                    if (ViewMode == ViewModes.MERGE)
                    {
                        foreach (int p in mergePoints) DrawCube(vertices[p].Position, COLOR_MERGING_POINTS, 1f);
                        DrawSurface(mergingSurfaces, COLOR_MERGING_SURFACE);
                    }
                }


                // The unshaded technique is used for outline lines, which have no normals.
                effect.CurrentTechnique = effect.Techniques["ColoredNoShading"];
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    if (ViewMode == ViewModes.MEASURE) DrawMeasPolygons();
                }
                
                base.Draw(gameTime);
            }
        }
        

        //kód, který se spustí pro konkrétní pass renderu (výčet v void Draw())
        private void DrawMeasPoints()
        {
            foreach (int p in measShape1Points) DrawCube(vertices[p].Position, COLOR_SHAPE1, 1f);
            foreach (int p in measShape2Points) DrawCube(vertices[p].Position, COLOR_SHAPE2, 1f);
            if (selectionPoint1 != -1) DrawCube(vertices[selectionPoint1].Position, COLOR_SHAPE1_LIGHT, 1f);
            if (selectionPoint2 != -1) DrawCube(vertices[selectionPoint2].Position, COLOR_SHAPE2_LIGHT, 1f);
        }
        private void DrawMeasPolygons()
        {
            if (MeasurementViewMode == MeasViewModes.DIRECT_SHAPE) 
            {
                DrawPolygon(measShape1Points, COLOR_SHAPE1, COLOR_SHAPE1_LIGHT, true);
                DrawPolygon(measShape2Points, COLOR_SHAPE2, COLOR_SHAPE2_LIGHT, true);
            }
            if (MeasurementViewMode == MeasViewModes.SNAPPED_SHAPE || MeasurementViewMode == MeasViewModes.CUT_PLANE || MeasurementViewMode == MeasViewModes.INTERSHAPE)
            {
                DrawPolygon(measShape1Poly, COLOR_SHAPE1, COLOR_SHAPE1_LIGHT, false);
                DrawPolygon(measShape2Poly, COLOR_SHAPE2, COLOR_SHAPE2_LIGHT, false);
                DrawPolygon(closingSegment1, COLOR_SHAPE1_LIGHT, COLOR_SHAPE1_LIGHT, false);
                DrawPolygon(closingSegment2, COLOR_SHAPE2_LIGHT, COLOR_SHAPE2_LIGHT, false);
            }
        }
        /// <summary>
        /// Rebinds the buffers and draws in chunks of at most MAX_NUM_PRIMITIVES triangles;
        /// 2,500,000 triangles give draws at start indices 0, 3,000,000 and 6,000,000 with
        /// 1,000,000, 1,000,000 and 500,000 triangles.
        /// </summary>
        private void DrawModel()
        {
            dev.SetVertexBuffer(vertexBuffer);
            dev.Indices = indexBuffer;

            int primitiveCount = indices.Length / 3;
            for (int i = 0; i < primitiveCount; i += MAX_NUM_PRIMITIVES)
            {
                int primitivesToDraw;
                if (i + MAX_NUM_PRIMITIVES > primitiveCount) primitivesToDraw = primitiveCount - i;
                else primitivesToDraw = MAX_NUM_PRIMITIVES;
                dev.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertices.Length, i * 3, primitivesToDraw);
            }
        }
        /// <summary>
        /// Builds an axis-aligned cube of 8 corners and 12 triangles around the position and draws
        /// it from user arrays, not the model buffers; its size is in model units, so it grows and
        /// shrinks with the zoom.
        /// </summary>
        private void DrawCube(Vector3 position, Color color, float size = 1)
        {
            float halfSize = size / 2;
            VertexPositionColorNormal[] cubeVertices = new VertexPositionColorNormal[8];
            cubeVertices[0] = new VertexPositionColorNormal(); cubeVertices[0].Position = position + new Vector3(halfSize, -halfSize, -halfSize); cubeVertices[0].Color = color;
            cubeVertices[1] = new VertexPositionColorNormal(); cubeVertices[1].Position = position + new Vector3(halfSize, halfSize, -halfSize); cubeVertices[1].Color = color;
            cubeVertices[2] = new VertexPositionColorNormal(); cubeVertices[2].Position = position + new Vector3(halfSize, halfSize, halfSize); cubeVertices[2].Color = color;
            cubeVertices[3] = new VertexPositionColorNormal(); cubeVertices[3].Position = position + new Vector3(halfSize, -halfSize, halfSize); cubeVertices[3].Color = color;
            cubeVertices[4] = new VertexPositionColorNormal(); cubeVertices[4].Position = position + new Vector3(-halfSize, -halfSize, -halfSize); cubeVertices[4].Color = color;
            cubeVertices[5] = new VertexPositionColorNormal(); cubeVertices[5].Position = position + new Vector3(-halfSize, halfSize, -halfSize); cubeVertices[5].Color = color;
            cubeVertices[6] = new VertexPositionColorNormal(); cubeVertices[6].Position = position + new Vector3(-halfSize, halfSize, halfSize); cubeVertices[6].Color = color;
            cubeVertices[7] = new VertexPositionColorNormal(); cubeVertices[7].Position = position + new Vector3(-halfSize, -halfSize, halfSize); cubeVertices[7].Color = color;

            int[] cubeIndices = new int[36];
            cubeIndices[0] = 3; cubeIndices[1] = 2; cubeIndices[2] = 0;
            cubeIndices[3] = 0; cubeIndices[4] = 2; cubeIndices[5] = 1;

            cubeIndices[6] = 2; cubeIndices[7] = 6; cubeIndices[8] = 1;
            cubeIndices[9] = 1; cubeIndices[10] = 6; cubeIndices[11] = 5;

            cubeIndices[12] = 6; cubeIndices[13] = 7; cubeIndices[14] = 5;
            cubeIndices[15] = 5; cubeIndices[16] = 7; cubeIndices[17] = 4;

            cubeIndices[18] = 7; cubeIndices[19] = 3; cubeIndices[20] = 4;
            cubeIndices[21] = 4; cubeIndices[22] = 3; cubeIndices[23] = 0;

            cubeIndices[24] = 3; cubeIndices[25] = 7; cubeIndices[26] = 2;
            cubeIndices[27] = 2; cubeIndices[28] = 7; cubeIndices[29] = 6;

            cubeIndices[30] = 4; cubeIndices[31] = 0; cubeIndices[32] = 5;
            cubeIndices[33] = 5; cubeIndices[34] = 0; cubeIndices[35] = 1;

            XnaHelper.CalculateNormals(cubeVertices, cubeIndices);

            // Draw the cube.
            dev.DrawUserIndexedPrimitives<VertexPositionColorNormal>(PrimitiveType.TriangleList,
                cubeVertices, 0, cubeVertices.Length, cubeIndices, 0, cubeIndices.Length / 3,
                VertexPositionColorNormal.VertexDeclaration);
        }
        /// <summary>
        /// Draws a line strip through the listed vertices; with closeShape an extra segment from
        /// the last point to the first is drawn in colorLast. Fewer than two points draw nothing.
        /// </summary>
        private void DrawPolygon(List<int> polygon, Color colorLine, Color colorLast, bool closeShape = true)
        {
            if (polygon.Count < 2) return;
            VertexPositionColor[] points = new VertexPositionColor[polygon.Count];
            for (int i = 0; i < polygon.Count; i++)
            {
                points[i] = new VertexPositionColor();
                points[i].Position = vertices[polygon[i]].Position;
                points[i].Color = colorLine;
            }

            //uzavřít
            if (closeShape)
            {
                var dottedLine = new VertexPositionColor[2];
                dottedLine[0] = new VertexPositionColor(points[points.Length - 1].Position, colorLast);
                dottedLine[1] = new VertexPositionColor(points[0].Position, colorLast);
                dev.DrawUserPrimitives(PrimitiveType.LineStrip, dottedLine, 0, dottedLine.Length - 1);
            }
            dev.DrawUserPrimitives(PrimitiveType.LineStrip, points, 0, polygon.Count - 1);
        }
        /// <summary>
        /// Expands indexed triangles into separate vertices so the identity-index CalculateNormals
        /// gives every triangle its own flat normal; only lists with a whole number of triangles
        /// are drawn. The parameter hides the indices field.
        /// </summary>
        private void DrawSurface(List<int> indices, Color color)
        {
            if (indices.Count % 3 != 0 || indices.Count < 1) return; //3 body na trojúhelník
            VertexPositionColorNormal[] w = new VertexPositionColorNormal[indices.Count];
            for (int i = 0; i < indices.Count; i++)
            {
                w[i] = new VertexPositionColorNormal();
                w[i].Position = vertices[indices[i]].Position;
                w[i].Color = color;
            }
            CalculateNormals(w);
            dev.DrawUserPrimitives(PrimitiveType.TriangleList, w, 0, indices.Count / 3, VertexPositionColorNormal.VertexDeclaration);
        }
        // KONEC bloku kódu, prováděného v jednotlivých passech void Draw()

        void graphics_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            // Makes the device present into the form's control instead of the game window.
            e.GraphicsDeviceInformation.PresentationParameters.DeviceWindowHandle = drawSurface;
        }

        /// <summary>
        /// Hides the game's own window whenever it becomes visible.
        /// </summary>
        private void Game1_VisibleChanged(object sender, EventArgs e)
        {
            if (System.Windows.Forms.Control.FromHandle(this.Window.Handle).Visible)
            {
                System.Windows.Forms.Control.FromHandle(this.Window.Handle).Visible = false;
            }
        }

        /// <summary>
        /// Matches the back buffer to the drawing control's size; the projection uses a 45 degree
        /// field of view with near plane 1 and far plane 10000 and is computed only once a device
        /// exists.
        /// </summary>
        public void ResetGraphics()
        {
            IsMouseVisible = true;


            graphics.PreferredBackBufferHeight = parentForm.pctSurface.Height;
            graphics.PreferredBackBufferWidth = parentForm.pctSurface.Width;
            graphics.IsFullScreen = false;
            graphics.ApplyChanges();

            if (dev != null) projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, dev.Viewport.AspectRatio, 1, 10000);
        }

        /// <summary>
        /// Repaints vertices for the chosen layer, computing a fresh value range for palette
        /// layers, and then records it as ActualLayer. A layer absent from the file has an empty
        /// array, so colors stay as they were; version 0.1 models only change ActualLayer.
        /// </summary>
        public void SwitchLayer(ModelLayers layer)
        {
            
            if (FileVersion == "1.0")
            {
                if (layer == ModelLayers.REFLECTIVITY) LoadUshortLayer(modelReflectivity, true);
                if (layer == ModelLayers.REFL_WIDTH) LoadUshortLayer(modelReflWidth, true);
                if (layer == ModelLayers.COLOR) LoadColorLayer(modelColor);
                if (layer == ModelLayers.TEMPERATURE) LoadFloatLayer(modelTemperature, true);
                if (layer == ModelLayers.SURFACE) { for (int i = 0; i < vertices.Length; i++) vertices[i].Color = COLOR_DEFAULT; UpdateModelData(); }
            }
            ActualLayer = layer;
            if (OnLayerSwitched != null) OnLayerSwitched(this, EventArgs.Empty);
        }

        public void SaveModel() //stejné jako SaveModelAs, ale nemění se uložený soubor
        {
            // Writes to the currently loaded path.
            SaveModelAs(FilePath);
        }
        /// <summary>
        /// Writes a version 1.0 XML model: metadata, vertices, indices, each non-empty layer and
        /// the trajectory, then reloads the written file, so measurements and merge selections are
        /// lost and FilePath becomes the new path.
        /// </summary>
        public void SaveModelAs(string pathToFile)
        {
            parentForm.statusBar.Text = "Saving file ...";
            System.Windows.Forms.Application.DoEvents(); //aktualizovat UI

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            XmlWriter stream1 = XmlWriter.Create(pathToFile, settings);

            stream1.WriteStartDocument();
            stream1.WriteStartElement("model");
            stream1.WriteAttributeString("version", "1.0");

            UpdateMetadata(); modelMetadata.WriteTo(stream1);

            stream1.WriteStartElement("block"); stream1.WriteAttributeString("type", "vertices");
            WriteVerticesToFile(stream1);
            stream1.WriteEndElement();
            stream1.WriteStartElement("block"); stream1.WriteAttributeString("type", "indices");
            WriteIndicesToFile(stream1);
            stream1.WriteEndElement();
            WriteLayerToFile(stream1, "reflectivity", modelReflectivity);
            WriteLayerToFile(stream1, "refl_width", modelReflWidth);
            // Colors are flattened to R, G, B, A bytes, the order LoadVersion1_0 reads them back
            // in.
            WriteLayerToFile(stream1, "color", modelColor.SelectMany(c => new[] { c.R, c.G, c.B, c.A }).ToArray());
            WriteLayerToFile(stream1, "temperature", modelTemperature);

            modelTrajectory.WriteTo(stream1);

            stream1.WriteEndElement();
            stream1.WriteEndDocument();
            stream1.Close();

            // Not added to the recent-file list; the reload also resets ModelModifications before
            // the line below does so again.
            LoadModel(pathToFile, false);
            parentForm.statusBar.Text = "File saved.";
            parentForm.statusFile.Text = FilePath;
            parentForm.statusVersion.Text = "[ver 1.0]";

            ModelModifications = ""; //neobsahuje modelMetadata.Element("changelist").Value
        }
        /// <summary>
        /// Writes one "X Y Z" line per vertex, with the decimal separator of the thread culture,
        /// set to invariant in the constructor.
        /// </summary>
        public void SaveXYZ(string pathToFile)
        {
            parentForm.statusBar.Text = "Exporting XYZ point cloud ...";
            System.Windows.Forms.Application.DoEvents(); //aktualizovat UI

            
            using (var writer = new StreamWriter(pathToFile)) //file name
            {
                foreach (VertexPositionColorNormal v in vertices)
                {
                    writer.WriteLine(v.Position.X.ToString() + " " + v.Position.Y.ToString() + " " + v.Position.Z.ToString());
                }
            }

            parentForm.statusBar.Text = "Model exported to XYZ file \"" + pathToFile + "\" (points only).";
        }
        /// <summary>
        /// Writes a header line, then position, normal and the current display color of each
        /// vertex, so the colors depend on the layer shown.
        /// </summary>
        public void SavePTS(string pathToFile) //x y z nx ny nz r g b
        {
            parentForm.statusBar.Text = "Exporting PTS point cloud ...";
            System.Windows.Forms.Application.DoEvents(); //aktualizovat UI

            using (var writer = new StreamWriter(pathToFile)) //file name
            {
                writer.WriteLine("X Y Z Nx Ny Nz R G B");
                foreach (VertexPositionColorNormal v in vertices)
                {
                    writer.WriteLine(
                        v.Position.X.ToString() + " " + v.Position.Y.ToString() + " " + v.Position.Z.ToString() + " " +
                        v.Normal.X.ToString() + " " + v.Normal.Y.ToString() + " " + v.Normal.Z.ToString() + " " +
                        v.Color.R.ToString() + " " + v.Color.G.ToString() + " " + v.Color.B.ToString() + " ");
                }
            }

            parentForm.statusBar.Text = "Model exported to PTS file \"" + pathToFile + "\" (points with color and normal).";
        }

        /// <summary>
        /// Writes an ASCII PLY mesh with vertex position, normal and current display color,
        /// followed by one face line per triangle.
        /// </summary>
        public void SavePLY(string pathToFile) //x y z nx ny nz r g b
        {
            parentForm.statusBar.Text = "Exporting PLY mesh ...";
            System.Windows.Forms.Application.DoEvents(); //aktualizovat UI

            using (var writer = new StreamWriter(pathToFile)) //file name
            {
                writer.WriteLine("ply"); //header
                writer.WriteLine("format ascii 1.0");
                writer.WriteLine("comment model exported from RoScan Analyzer at " + DateTime.Now.ToString());
                writer.WriteLine("comment original file: " + FilePath + " [ver. " + FileVersion + "]");
                writer.WriteLine("element vertex " + vertices.Length.ToString());
                writer.WriteLine("property float x");
                writer.WriteLine("property float y");
                writer.WriteLine("property float z");
                writer.WriteLine("property float nx");
                writer.WriteLine("property float ny");
                writer.WriteLine("property float nz");
                writer.WriteLine("property uchar red");
                writer.WriteLine("property uchar green");
                writer.WriteLine("property uchar blue");
                writer.WriteLine("element face " + (indices.Length / 3).ToString()); //number of faces
                writer.WriteLine("property list uchar int vertex_index");

                writer.WriteLine("end_header");
                foreach (VertexPositionColorNormal v in vertices)
                {
                    string s = v.Position.X.ToString("F8") + " " + v.Position.Y.ToString("F8") + " " + v.Position.Z.ToString("F8") + " " +
                        v.Normal.X.ToString("F8") + " " + v.Normal.Y.ToString("F8") + " " + v.Normal.Z.ToString("F8") + " " +
                        v.Color.R.ToString("D") + " " + v.Color.G.ToString("D") + " " + v.Color.B.ToString("D") + " ";
                    s = s.Replace("NaN", "0"); //controversal to PLY documentation
                    writer.WriteLine(s);
                }
                for (int i = 0; i < indices.Length; i += 3)
                {
                    // Writes each triangle as indices i, i+2, i+1, reversing its winding relative
                    // to the in-memory order.
                    writer.WriteLine("3 " + indices[i].ToString() + " " + indices[i+2].ToString() + " " + indices[i + 1].ToString());
                }
            }

            parentForm.statusBar.Text = "Model exported to PLY file \"" + pathToFile + "\" (mesh with color and normal).";
        }
    }
}
