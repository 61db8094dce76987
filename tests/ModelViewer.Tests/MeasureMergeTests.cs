using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Xunit;

namespace ModelViewer.Tests
{
    public class MeasureMergeTests
    {
        // 9 x 5 points 10 mm apart in the plane facing the camera; the points (2, 2) and (6, 2) stand 6 mm out of it
        static readonly Vector3[] Bumps = Models.Grid(9, 5).Select((v, i) => i == 2 * 9 + 2 || i == 2 * 9 + 6 ? new Vector3(v.X, -6, v.Z) : v).ToArray();

        static Vector3 At(int x, int z)
        {
            return Bumps[z * 9 + x];
        }

        static void MeasureMode(MainForm form, ModelViewer viewer)
        {
            viewer.LoadModel(Models.Version1_0(Bumps, Models.GridIndices(9, 5)));
            Models.Control<TabControl>(form, "tabModes").SelectedIndex = 1;
            Models.Frames();
        }

        /// <summary>
        /// Clicks the corners of the 20 mm square around a bump and right-clicks the bump.
        /// </summary>
        static void SquareAround(MainForm form, ModelViewer viewer, int x, int z)
        {
            foreach (Vector3 corner in new[] { At(x - 1, z - 1), At(x + 1, z - 1), At(x + 1, z + 1), At(x - 1, z + 1) }) Models.Click(form, viewer, corner);
            Models.Click(form, viewer, At(x, z), false);
        }

        [Fact]
        public void AShapeGivesItsBoundaryAreaAndVolumeInTheChosenUnit()
        {
            Session.Run((form, viewer) =>
            {
                MeasureMode(form, viewer);
                SquareAround(form, viewer, 2, 2);

                Assert.Equal("4", Models.Row(form.measInfo, "Number of boundary points"));
                Assert.Equal("60.00 mm", Models.Row(form.measInfo, "Boundary length (without closing segment)"));
                Assert.Equal("80.00 mm", Models.Row(form.measInfo, "Boundary length (with closing segment)"));
                //two cells split through the bump: 4 triangles of |(0,-100,-60)| / 2; two not: 2 flat halves and 2 of |(60,-100,-60)| / 2
                Assert.Equal((2 * Math.Sqrt(13600) + 100 + Math.Sqrt(17200)).ToString("N2") + " mm2", Models.Row(form.measInfo, "Snapped shape area"));
                //a square pyramid 6 mm high over 20 x 20 mm, less the parts of the two cells that the split leaves flat
                Assert.Equal("600.00 mm3", Models.Row(form.measInfo, "Highlighted shape volume"));

                Models.Control<ComboBox>(form, "comboUnit").SelectedIndex = 1; //cm

                Assert.Equal("8.00 cm", Models.Row(form.measInfo, "Boundary length (with closing segment)"));
                Assert.Equal("4.64 cm2", Models.Row(form.measInfo, "Snapped shape area"));
                Assert.Equal("0.60 cm3", Models.Row(form.measInfo, "Highlighted shape volume"));
            });
        }

        [Fact]
        public void TheSnappedBoundaryTakesTheShortestPathOverTheSurface()
        {
            Session.Run((form, viewer) =>
            {
                MeasureMode(form, viewer);
                Models.Click(form, viewer, At(8, 3));
                Models.Click(form, viewer, At(1, 2));

                //along the flat row 3, then the diagonal down to (1, 2); not over both bumps of row 2 (80.79 mm)
                Assert.Equal((60 + Math.Sqrt(200)).ToString("N2") + " mm", Models.Row(form.measInfo, "Boundary length (without closing segment)"));
            });
        }

        [Fact]
        public void DeletingTheLastPointShortensTheShape()
        {
            Session.Run((form, viewer) =>
            {
                MeasureMode(form, viewer);
                SquareAround(form, viewer, 2, 2);

                Models.Control<Button>(form, "btnMeasDeleteLast").PerformClick();

                Assert.Equal("3", Models.Row(form.measInfo, "Number of boundary points"));
                Assert.Equal("40.00 mm", form.measInfo.Rows[2].Cells[1].Value); //the defined shape, without closing segment
                Assert.Equal((40 + Math.Sqrt(800)).ToString("N2") + " mm", form.measInfo.Rows[3].Cells[1].Value); //closed by the diagonal
            });
        }

