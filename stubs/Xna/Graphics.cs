// Stand-in for the Microsoft XNA Framework 4.0 (not served by any registry): a graphics device that keeps what it is
// handed (buffers, states, data) and renders nothing, with the viewport math that picking needs.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum PrimitiveType { TriangleList, LineStrip }
    public enum BufferUsage { None, WriteOnly }
    public enum CullMode { None, CullClockwiseFace, CullCounterClockwiseFace }
    public enum FillMode { Solid, WireFrame }
    public enum VertexElementFormat { Vector3, Color }
    public enum VertexElementUsage { Position, Color, Normal }

    public class PresentationParameters
    {
        public IntPtr DeviceWindowHandle { get; set; }
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Viewport(int x, int y, int width, int height)
        {
            X = x; Y = y; Width = width; Height = height;
        }

        public float AspectRatio
        {
            get { return Height == 0 ? 0 : (float)Width / Height; }
        }

        /// <summary>
        /// Maps a screen point (depth 0 = near plane, 1 = far plane) back to object space.
        /// </summary>
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = Matrix.Invert(world * view * projection);
            float x = (source.X - X) / Width * 2 - 1;
            float y = 1 - (source.Y - Y) / Height * 2;
            float z = source.Z;
            float w = x * m.M14 + y * m.M24 + z * m.M34 + m.M44;
            return new Vector3((x * m.M11 + y * m.M21 + z * m.M31 + m.M41) / w,
                               (x * m.M12 + y * m.M22 + z * m.M32 + m.M42) / w,
                               (x * m.M13 + y * m.M23 + z * m.M33 + m.M43) / w);
        }
    }

    //a device that renders nothing has no use for the vertex layout
    public struct VertexElement
    {
        public VertexElement(int offset, VertexElementFormat elementFormat, VertexElementUsage elementUsage, int usageIndex)
        {
        }
    }

    public class VertexDeclaration
    {
        /// <summary>
        /// The elements are dropped here, unlike XNA, whose VertexDeclaration keeps them and
        /// reports VertexStride.
        /// </summary>
        public VertexDeclaration(params VertexElement[] elements)
        {
        }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position; Color = color;
        }
    }

    public struct VertexBufferBinding
    {
        public VertexBufferBinding(VertexBuffer vertexBuffer) : this()
        {
            VertexBuffer = vertexBuffer;
        }

        public VertexBuffer VertexBuffer { get; private set; }
    }

    public class RasterizerState
    {
        /// <summary>
        /// Starts as None here, whereas XNA's RasterizerState defaults to CullCounterClockwiseFace.
        /// </summary>
        public CullMode CullMode { get; set; }
        public FillMode FillMode { get; set; }
    }

    /// <summary>
    /// A buffer keeps a copy of the data handed to it until it is disposed.
    /// </summary>
    public abstract class GraphicsResource : IDisposable
    {
        private Array data;

        public void SetData<T>(T[] data) where T : struct
        {
            this.data = (T[])data.Clone();
        }

        public void GetData<T>(T[] data) where T : struct
        {
            Array.Copy(this.data, data, Math.Min(this.data.Length, data.Length));
        }

        /// <summary>
        /// After Dispose, GetData fails with ArgumentNullException from Array.Copy, where XNA
        /// throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            data = null;
        }
    }

    public class VertexBuffer : GraphicsResource
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, VertexDeclaration vertexDeclaration, int vertexCount, BufferUsage usage)
        {
            VertexCount = vertexCount;
        }

        public int VertexCount { get; private set; }
    }

    public class IndexBuffer : GraphicsResource
    {
        public IndexBuffer(GraphicsDevice graphicsDevice, Type indexType, int indexCount, BufferUsage usage)
        {
            IndexCount = indexCount;
        }

        public int IndexCount { get; private set; }
    }

    /// <summary>
    /// The device: it keeps what the game hands to it; clearing and drawing render nothing.
    /// </summary>
    public class GraphicsDevice
    {
        private VertexBuffer vertexBuffer;

        public GraphicsDevice(PresentationParameters presentationParameters)
        {
            PresentationParameters = presentationParameters;
            Viewport = new Viewport(0, 0, presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight);
        }

        public PresentationParameters PresentationParameters { get; private set; }
        public Viewport Viewport { get; set; }
        /// <summary>
        /// Null until set here, whereas XNA's device starts with a counter-clockwise culling state.
        /// </summary>
        public RasterizerState RasterizerState { get; set; }
        public IndexBuffer Indices { get; set; }

        public void SetVertexBuffer(VertexBuffer vertexBuffer)
        {
            this.vertexBuffer = vertexBuffer;
        }

        public VertexBufferBinding[] GetVertexBuffers()
        {
            return vertexBuffer == null ? new VertexBufferBinding[0] : new[] { new VertexBufferBinding(vertexBuffer) };
        }

        public void Clear(Color color)
        {
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount, VertexDeclaration vertexDeclaration) where T : struct
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, int[] indexData, int indexOffset, int primitiveCount, VertexDeclaration vertexDeclaration) where T : struct
        {
        }
    }

    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }
    }

    public class SpriteFont
    {
    }

    public class EffectParameter
    {
        private object value;

        public void SetValue(Matrix value) { this.value = value; }
        public void SetValue(Vector3 value) { this.value = value; }
        public void SetValue(float value) { this.value = value; }
        public void SetValue(bool value) { this.value = value; }

        public Matrix GetValueMatrix()
        {
            return (Matrix)value;
        }
    }

    public class EffectPass
    {
        public void Apply()
        {
        }
    }

    public class EffectTechnique
    {
        internal EffectTechnique(List<EffectPass> passes)
        {
            Passes = passes;
        }

        public List<EffectPass> Passes { get; private set; }
    }

    /// <summary>
    /// An effect read from its HLSL source: the techniques (with their passes) and the global parameters it declares.
    /// </summary>
    public class Effect
    {
        private readonly Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>();
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        internal Effect(string source)
        {
            foreach (Match p in Regex.Matches(source, @"^(?:uniform\s+)?(?:float[1-4]?(?:x[1-4])?|bool|int)\s+(\w+)\s*;", RegexOptions.Multiline))
                parameters[p.Groups[1].Value] = new EffectParameter();
            string[] techniqueParts = Regex.Split(source, @"\btechnique\s+");
            for (int i = 1; i < techniqueParts.Length; i++)
            {
                string name = Regex.Match(techniqueParts[i], @"^\w+").Value;
                List<EffectPass> passes = new List<EffectPass>();
                foreach (Match pass in Regex.Matches(techniqueParts[i], @"\bpass\s+\w+")) passes.Add(new EffectPass());
                techniques[name] = new EffectTechnique(passes);
            }
        }

        /// <summary>
        /// Null until set here, whereas XNA starts with the effect's first technique.
        /// </summary>
        public EffectTechnique CurrentTechnique { get; set; }
        public IDictionary<string, EffectTechnique> Techniques { get { return techniques; } }
        public IDictionary<string, EffectParameter> Parameters { get { return parameters; } }
    }
}
