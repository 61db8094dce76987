/*
 * Unit tests for the XNAHelper library. They build an OctreeMesh from flat scanned profile lines
 * and check how the lines are triangulated, removed again, hit by rays and recoloured through
 * their colour and scalar history. They also check the static XnaHelper routines for normals, the
 * bounding-box zero point, ray-plane and ray-triangle hits, and colour-scale lookup. Each test
 * builds its own small geometry and compares the result with values worked out by hand.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using XNAHelper;
using Xunit;

namespace ModelViewer.Tests
{
    public class XnaHelperTests
    {
        /// <summary>
        /// Flat profile lines of four points 1 mm apart along X, the lines 1 mm apart along Y.
        /// </summary>
        static OctreeMesh Mesh(int lines, OctreeMesh.HistoryTracking tracking = OctreeMesh.HistoryTracking.NONE)
        {
            // TrackHistory is set before any line goes in, so the history tests see the colour
            // each vertex was inserted with.
            OctreeMesh mesh = new OctreeMesh { TrackHistory = tracking };
            for (int line = 0; line < lines; line++)
                mesh.InsertScannedProfileLine(Enumerable.Range(0, 4).Select(x => new Vector3(x, line, 0)).ToList(), Color.FloralWhite);
            return mesh;
        }

        static VertexPositionColorNormal Vertex(float x, float y, float z)
        {
            // Colour and normal stay at their defaults, so a normal that no triangle touches stays
            // (0, 0, 0).
            return new VertexPositionColorNormal { Position = new Vector3(x, y, z) };
        }

        [Fact]
        public void ProfileLinesAreJoinedByTrianglesAndRemovedAgain()
        {
            OctreeMesh mesh = Mesh(3);
            Assert.Equal(12, mesh.Vertices.Count);
            // Three lines of four points have two gaps between them. Each gap has 3 cells of 2
            // triangles, and each triangle has 3 indices: 2 * 2 * 3 * 3 = 36.
            Assert.Equal(2 * 2 * 3 * 3, mesh.Indices.Count); //two triangles between each pair of points of two lines
            // All points lie in the plane z = 0, so every normal points along +Z.
            Assert.All(mesh.Vertices, v => Assert.Equal(new Vector3(0, 0, 1), v.Normal));

            mesh.RemoveLastScannedProfileLine();

            // Removing the last line drops its 4 vertices and the 6 triangles that joined it to
            // the line before.
            Assert.Equal(8, mesh.Vertices.Count);
            Assert.Equal(2 * 3 * 3, mesh.Indices.Count);
            // The indices that remain must all point into the 8 vertices left.
            Assert.All(mesh.Indices, i => Assert.True(i < 8));

            // a line after a shorter one is joined by one triangle less, and the only line by none
            OctreeMesh uneven = new OctreeMesh();
            int[] lengths = { 4, 3, 4 };
            for (int line = 0; line < lengths.Length; line++)
                uneven.InsertScannedProfileLine(Enumerable.Range(0, lengths[line]).Select(x => new Vector3(x, line, 0)).ToList(), Color.FloralWhite);
            // The 4-then-3 pair is joined by 4 triangles and the 3-then-4 pair by 5: 9 triangles
            // of 3 indices each.
            Assert.Equal((4 + 5) * 3, uneven.Indices.Count);
            uneven.RemoveLastScannedProfileLine();
            Assert.Equal(4 * 3, uneven.Indices.Count);
            uneven.RemoveLastScannedProfileLine();
            uneven.RemoveLastScannedProfileLine();
            // Once all three lines are removed, no vertices or indices are left.
            Assert.Empty(uneven.Vertices);
            Assert.Empty(uneven.Indices);
        }

        [Fact]
        public void ARayHitsTheMeshOnlyWhereItHasTriangles()
        {
            OctreeMesh mesh = Mesh(3);
            Assert.Equal(10f, mesh.Intersects(new Ray(new Vector3(1.5f, 0.5f, 10), new Vector3(0, 0, -1))));
            Assert.Null(mesh.Intersects(new Ray(new Vector3(1.5f, 2.5f, 10), new Vector3(0, 0, -1)))); //beyond the last line
            Assert.Null(mesh.Intersects(new Ray(new Vector3(1.5f, 0.5f, 10), new Vector3(0, 0, 1)))); //away from the mesh

            mesh.RemoveLastScannedProfileLine();
            // After the removal the mesh covers only y = 0 to 1, so y = 1.5 misses.
            Assert.Null(mesh.Intersects(new Ray(new Vector3(1.5f, 1.5f, 10), new Vector3(0, 0, -1))));
            mesh.Clear();
            Assert.Null(mesh.Intersects(new Ray(new Vector3(1.5f, 0.5f, 10), new Vector3(0, 0, -1))));
            Assert.Null(new OctreeMesh().Intersects(new Ray(new Vector3(1.5f, 0.5f, 10), new Vector3(0, 0, -1))));

            // lines folded back over themselves: a ray through the fold and the base meets the nearer, from either side
            OctreeMesh folded = new OctreeMesh();
            for (int line = 0; line < 2; line++)
                folded.InsertScannedProfileLine(new List<Vector3> { new Vector3(0, line, 0), new Vector3(2, line, 0), new Vector3(0, line, 2) }, Color.FloralWhite);
            // From above at x = 0.5, the ray meets the fold at z = 1.5 first, which is a distance
            // of 10 - 1.5 = 8.5.
            Assert.Equal(8.5f, folded.Intersects(new Ray(new Vector3(0.5f, 0.5f, 10), new Vector3(0, 0, -1))).Value, 4);
            // From below, the ray meets the base at z = 0 first, a distance of 10.
            Assert.Equal(10f, folded.Intersects(new Ray(new Vector3(0.5f, 0.5f, -10), new Vector3(0, 0, 1))).Value, 4);
        }

        [Theory]
        [InlineData(OctreeMesh.HistoryTracking.NONE, 0, 0, 255, 30f, 0, 0)]
        [InlineData(OctreeMesh.HistoryTracking.AVERAGE, 170, 0, 85, 25f, 0, 0)] //the inserted colour counts too
        [InlineData(OctreeMesh.HistoryTracking.FULL, 170, 0, 85, 25f, 3, 2)]
        public void ColorsAndScalarsAreInterpolatedByTheirHistory(OctreeMesh.HistoryTracking tracking, int r, int g, int b, float scalar, int colors, int scalars)
        {
            // Two lines give vertices 0 to 7, so vertex 5 is the second point of the second line.
            OctreeMesh mesh = Mesh(2, tracking);

            mesh.UpdateVertexColor(5, Color.Red);
            mesh.InterpolateVertexColor(5, Color.Blue);
            mesh.InterpolateVertexScalar(5, 20); //no value yet: taken as it is
            mesh.InterpolateVertexScalar(5, 30);

            // With NONE, the last colour and scalar simply replace the old ones. With history,
            // 170, 0, 85 is the mean of two red entries and one blue: (255 + 255 + 0) / 3 and (0 +
            // 0 + 255) / 3. The scalar 25 is (20 + 30) / 2.
            Assert.Equal(new Color(r, g, b), mesh.Vertices[5].Color);
            Assert.Equal(scalar, mesh.Scalars[5]);
            Assert.Equal(colors, mesh.ColorHistory[5].Count);
            Assert.Equal(scalars, mesh.ScalarHistory[5].Count);

            mesh.ResetColors();
            mesh.ResetScalars();
            // Resetting brings back the colour the vertex was inserted with and sets the scalar to
            // NaN.
            Assert.Equal(Color.FloralWhite, mesh.Vertices[5].Color);
            Assert.True(float.IsNaN(mesh.Scalars[5]));
            Assert.Empty(mesh.ColorHistory[5]);
        }

        [Fact]
        public void NormalsOfAnArrayWeighTrianglesByAreaAndOfAListAlike()
        {
            // a large triangle in the XY plane and a small one in the XZ plane, sharing vertex 0
            VertexPositionColorNormal[] array = { Vertex(0, 0, 0), Vertex(4, 0, 0), Vertex(0, 4, 0), Vertex(0, 0, -1) };
            int[] indices = { 0, 1, 2, 0, 3, 1 };
            List<VertexPositionColorNormal> list = array.ToList();

            XnaHelper.CalculateNormals(array, indices);
            XnaHelper.CalculateNormals(list, indices.ToList());

            // The first triangle has a cross product of length 16 and the second of length 4.
            // Vertex 2 lies only on the first, and vertex 3 only on the second.
            Assert.Equal(new Vector3(0, 0, -1), array[2].Normal);
            Assert.Equal(new Vector3(0, 1, 0), array[3].Normal);
            // For the array, vertex 0 sums the unweighted cross products: (0, 0, -16) + (0, 4, 0)
            // = (0, 4, -16).
            Vector3 weighted = new Vector3(0, 4, -16); weighted.Normalize();
            Assert.Equal(weighted.ToString(), array[0].Normal.ToString());
            // For the list, the two unit normals count equally: (0, 0, -1) + (0, 1, 0) = (0, 1,
            // -1).
            Vector3 alike = new Vector3(0, 1, -1); alike.Normalize();
            Assert.Equal(alike.ToString(), list[0].Normal.ToString());
        }

        [Fact]
        public void NormalsOfAListCanBeAddedForTheLastTrianglesOnly()
        {
            List<VertexPositionColorNormal> list = new[] { Vertex(0, 0, 0), Vertex(4, 0, 0), Vertex(0, 4, 0), Vertex(0, 0, -1) }.ToList();

            // With -3, only the last three indices are used, which is the second triangle alone.
            XnaHelper.CalculateNormals(list, new List<int> { 0, 1, 2, 0, 3, 1 }, -3);

            Assert.Equal(new Vector3(0, 1, 0), list[3].Normal);
            Assert.Equal(new Vector3(0, 0, 0), list[2].Normal); //the first triangle is left alone
        }

        [Fact]
        public void TheZeroPointIsTheCentreOfTheBoundingBox()
        {
            VertexPositionColorNormal[] vertices = { Vertex(-2, 1, 5), Vertex(4, 3, -1), Vertex(0, 2, 0) };
            Dictionary<string, float> constraints;

            // The box runs from -2 to 4 in x, 1 to 3 in y and -1 to 5 in z, so its centre is (1,
            // 2, 2).
            Assert.Equal(new Vector3(1, 2, 2), XnaHelper.ComputeZeroPoint(vertices, out constraints));
            Assert.Equal(new[] { -2f, 1, -1, 4, 3, 5 }, new[] { "minX", "minY", "minZ", "maxX", "maxY", "maxZ" }.Select(k => constraints[k]));
            Assert.Equal(new Vector3(1, 2, 2), XnaHelper.ComputeZeroPoint(vertices.ToList()));
        }

        [Fact]
        public void ARayMeetsAPlaneInFrontOfIt()
        {
            // The plane is n · p + d = 0, which here gives z - 2 = 0.
            Plane plane = new Plane(new Vector3(0, 0, 1), -2); //z = 2
            Assert.Equal(new Vector3(1, 1, 2), XnaHelper.RayPlaneIntersection(new Ray(new Vector3(1, 1, 10), new Vector3(0, 0, -1)), plane));
            // A ray parallel to the plane and a ray pointing away from it both give null.
            Assert.Null(XnaHelper.RayPlaneIntersection(new Ray(new Vector3(1, 1, 10), new Vector3(1, 0, 0)), plane));
            Assert.Null(XnaHelper.RayPlaneIntersection(new Ray(new Vector3(1, 1, 10), new Vector3(0, 0, 1)), plane));
        }

        [Fact]
        public void ARayMeetsATriangleOnlyInsideItAndInFrontOfIt()
        {
            Vector3 a = new Vector3(0, 0, 0), b = new Vector3(4, 0, 0), c = new Vector3(0, 4, 0);
            Ray inside = new Ray(new Vector3(1, 1, 5), new Vector3(0, 0, -1));
            Ray outside = new Ray(new Vector3(3, 3, 5), new Vector3(0, 0, -1));
            Ray away = new Ray(new Vector3(1, 1, 5), new Vector3(0, 0, 1));
            Ray beside = new Ray(new Vector3(-1, 1, 5), new Vector3(0, 0, -1));

            Assert.Equal(5f, XnaHelper.RayTriangleIntersection(ref inside, a, b, c));
            // The point (3, 3) lies beyond the edge x + y = 4 of the triangle.
            Assert.Null(XnaHelper.RayTriangleIntersection(ref outside, a, b, c));
            Assert.Null(XnaHelper.RayTriangleIntersection(ref away, a, b, c));
            Assert.Null(XnaHelper.RayTriangleIntersection(ref beside, a, b, c));

            List<VertexPositionColorNormal> vertices = new[] { a, b, c, new Vector3(4, 4, -1) }.Select(p => Vertex(p.X, p.Y, p.Z)).ToList();
            List<int> indices = new List<int> { 0, 1, 2, 1, 3, 2 };
            // The second triangle drops to z = -1 at (4, 4). At (3, 3) it lies at z = -0.5, so the
            // hit is at distance 5.5.
            Assert.Equal(5.5f, XnaHelper.RayVerticesIndicesIntersection(ref outside, ref vertices, ref indices)); //the second triangle
            Assert.Null(XnaHelper.RayVerticesIndicesIntersection(ref beside, ref vertices, ref indices));
            List<VertexPositionColorNormal> layers = new[] { a, b, c, a, b, c }.Select((p, i) => Vertex(p.X, p.Y, i < 3 ? 0 : 2)).ToList();
            List<int> fartherFirst = new List<int> { 0, 1, 2, 3, 4, 5 };
            // The layer at z = 0 is listed first, but the layer at z = 2 is nearer, so the result
            // is 5 - 2 = 3.
            Assert.Equal(3f, XnaHelper.RayVerticesIndicesIntersection(ref inside, ref layers, ref fartherFirst)); //the nearer of the two
        }

        [Fact]
        public void ColorsOfAScaleAreTakenByValue()
        {
            Color[] scale = { new Color(0, 0, 0), new Color(200, 100, 0), new Color(200, 200, 200) };
            // Values below the range clamp to the first colour and values above it to the last.
            // With three colours over 0 to 10, 2.5 lies halfway through the first step, giving
            // (100, 50, 0), and 7.5 halfway through the second, giving (200, 150, 100).
            Assert.Equal(scale[0], XnaHelper.GetColorByValue(-5, scale, 0, 10));
            Assert.Equal(new Color(100, 50, 0), XnaHelper.GetColorByValue(2.5, scale, 0, 10));
            Assert.Equal(new Color(200, 150, 100), XnaHelper.GetColorByValue(7.5, scale, 0, 10));
            Assert.Equal(scale[2], XnaHelper.GetColorByValue(15, scale, 0, 10));
            // Lerp gives 5 + (10 - 5) * 0.5 = 7.5 and 5 + 5 * 0.2 = 6.
            Assert.Equal(7.5, XnaHelper.Lerp(5.0, 10.0, 0.5));
            Assert.Equal(6f, XnaHelper.Lerp(5f, 10f, 0.2f));
        }
    }
}
