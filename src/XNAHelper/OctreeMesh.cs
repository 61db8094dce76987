/*
 * Builds a triangle mesh from successive scanned profile lines and answers ray hit queries against
 * it with a lazily rebuilt octree. Each inserted profile adds vertices to parallel per-vertex
 * lists and is joined to the previous profile by a strip of triangles. Each triangle is also filed
 * under the integer grid cells, keyed "|x|y|z|", that hold its vertices. Inserting or removing
 * profiles marks the tree stale, and the next read of Octree rebuilds it by bisecting the occupied
 * cell range down to single cells. Per-vertex colors and scalars can be overwritten or averaged,
 * with counts and optional history kept according to TrackHistory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace XNAHelper
{
    /// <summary>
    /// One mesh vertex as stored in vertices; being a struct, any edit must copy it out, change it
    /// and write it back.
    /// </summary>
    public struct VertexPositionColorNormal
    {
        #region Public Fields
        public Vector3 Position;
        public Color Color;
        public Vector3 Normal;

        /// <summary>
        /// The offsets 0, 12 and 16 follow the field order, since a Vector3 takes 12 bytes and a
        /// packed Color takes 4.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(16, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0));
        #endregion
    }

    public class OctreeMesh
    {
        #region Public Enums
        /// <summary>
        /// How a triangle relates to a grid cell: FULL when all three vertices fall in that cell,
        /// PARTIAL_MAJOR for the cell holding two vertices (or the first vertex's cell when all
        /// three differ), PARTIAL_MINOR for its other cells.
        /// </summary>
        public enum CubeDependency
        {
            NONE,
            FULL,
            PARTIAL_MAJOR,
            PARTIAL_MINOR = 4
        }

        /// <summary>
        /// Selects per-vertex bookkeeping: NONE keeps no counts, AVERAGE keeps update counts used
        /// as averaging weights, FULL keeps the counts plus every applied color or scalar.
        /// </summary>
        public enum HistoryTracking
        {
            NONE,
            AVERAGE,
            FULL
        }
        #endregion

        #region Private Constants
        //Default color
        private readonly Color DEFAULT_COLOR = Color.FloralWhite;

        // Octree node cube edge size
        private readonly float cubeSize;
        #endregion

        #region Privae Fields
        // Origin of the whole model
        private Vector3? origin = null;

        // On/off valve for triangles intersection checking
        private bool treeValid = false;

        // Profiles lengths and numbers of triangles joining each profile to the previous one
        private List<int> profileLengths = new List<int>();
        /// <summary>
        /// Entry k is the triangle count added by profile k, so removal knows how many trailing
        /// triangles to drop; the first profile's entry is 0.
        /// </summary>
        private List<int> profileTriangles = new List<int>();

        // Vertex and index buffers for the model
        private List<VertexPositionColorNormal> vertices = new List<VertexPositionColorNormal>();
        /// <summary>
        /// One list per vertex, filled only under FULL tracking, with every color applied to that
        /// vertex.
        /// </summary>
        private List<List<Color>> vertexColors = new List<List<Color>>();
        /// <summary>
        /// Per-vertex count of colors merged into the current color; it is the weight base for
        /// InterpolateVertexColor.
        /// </summary>
        private List<int> vertexColorCounts = new List<int>();
        /// <summary>
        /// One scalar per vertex; NaN marks a vertex that has no value yet.
        /// </summary>
        private List<float> scalars = new List<float>();
        /// <summary>
        /// Scalar history and counts mirror the color lists; all six per-vertex lists keep the same
        /// length as vertices.
        /// </summary>
        private List<List<float>> vertexScalars = new List<List<float>>();
        private List<int> vertexScalarCounts = new List<int>();
        private List<int> indices = new List<int>();

        // Cubes association with triangles and triangles association with cubes, used for intersection checking
        private Dictionary<string, List<OctreeTriangle>> cubes = new Dictionary<string, List<OctreeTriangle>>();
        /// <summary>
        /// Entry n lists the cell keys of triangle n, with the FULL or PARTIAL_MAJOR cell first;
        /// RemoveLastTriangles uses these keys to unfile the triangle.
        /// </summary>
        private List<List<string>> triangles = new List<List<string>>();
        #endregion

        #region Private Classes
        /// <summary>
        /// Inclusive integer range of cell indices on each axis.
        /// </summary>
        private struct Range3
        {
            #region Constructors
            public Range3(int minX, int maxX, int minY, int maxY, int minZ, int maxZ)
            {
                this.MinX = minX;
                this.MaxX = maxX;
                this.MinY = minY;
                this.MaxY = maxY;
                this.MinZ = minZ;
                this.MaxZ = maxZ;
            }
            #endregion

            #region Public Fields
            public int MinX;
            public int MaxX;
            public int MinY;
            public int MaxY;
            public int MinZ;
            public int MaxZ;
            #endregion

            #region Public Properties
            /// <summary>
            /// True when the range covers exactly one cell.
            /// </summary>
            public bool UnitVolume
            {
                get
                {
                    return (MaxX == MinX) && (MaxY == MinY) && (MaxZ == MinZ);
                }
            }

            /// <summary>
            /// Splits the range into up to eight sub-ranges: each axis is cut into a lower part of
            /// dim/2 cells and an upper part holding the rest, and parts with a zero-length axis
            /// are skipped. For X from 0 to 2 the lower part is 0..0 and the upper 1..2; an axis
            /// one cell wide has an empty lower part, so a 3x1x1 range yields only two parts.
            /// </summary>
            public List<Range3> OctParts
            {
                get
                {
                    List<Range3> parts = new List<Range3>();
                    int xDim = MaxX - MinX + 1;
                    int yDim = MaxY - MinY + 1;
                    int zDim = MaxZ - MinZ + 1;
                    int xPart = xDim / 2;
                    int invXPart = xDim - xPart;
                    int yPart = yDim / 2;
                    int invYPart = yDim - yPart;
                    int zPart = zDim / 2;
                    int invZPart = zDim - zPart;
                    if (xPart > 0 && yPart > 0 && zPart > 0) parts.Add(new Range3(MinX, MinX + xPart - 1, MinY, MinY + yPart - 1, MinZ, MinZ + zPart - 1));
                    if (invXPart > 0 && yPart > 0 && zPart > 0) parts.Add(new Range3(MaxX - invXPart + 1, MaxX, MinY, MinY + yPart - 1, MinZ, MinZ + zPart - 1));
                    if (xPart > 0 && invYPart > 0 && zPart > 0) parts.Add(new Range3(MinX, MinX + xPart - 1, MaxY - invYPart + 1, MaxY, MinZ, MinZ + zPart - 1));
                    if (invXPart > 0 && invYPart > 0 && zPart > 0) parts.Add(new Range3(MaxX - invXPart + 1, MaxX, MaxY - invYPart + 1, MaxY, MinZ, MinZ + zPart - 1));
                    if (xPart > 0 && yPart > 0 && invZPart > 0) parts.Add(new Range3(MinX, MinX + xPart - 1, MinY, MinY + yPart - 1, MaxZ - invZPart + 1, MaxZ));
                    if (invXPart > 0 && yPart > 0 && invZPart > 0) parts.Add(new Range3(MaxX - invXPart + 1, MaxX, MinY, MinY + yPart - 1, MaxZ - invZPart + 1, MaxZ));
                    if (xPart > 0 && invYPart > 0 && invZPart > 0) parts.Add(new Range3(MinX, MinX + xPart - 1, MaxY - invYPart + 1, MaxY, MaxZ - invZPart + 1, MaxZ));
                    if (invXPart > 0 && invYPart > 0 && invZPart > 0) parts.Add(new Range3(MaxX - invXPart + 1, MaxX, MaxY - invYPart + 1, MaxY, MaxZ - invZPart + 1, MaxZ));
                    return parts;
                }
            }
            #endregion
        }
        #endregion

        #region Private Objects
        /// <summary>
        /// Entry in a cell's triangle list; equality compares only TriangleNumber, so List.Remove
        /// with a new instance carrying just the number finds the stored entry whatever its
        /// CubeDependency.
        /// </summary>
        private class OctreeTriangle : IEquatable<OctreeTriangle>
        {
            #region Constructors
            public OctreeTriangle(CubeDependency cubeDependency, int triangleNumber)
            {
                this.CubeDependency = cubeDependency;
                this.TriangleNumber = triangleNumber;
            }

            public OctreeTriangle(int triangleNumber)
            {
                this.CubeDependency = CubeDependency.NONE;
                this.TriangleNumber = triangleNumber;
            }
            #endregion

            #region Public Properties
            public CubeDependency CubeDependency { get; set; }
            public int TriangleNumber { get; set; }
            #endregion

            public bool Equals(OctreeTriangle o)
            {
                return TriangleNumber == o.TriangleNumber;
            }
        }

        /// <summary>
        /// Leaves built by ComputeChildrenNodes hold one cell's triangle list and null Children;
        /// inner nodes hold a Children list and null Triangles.
        /// </summary>
        private class OctreeNode
        {
            #region Constructors
            public OctreeNode(OctreeNode parent, List<OctreeNode> children, BoundingBox boundingBox, List<OctreeTriangle> triangles)
            {
                this.Parent = parent;
                this.Children = children;
                this.BoundingBox = boundingBox;
                this.Triangles = triangles;
            }

            public OctreeNode()
            {
                this.Parent = null;
                this.Children = null;
                this.BoundingBox = new BoundingBox();
                this.Triangles = null;
            }
            #endregion

            #region Public Properties
            public OctreeNode Parent { get; set; }
            public List<OctreeNode> Children { get; set; }
            public BoundingBox BoundingBox { get; set; }
            public List<OctreeTriangle> Triangles { get; set; }
            #endregion

            #region Other Public Methods
            public bool IsRoot()
            {
                return Parent == null;
            }

            /// <summary>
            /// A node built for a range larger than one cell gets a Children list even when it is
            /// empty, so only single-cell leaves report true.
            /// </summary>
            public bool IsTreeEnd()
            {
                return Children == null;
            }
            #endregion
        }
        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Reading rebuilds the tree through UpdateTree whenever treeValid is false, so readers see
        /// a tree matching the current triangles.
        /// </summary>
        private OctreeNode Octree
        {
            get
            {
                if (!treeValid) UpdateTree();
                return _octree;
            }
            set
            {
                _octree = value;
            }
        }

        /// <summary>
        /// Appends one triangle from three vertex indices and files it in the cell of each vertex.
        /// A cell index is floor((coordinate - origin) / cubeSize) per axis; with cubeSize 2 and
        /// origin at zero, vertex (3.5, -0.5, 1) lands in "|1|-1|0|". The first inserted triangle's
        /// first vertex becomes the origin.
        /// </summary>
        private void InsertTriangleIndices(int P1, int P2, int P3)
        {
            if (!origin.HasValue) origin = vertices[P1].Position;
            int triangleNumber = triangles.Count;
            string key1 = "|" + Math.Floor((vertices[P1].Position.X - origin.Value.X) / cubeSize) + "|" + Math.Floor((vertices[P1].Position.Y - origin.Value.Y) / cubeSize) + "|" + Math.Floor((vertices[P1].Position.Z - origin.Value.Z) / cubeSize) + "|";
            string key2 = "|" + Math.Floor((vertices[P2].Position.X - origin.Value.X) / cubeSize) + "|" + Math.Floor((vertices[P2].Position.Y - origin.Value.Y) / cubeSize) + "|" + Math.Floor((vertices[P2].Position.Z - origin.Value.Z) / cubeSize) + "|";
            string key3 = "|" + Math.Floor((vertices[P3].Position.X - origin.Value.X) / cubeSize) + "|" + Math.Floor((vertices[P3].Position.Y - origin.Value.Y) / cubeSize) + "|" + Math.Floor((vertices[P3].Position.Z - origin.Value.Z) / cubeSize) + "|";
            // When two vertices share a cell, that shared cell is the PARTIAL_MAJOR one and is
            // listed first; when all three differ, the first vertex's cell takes that role.
            if (key1 == key2)
            {
                if (key2 == key3)
                {
                    if (!cubes.ContainsKey(key1)) CreateBaseCube(key1);
                    cubes[key1].Add(new OctreeTriangle(CubeDependency.FULL, triangleNumber));
                    triangles.Add(new List<string> { key1 });
                }
                else
                {
                    if (!cubes.ContainsKey(key1)) CreateBaseCube(key1);
                    if (!cubes.ContainsKey(key3)) CreateBaseCube(key3);
                    cubes[key1].Add(new OctreeTriangle(CubeDependency.PARTIAL_MAJOR, triangleNumber));
                    cubes[key3].Add(new OctreeTriangle(CubeDependency.PARTIAL_MINOR, triangleNumber));
                    triangles.Add(new List<string> { key1, key3 });
                }
            }
            else
            {
                if (key2 == key3)
                {
                    if (!cubes.ContainsKey(key2)) CreateBaseCube(key2);
                    if (!cubes.ContainsKey(key1)) CreateBaseCube(key1);
                    cubes[key2].Add(new OctreeTriangle(CubeDependency.PARTIAL_MAJOR, triangleNumber));
                    cubes[key1].Add(new OctreeTriangle(CubeDependency.PARTIAL_MINOR, triangleNumber));
                    triangles.Add(new List<string> { key2, key1 });
                }
                else
                {
                    if (key1 == key3)
                    {
                        if (!cubes.ContainsKey(key1)) CreateBaseCube(key1);
                        if (!cubes.ContainsKey(key2)) CreateBaseCube(key2);
                        cubes[key1].Add(new OctreeTriangle(CubeDependency.PARTIAL_MAJOR, triangleNumber));
                        cubes[key2].Add(new OctreeTriangle(CubeDependency.PARTIAL_MINOR, triangleNumber));
                        triangles.Add(new List<string> { key1, key2 });
                    }
                    else
                    {
                        if (!cubes.ContainsKey(key1)) CreateBaseCube(key1);
                        if (!cubes.ContainsKey(key2)) CreateBaseCube(key2);
                        if (!cubes.ContainsKey(key3)) CreateBaseCube(key3);
                        cubes[key1].Add(new OctreeTriangle(CubeDependency.PARTIAL_MAJOR, triangleNumber));
                        cubes[key2].Add(new OctreeTriangle(CubeDependency.PARTIAL_MINOR, triangleNumber));
                        cubes[key3].Add(new OctreeTriangle(CubeDependency.PARTIAL_MINOR, triangleNumber));
                        triangles.Add(new List<string> { key1, key2, key3 });
                    }
                }
            }
            // The index triple lands at position 3 * triangleNumber, which is how
            // CheckNodeForIntersection finds a triangle's corners.
            indices.Add(P1);
            indices.Add(P2);
            indices.Add(P3);
        }

        /// <summary>
        /// Drops the trailing triangles: each is first removed from every cell it was filed in,
        /// using the keys stored in triangles, then the triangle entries and their three indices
        /// each are cut off. Cells left empty stay in the dictionary until UpdateTree prunes them.
        /// </summary>
        private void RemoveLastTriangles(int numberOfTriangleToDelete)
        {
           for(int i = triangles.Count - numberOfTriangleToDelete; i < triangles.Count; i++)
           {
               foreach (string s in triangles[i])
               {
                   cubes[s].Remove(new OctreeTriangle(i));
               }
           }

           triangles.RemoveRange(triangles.Count() - numberOfTriangleToDelete, numberOfTriangleToDelete);
           indices.RemoveRange(indices.Count() - numberOfTriangleToDelete * 3, numberOfTriangleToDelete * 3);

           treeValid = false;
        }

        /// <summary>
        /// Rebuilds the octree from the cell dictionary: empty cells are removed, occupied cell
        /// indices give the bounding range, and ComputeChildrenNodes splits it. Bounds start at
        /// zero, so the range includes the origin's cell; with cells at x = -2 and x = 3 the X
        /// range is -2..3.
        /// </summary>
        private void UpdateTree()
        {
            // Marked valid before the early return, so an empty mesh reads as a null tree without
            // rebuilding on every access.
            treeValid = true;
            Octree = null;
            if (triangles.Count <= 0) return;

            int xMin = 0;
            int xMax = 0;
            int yMin = 0;
            int yMax = 0;
            int zMin = 0;
            int zMax = 0;

            foreach (var pair in cubes.ToList())
            {
                if (pair.Value.Count <= 0)
                {
                    cubes.Remove(pair.Key);
                    continue;
                }
                // Parses a key such as "|1|-1|0|" back to 1, -1, 0; splitting leaves empty strings
                // at both ends, which are dropped.
                List<int> address = pair.Key.Split('|').Where(item => !string.IsNullOrEmpty(item)).Select(item => int.Parse(item)).ToList();
                // An else-if is enough because min starts at or below zero and max at or above it,
                // so one value can't pass both tests.
                if (address[0] < xMin) xMin = address[0]; else if (address[0] > xMax) xMax = address[0];
                if (address[1] < yMin) yMin = address[1]; else if (address[1] > yMax) yMax = address[1];
                if (address[2] < zMin) zMin = address[2]; else if (address[2] > zMax) zMax = address[2];
            }

            Octree = ComputeChildrenNodes(new Range3(xMin, xMax, yMin, yMax, zMin, zMax));
        }

        /// <summary>
        /// Recursively builds the subtree for a cell range. A single cell becomes a leaf sharing
        /// that cell's triangle list, or null when the cell is unoccupied; a larger range becomes
        /// an inner node whose children are the non-null subtrees of its OctParts, so empty regions
        /// are pruned.
        /// </summary>
        private OctreeNode ComputeChildrenNodes(Range3 range, OctreeNode parent = null)
        {
            if (range.UnitVolume)
            {
                if (cubes.ContainsKey("|" + range.MinX + "|" + range.MinY + "|" + range.MinZ + "|"))
                    return new OctreeNode(parent, null, GenerateBoundingBox(range), cubes["|" + range.MinX + "|" + range.MinY + "|" + range.MinZ + "|"]);
                else
                    return null;
            }
            else
            {
                OctreeNode node = new OctreeNode(parent, null, GenerateBoundingBox(range), null);
                List<OctreeNode> childrenNodes = new List<OctreeNode>();
                foreach (var childRange in range.OctParts)
                {
                    OctreeNode childNode = ComputeChildrenNodes(childRange, node);
                    if (childNode != null) childrenNodes.Add(childNode);
                }
                node.Children = childrenNodes;
                return node;
            }
        }

        /// <summary>
        /// Converts an inclusive cell range to world space: min corner is index * cubeSize +
        /// origin, max corner is (index + 1) * cubeSize + origin. With cubeSize 2, origin X 10 and
        /// cells -1..1, the box spans X 8 to 14.
        /// </summary>
        private BoundingBox GenerateBoundingBox(Range3 range)
        {
            return new BoundingBox
            {
                Min = new Vector3(range.MinX * cubeSize, range.MinY * cubeSize, range.MinZ * cubeSize) + origin.Value,
                Max = new Vector3((range.MaxX + 1) * cubeSize, (range.MaxY + 1) * cubeSize, (range.MaxZ + 1) * cubeSize) + origin.Value
            };

        }

        private void CreateBaseCube(string address)
        {
            cubes[address] = new List<OctreeTriangle>();
        }

        /// <summary>
        /// Returns the nearest hit distance within a subtree, or null. A miss on the node's box
        /// skips the whole subtree; otherwise each leaf triangle is tested with
        /// XnaHelper.RayTriangleIntersection and each child is searched, keeping the smallest
        /// result. A triangle filed in several cells may be tested more than once, which does not
        /// change the minimum.
        /// </summary>
        private float? CheckNodeForIntersection(Ray ray, OctreeNode node)
        {
            float? result = node.BoundingBox.Intersects(ray);
            if (!result.HasValue) return null;
            float? nearest = null;
            if (node.Triangles != null)
            {
                foreach (OctreeTriangle t in node.Triangles)
                {
                    result = XnaHelper.RayTriangleIntersection(ref ray, vertices[indices[t.TriangleNumber * 3 + 0]].Position, vertices[indices[t.TriangleNumber * 3 + 1]].Position, vertices[indices[t.TriangleNumber * 3 + 2]].Position);
                    if (result.HasValue && (!nearest.HasValue || result < nearest)) nearest = result;
                }
            }
            if (node.Children != null)
            {
                foreach (OctreeNode n in node.Children)
                {
                    result = CheckNodeForIntersection(ray, n);
                    if (result.HasValue && (!nearest.HasValue || result < nearest)) nearest = result;
                }
            }
            return nearest;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Sets the grid cell edge in model units; it is read-only, so keys computed at insertion
        /// stay consistent with later rebuilds.
        /// </summary>
        public OctreeMesh(float OctreeCubeSize = 2)
        {
            cubeSize = OctreeCubeSize;
        }
        #endregion

        #region Public Properties
        public List<VertexPositionColorNormal> Vertices
        {
            get
            {
                return vertices;
            }
        }

        public List<int> Indices
        {
            get
            {
                return indices;
            }
        }

        public List<float> Scalars
        {
            get
            {
                return scalars;
            }
        }

        public List<List<float>> ScalarHistory
        {
            get
            {
                return vertexScalars;
            }
        }

        public List<List<Color>> ColorHistory
        {
            get
            {
                return vertexColors;
            }
        }

        /// <summary>
        /// Read whenever a vertex is added or updated; its value at insertion decides whether new
        /// vertices start with a color count of 1 or 0 and a history entry.
        /// </summary>
        public HistoryTracking TrackHistory { get; set; }

        /* Private Octree _octree property is accessed through  Octree property that includes a check if the Octree tree is valid. 
         * If Octree tree is not valid it's updated when Octree property is accessed.
         */
        private OctreeNode _octree = null;
        #endregion

        #region Other Public Methods
        /// <summary>
        /// Returns the distance along the ray to the closest triangle hit, or null when nothing is
        /// hit or there are no triangles; reading Octree here triggers a rebuild if geometry
        /// changed.
        /// </summary>
        public float? Intersects(Ray ray)
        {
            return Octree != null ? CheckNodeForIntersection(ray, Octree) : null;
        }

        /// <summary>
        /// Overwrites one vertex color via copy and write-back, since changing the struct copy
        /// alone would leave the list untouched. Under AVERAGE or FULL the count grows, so later
        /// interpolation treats this color as one more sample.
        /// </summary>
        public void UpdateVertexColor(int index, Color color)
        {
            VertexPositionColorNormal v = vertices[index];
            v.Color = color;
            vertices[index] = v;

            if (TrackHistory != HistoryTracking.NONE)
            {
                vertexColorCounts[index]++;
                if (TrackHistory == HistoryTracking.FULL)
                    vertexColors[index].Add(color);
            }
        }

        /// <summary>
        /// Blends a color into a running mean using weight 1 / (count + 1). A vertex inserted under
        /// AVERAGE starts at count 1, so the next color gets weight 0.5 and the one after 1/3. With
        /// NONE the count stays 0, the weight is 1 and the color is simply replaced.
        /// </summary>
        public void InterpolateVertexColor(int index, Color color)
        {
            VertexPositionColorNormal v = vertices[index];
            v.Color = Color.Lerp(v.Color, color, 1f/(vertexColorCounts[index] + 1));
            vertices[index] = v;

            if (TrackHistory != HistoryTracking.NONE)
            {
                vertexColorCounts[index]++;
                if (TrackHistory == HistoryTracking.FULL)
                    vertexColors[index].Add(color);
            }            
        }

        /// <summary>
        /// Overwrites one vertex scalar, updating count and history as UpdateVertexColor does for
        /// colors.
        /// </summary>
        public void UpdateVertexScalar(int index, float value)
        {
            scalars[index] = value;

            if (TrackHistory != HistoryTracking.NONE)
            {
                vertexScalarCounts[index]++;
                if (TrackHistory == HistoryTracking.FULL)
                    vertexScalars[index].Add(value);
            }
        }

        /// <summary>
        /// Averages scalars like InterpolateVertexColor, but a NaN value counts as unset and is
        /// replaced outright. Under AVERAGE the first value is taken as is with count 1, then the
        /// second gets weight 0.5, giving the mean of the two.
        /// </summary>
        public void InterpolateVertexScalar(int index, float value)
        {
            if (float.IsNaN(scalars[index])) scalars[index] = value;
            else scalars[index] = XnaHelper.Lerp(scalars[index], value, 1f / (vertexScalarCounts[index] + 1));
            if (TrackHistory != HistoryTracking.NONE)
            {
                vertexScalarCounts[index]++;
                if (TrackHistory == HistoryTracking.FULL)
                    vertexScalars[index].Add(value);
            }
        }

        /// <summary>
        /// Appends a profile's points as vertices and joins them to the previous profile with a
        /// strip of triangles; the first profile, having no predecessor, adds vertices only.
        /// </summary>
        public void InsertScannedProfileLine(List<Vector3> profile, Color color)
        {
            // nVertices is the index of the first new vertex, and the previous profile occupies
            // the previousProfileLength vertices just before it.
            int nVertices = vertices.Count;
            int previousProfileLength = profileLengths.Count > 0 ? profileLengths.Last() : 0;
            for (int j = 0; j < profile.Count; j++)
            {
                VertexPositionColorNormal v = new VertexPositionColorNormal();
                v.Position = profile[j];
                v.Color = color;

                vertices.Add(v);
                scalars.Add(float.NaN);

                // Every per-vertex list gets one entry per point so all lists keep the vertices'
                // length; the insertion color counts as the first sample unless tracking is NONE.
                if (TrackHistory == HistoryTracking.FULL)
                    vertexColors.Add(new List<Color> { color });
                else
                    vertexColors.Add(new List<Color>());                
                if (TrackHistory != HistoryTracking.NONE)
                    vertexColorCounts.Add(1);
                else
                    vertexColorCounts.Add(0);
                vertexScalars.Add(new List<float>());
                vertexScalarCounts.Add(0);
            }

            int addedTriangles = 0;
            // For column j, new j, new j+1 and old j form one triangle, and new j+1, old j+1 and
            // old j another when the old profile has column j+1. With a previous profile of 3
            // points and a new one of 4, columns 0 and 1 give two triangles each and column 2 one,
            // 5 in all; points beyond the shorter profile get none.
            for (int j = 0; j < profile.Count - 1; j++)
            {
                if (j < previousProfileLength)
                {
                    InsertTriangleIndices(nVertices + j, nVertices + j + 1, nVertices - previousProfileLength + j);
                    addedTriangles++;
                    if (j + 1 < previousProfileLength)
                    {
                        InsertTriangleIndices(nVertices + j + 1, nVertices - previousProfileLength + j + 1, nVertices - previousProfileLength + j);
                        addedTriangles++;
                    }
                }
            }

            // XnaHelper.CalculateNormals receives the negated count of indices added by this
            // profile.
            XnaHelper.CalculateNormals(vertices, indices, -(addedTriangles * 3));

            treeValid = false;

            // These entries let RemoveLastScannedProfileLine undo exactly this call.
            profileLengths.Add(profile.Count);
            profileTriangles.Add(addedTriangles);
        }

        /// <summary>
        /// Undoes the last InsertScannedProfileLine: removes that profile's vertices from every
        /// per-vertex list and its triangles from the index buffer and cells, which also marks the
        /// tree stale. Last() throws if no profile remains, and removals must come in reverse
        /// insertion order since each works on the trailing vertices and triangles.
        /// </summary>
        public void RemoveLastScannedProfileLine()
        {
            int lastProfileLength = profileLengths.Last();
            int firstRemoved = vertices.Count() - lastProfileLength;

            vertices.RemoveRange(firstRemoved, lastProfileLength);
            scalars.RemoveRange(firstRemoved, lastProfileLength);
            vertexColors.RemoveRange(firstRemoved, lastProfileLength);
            vertexColorCounts.RemoveRange(firstRemoved, lastProfileLength);
            vertexScalars.RemoveRange(firstRemoved, lastProfileLength);
            vertexScalarCounts.RemoveRange(firstRemoved, lastProfileLength);

            RemoveLastTriangles(profileTriangles.Last());

            profileLengths.RemoveAt(profileLengths.Count - 1);
            profileTriangles.RemoveAt(profileTriangles.Count - 1);
        }

        /// <summary>
        /// Empties geometry, per-vertex data, cells and profile records; the tree rebuilds as empty
        /// on next access, and TrackHistory is kept.
        /// </summary>
        public void Clear()
        {
            vertices.Clear();
            scalars.Clear();
            vertexColors.Clear();
            vertexColorCounts.Clear();
            vertexScalars.Clear();
            vertexScalarCounts.Clear();
            indices.Clear();
            cubes.Clear();
            triangles.Clear();
            profileLengths.Clear();
            profileTriangles.Clear();
            treeValid = false;
        }

        /// <summary>
        /// Sets each vertex to DEFAULT_COLOR and clears history and counts; with count 0 the next
        /// InterpolateVertexColor takes the new color whole. scalars.Count matches the vertex count
        /// because the per-vertex lists grow and shrink together.
        /// </summary>
        public void ResetColors()
        {
            for (int k = 0; k < scalars.Count; k++)
            {
                VertexPositionColorNormal v = vertices[k];
                v.Color = DEFAULT_COLOR;
                vertices[k] = v;

                vertexColors[k].Clear();
                vertexColorCounts[k] = 0;
            }
        }

        /// <summary>
        /// Returns every scalar to NaN with empty history and count 0, so the next
        /// InterpolateVertexScalar assigns its value directly.
        /// </summary>
        public void ResetScalars()
        {
            for (int k = 0; k < scalars.Count; k++)
            {
                scalars[k] = float.NaN;
                vertexScalars[k].Clear();
                vertexScalarCounts[k] = 0;
            }
        }
        #endregion
    }
}