        [Fact]
        public void TwoShapesWithSelectionPointsGiveTheInterShapeVolume()
        {
            Session.Run((form, viewer) =>
            {
                MeasureMode(form, viewer);
                SquareAround(form, viewer, 2, 2);
                Models.Control<Button>(form, "btnShape2").PerformClick();
                SquareAround(form, viewer, 6, 2);

                Assert.Equal("600.00 mm3", Models.Row(form.measInfo, "Highlighted shape volume", 2));
                //both bumps: the surface between the two squares is flat and adds nothing
                Assert.Equal("1,200.00 mm3", Models.Row(form.measInfo, "Inter-shape volume"));
            });
        }

        [Fact]
        public void MergingTwoPatchesAddsTheBridgingTrianglesAndAChange()
        {
            // two 3 x 3 patches 20 mm apart: vertices 0..8 and 9..17
            Vector3[] patches = Models.Grid(3, 3).Concat(Models.Grid(3, 3, 4)).ToArray();
            string path = Models.Version1_0(patches, Models.GridIndices(3, 3).Concat(Models.GridIndices(3, 3, 9)).ToArray());
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(path);
                Models.Control<TabControl>(form, "tabModes").SelectedIndex = 2;
                Models.Frames();
                foreach (int edgePoint in new[] { 2, 5 }) Models.Click(form, viewer, patches[edgePoint]);
                Models.Control<Button>(form, "btnMergeDeleteAll").PerformClick();
                foreach (int edgePoint in new[] { 2, 5 }) Models.Click(form, viewer, patches[edgePoint]);
                Models.Control<Button>(form, "btnMergeDeleteLast").PerformClick();
                Models.Click(form, viewer, patches[8]); //the two ends of the right edge of the first patch

                Models.Control<Button>(form, "btnMerge").PerformClick();

                Assert.Equal(16 + 4, Models.DeviceTriangles(viewer));
                int[] indices = new int[20 * 3];
                viewer.GraphicsDevice.Indices.GetData(indices);
                //both clicked ends belong to the bridge: each of its triangles joins both patches between two neighbouring rows
                Assert.All(Enumerable.Range(16, 4).Select(t => indices.Skip(3 * t).Take(3).ToArray()),
                    t => Assert.True(t.Any(i => i < 9) && t.Any(i => i >= 9) && t.Max(i => patches[i].Z) - t.Min(i => patches[i].Z) == 10));
                Assert.EndsWith("(modified)", form.Text);

                //a shape measured around the bridge takes its new triangles
                Models.Control<TabControl>(form, "tabModes").SelectedIndex = 1;
                foreach (int corner in new[] { 2, 9, 15, 8 }) Models.Click(form, viewer, patches[corner]);
                Models.Click(form, viewer, patches[5], false);
                Assert.Equal("400.00 mm2", Models.Row(form.measInfo, "Snapped shape area"));

                viewer.SaveModel();

                Assert.Equal("20", Models.Row(form.fileInfo, "Number of Triangles"));
                Assert.Contains("Merging surfaces", Models.Row(form.fileInfo, "List of Changes"));
                Assert.DoesNotContain("(modified)", form.Text);
            });
        }

        [Fact]
        public void PointsClickedOnTheOnlyOutlineBridgeNothing()
        {
            Vector3[] patch = Models.Grid(3, 3);
            string path = Models.Version1_0(patch, Models.GridIndices(3, 3));
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(path);
                Models.Control<TabControl>(form, "tabModes").SelectedIndex = 2;
                Models.Frames();
                foreach (int edgePoint in new[] { 2, 8 }) Models.Click(form, viewer, patch[edgePoint]);

                Models.Control<Button>(form, "btnMerge").PerformClick();

                Assert.Equal(8, Models.DeviceTriangles(viewer));
            });
        }
    }
}
