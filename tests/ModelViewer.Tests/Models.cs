using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XNAHelper;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace ModelViewer.Tests
{
    /// <summary>
    /// Writes small model files and reads back what ModelViewer handed to the device and to the form.
    /// </summary>
    static class Models
    {
        // a 10 mm square of two triangles
        public static readonly Vector3[] Quad = { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(0, 10, 0), new Vector3(10, 10, 5) };
        public static readonly int[] QuadIndices = { 0, 1, 2, 1, 3, 2 };

        public static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "modelviewer-" + Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>
        /// Version 0.1: X resolution, Y resolution, width, height, then the heights row by row.
        /// </summary>
        public static string Version0_1(float xres, float yres, float[,] heights)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(xres.ToString(CultureInfo.InvariantCulture)).AppendLine(yres.ToString(CultureInfo.InvariantCulture));
            text.AppendLine(heights.GetLength(0).ToString()).AppendLine(heights.GetLength(1).ToString());
            for (int y = 0; y < heights.GetLength(1); y++)
                for (int x = 0; x < heights.GetLength(0); x++) text.AppendLine(heights[x, y].ToString(CultureInfo.InvariantCulture));
            string path = TempFile(".txt");
            File.WriteAllText(path, text.ToString());
            return path;
        }

        /// <summary>
        /// Version 1.0: metadata, vertices, indices and the given layer blocks (type, raw bytes).
        /// </summary>
        public static string Version1_0(Vector3[] vertices, int[] indices, params Tuple<string, byte[]>[] layers)
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\"?>\n<model version=\"1.0\">\n");
            xml.Append("  <block type=\"metadata\"><title caption=\"Model Title\">Test model</title><author caption=\"Author\">Tester</author></block>\n");
            xml.Append(Block("vertices", vertices.SelectMany(v => new[] { v.X, v.Y, v.Z }).SelectMany(BitConverter.GetBytes).ToArray()));
            xml.Append(Block("indices", indices.SelectMany(BitConverter.GetBytes).ToArray()));
            foreach (var layer in layers) xml.Append(Block(layer.Item1, layer.Item2));
            xml.Append("</model>\n");
            string path = TempFile(".xml");
            File.WriteAllText(path, xml.ToString());
            return path;
        }

        private static string Block(string type, byte[] bytes)
        {
            return "  <block type=\"" + type + "\" length=\"" + bytes.Length + "\">" + Convert.ToBase64String(bytes) + "</block>\n";
        }

        public static Tuple<string, byte[]> Layer(string type, ushort[] values)
        {
            return Tuple.Create(type, values.SelectMany(BitConverter.GetBytes).ToArray());
        }

        public static Tuple<string, byte[]> Layer(string type, float[] values)
        {
            return Tuple.Create(type, values.SelectMany(BitConverter.GetBytes).ToArray());
        }

        /// <summary>
        /// A flat grid of width x height points, 10 mm apart, in the XZ plane that faces the camera;
        /// each cell is split along the diagonal from (x, z) to (x + 1, z + 1).
        /// </summary>
        public static Vector3[] Grid(int width, int height, int xOffset = 0)
        {
            return Enumerable.Range(0, width * height).Select(i => new Vector3(10 * (i % width + xOffset), 0, 10 * (i / width))).ToArray();
        }

        public static int[] GridIndices(int width, int height, int firstVertex = 0)
        {
            return Enumerable.Range(0, (width - 1) * (height - 1)).SelectMany(c =>
            {
                int v = firstVertex + c % (width - 1) + c / (width - 1) * width;
                return new[] { v, v + 1, v + width + 1, v, v + width + 1, v + width };
            }).ToArray();
        }

        public static VertexPositionColorNormal[] DeviceVertices(ModelViewer viewer)
        {
            VertexBuffer buffer = viewer.GraphicsDevice.GetVertexBuffers()[0].VertexBuffer;
            VertexPositionColorNormal[] vertices = new VertexPositionColorNormal[buffer.VertexCount];
            buffer.GetData(vertices);
            return vertices;
        }

        public static int DeviceTriangles(ModelViewer viewer)
        {
            return viewer.GraphicsDevice.Indices.IndexCount / 3;
        }

        public static Matrix EffectMatrix(ModelViewer viewer, string parameter)
        {
            return viewer.Content.Load<Effect>("model_effects").Parameters[parameter].GetValueMatrix();
        }

        /// <summary>
        /// The value beside a caption in a grid of the form (fileInfo, measInfo).
        /// </summary>
        public static string Row(DataGridView grid, string caption, int column = 1)
        {
            return grid.Rows.Cast<DataGridViewRow>().Last(r => (string)r.Cells[0].Value == caption).Cells[column].Value.ToString();
        }

        public static T Control<T>(MainForm form, string name) where T : System.Windows.Forms.Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Lets the game loop tick (Update and Draw) for a while.
        /// </summary>
        public static void Frames()
        {
            DateTime until = DateTime.Now.AddMilliseconds(150);
            while (DateTime.Now < until) { Application.DoEvents(); System.Threading.Thread.Sleep(5); }
        }

        /// <summary>
        /// Clicks a vertex in the 3D view through ModelViewer's own click handler, at the screen point the vertex is drawn at.
        /// </summary>
        public static void Click(MainForm form, ModelViewer viewer, Vector3 vertex, bool left = true)
        {
            Matrix m = EffectMatrix(viewer, "xWorld") * EffectMatrix(viewer, "xView") * EffectMatrix(viewer, "xProjection");
            float w = vertex.X * m.M14 + vertex.Y * m.M24 + vertex.Z * m.M34 + m.M44;
            float x = (vertex.X * m.M11 + vertex.Y * m.M21 + vertex.Z * m.M31 + m.M41) / w;
            float y = (vertex.X * m.M12 + vertex.Y * m.M22 + vertex.Z * m.M32 + m.M42) / w;
            Viewport viewport = viewer.GraphicsDevice.Viewport;
            MouseState mouse = new MouseState((int)Math.Round((x + 1) / 2 * viewport.Width) + form.splitContainer1.Left,
                                              (int)Math.Round((1 - y) / 2 * viewport.Height) + form.splitContainer1.Top, 0,
                                              ButtonState.Released, ButtonState.Released); //the state when the button has gone up
            typeof(ModelViewer).GetMethod(left ? "LeftMouseClick" : "RightMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(viewer, new object[] { mouse });
        }
    }
}
