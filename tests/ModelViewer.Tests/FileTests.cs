using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace ModelViewer.Tests
{
    public class FileTests
    {
        // 3 x 2 heights, 2 mm by 3 mm apart
        static readonly float[,] Heights = { { 1, 4 }, { 2, 5 }, { 3, 6 } };

        static readonly Vector3[] Quad = Models.Quad;
        static readonly int[] QuadIndices = Models.QuadIndices;

        // all four layers
        static string QuadFile()
        {
            return Models.Version1_0(Quad, QuadIndices,
                Models.Layer("reflectivity", new ushort[] { 100, 150, 300, 500 }),
                Models.Layer("refl_width", new ushort[] { 1, 2, 3, 4 }),
                Tuple.Create("color", new byte[] { 255, 0, 0, 255, 0, 255, 0, 255, 0, 0, 255, 255, 9, 9, 9, 255 }),
                Models.Layer("temperature", new[] { 10f, float.NaN, 30f, 40f }));
        }

        [Fact]
        public void StartingWithAVersion0_1FileShowsItsSurfaceBackgroundAndSides()
        {
            string path = Models.Version0_1(2, 3, Heights);
            Session.Run((form, viewer) =>
            {
                Assert.Equal("File loaded.", form.statusBar.Text);
                Assert.Equal(path, form.statusFile.Text);
                Assert.Equal("[ver 0.1]", form.statusVersion.Text);
                Assert.False(form.panelView_ver1.Visible);

                var vertices = Models.DeviceVertices(viewer);
                Assert.Equal(6 + 6 + 4 * (3 + 2), vertices.Length); //surface, background, sides
                Assert.Equal(new Vector3(2, 0, 2), vertices[1].Position);
                Assert.Equal(new Vector3(4, 3, 6), vertices[5].Position);
                Assert.Equal(new Vector3(4, 3, 0), vertices[6 + 5].Position);
                Assert.Equal(4 + 4 + 12, Models.DeviceTriangles(viewer));
            }, path);
        }

        [Fact]
        public void OpeningAVersion1_0FileListsItsMetadataLayersAndSize()
        {
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(QuadFile());

                Assert.Equal("[ver 1.0]", form.statusVersion.Text);
                Assert.True(form.fileInfo.Visible);
                Assert.Equal("Test model", Models.Row(form.fileInfo, "Model Title"));
                Assert.Equal("Tester", Models.Row(form.fileInfo, "Author"));
                Assert.Equal("Surface, Reflectivity, Reflection Width, Temperature, Color", Models.Row(form.fileInfo, "Available Layers"));
                Assert.Equal("[5.0 5.0 2.5]", Models.Row(form.fileInfo, "Model Center"));
                Assert.Equal("X: 0.0 to 10.0\nY: 0.0 to 10.0\nZ: 0.0 to 5.0", Models.Row(form.fileInfo, "Model Constraints"));
                Assert.Equal("4", Models.Row(form.fileInfo, "Number of Points"));
                Assert.Equal("2", Models.Row(form.fileInfo, "Number of Triangles"));
                Assert.Equal(Quad, Models.DeviceVertices(viewer).Select(v => v.Position));
            });
        }

        [Fact]
        public void RecentFilesReopenTheFileOpenBefore()
        {
            string first = QuadFile(), second = Models.Version0_1(2, 3, Heights);
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(first);
                viewer.LoadModel(second);
                Assert.Equal(Path.GetFileName(first), form.toolStripLastFile1.Text);

                form.toolStripLastFile1.PerformClick();

                Assert.Equal(first, viewer.FilePath);
                Assert.Equal("1.0", viewer.FileVersion);
                Assert.Equal(second, form.toolStripLastFile1.Tag);
                Assert.Equal(first, form.toolStripLastFile2.Tag);
            });
        }

        [Fact]
        public void AVersion0_1ModelSavedAndReopenedIsAVersion1_0ModelWithDefaultMetadata()
        {
            string saved = Models.TempFile(".xml");
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(Models.Version0_1(2, 3, Heights));
                var before = Models.DeviceVertices(viewer).Select(v => v.Position).ToArray();

                viewer.SaveModelAs(saved);
                Assert.Equal("File saved.", form.statusBar.Text);
                viewer.SaveModel(); //a second save keeps the metadata of the first
                viewer.LoadModel(saved);

                Assert.Equal("[ver 1.0]", form.statusVersion.Text);
                Assert.Equal("undefined author", Models.Row(form.fileInfo, "Author"));
                Assert.Equal("unknown", Models.Row(form.fileInfo, "Number of Profiles"));
                Assert.Equal("Surface", Models.Row(form.fileInfo, "Available Layers"));
                Assert.Equal(before, Models.DeviceVertices(viewer).Select(v => v.Position));
                Assert.Equal("20", Models.Row(form.fileInfo, "Number of Triangles"));
            });
        }

        [Fact]
        public void AVersion1_0ModelIsSavedWithItsLayers()
        {
            string saved = Models.TempFile(".xml");
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(QuadFile());
                viewer.SaveModelAs(saved); //and shows the saved file

                Assert.Equal("Surface, Reflectivity, Reflection Width, Temperature, Color", Models.Row(form.fileInfo, "Available Layers"));
                viewer.SwitchLayer(ModelViewer.ModelLayers.REFLECTIVITY);
                Assert.Equal(new[] { 100f, 500f }, new[] { viewer.LayerValueMin, viewer.LayerValueMax });
                viewer.SwitchLayer(ModelViewer.ModelLayers.TEMPERATURE);
                Assert.Equal(new[] { 10f, 40f }, new[] { viewer.LayerValueMin, viewer.LayerValueMax });
                viewer.SwitchLayer(ModelViewer.ModelLayers.COLOR);
                Assert.Equal(new[] { new Color(255, 0, 0), new Color(0, 255, 0), new Color(0, 0, 255), new Color(9, 9, 9) }, Models.DeviceVertices(viewer).Select(v => v.Color));
            });
        }

        [Fact]
        public void AFileOpenedAfterAnotherIsSavedWithoutTheOthersMetadata()
        {
            string saved = Models.TempFile(".xml");
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(QuadFile());
                viewer.LoadModel(Models.Version0_1(2, 3, Heights));
                viewer.SaveModelAs(saved);
                viewer.LoadModel(saved);

                Assert.StartsWith("Model converted", Models.Row(form.fileInfo, "Model Title"));
                Assert.Equal("undefined author", Models.Row(form.fileInfo, "Author"));
            });
        }

        [Fact]
        public void ExportsWritePointsNormalsColorsAndFaces()
        {
            string xyz = Models.TempFile(".xyz"), pts = Models.TempFile(".pts"), ply = Models.TempFile(".ply");
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(QuadFile());
                viewer.SaveXYZ(xyz);
                viewer.SavePTS(pts);
                viewer.SavePLY(ply);
                Assert.StartsWith("Model exported to PLY file", form.statusBar.Text);
            });

            Assert.Equal(new[] { "0 0 0", "10 0 0", "0 10 0", "10 10 5" }, File.ReadAllLines(xyz));
            string[] ptsLines = File.ReadAllLines(pts);
            Assert.Equal(5, ptsLines.Length);
            Assert.Equal("0 0 0 0 0 -1 255 250 240 ", ptsLines[1]); //normal of triangle 0, 1, 2; colour of the surface
            string[] plyLines = File.ReadAllLines(ply);
            Assert.Contains("element vertex 4", plyLines);
            Assert.Contains("element face 2", plyLines);
            Assert.Equal(new[] { "3 0 2 1", "3 1 2 3" }, plyLines.Skip(plyLines.Length - 2));
        }

        [Theory]
        [InlineData("another version", "Error: File in unsupported format.")]
        [InlineData("indices beyond the vertices", "Error: Model indices do not match the vertex data.")]
        [InlineData("a layer shorter than the vertices", "Error: Model layer data do not match the vertex data.")]
        public void AFileThatCannotBeShownIsReportedAndTheProgramGoesOn(string fault, string status)
        {
            string path = Models.TempFile(".xml");
            if (fault == "another version") File.WriteAllText(path, "<?xml version=\"1.0\"?>\n<model version=\"2.0\"></model>\n");
            if (fault == "indices beyond the vertices") path = Models.Version1_0(Quad, new[] { 0, 1, 4 });
            if (fault == "a layer shorter than the vertices") path = Models.Version1_0(Quad, QuadIndices, Models.Layer("reflectivity", new ushort[] { 1, 2 }));
            string good = QuadFile();
            Session.Run((form, viewer) =>
            {
                form.toolStripLastFile1.Tag = path;
                Assert.Equal("Wrong file format", Session.ClosingMessageBox(() => form.toolStripLastFile1.PerformClick()));
                Assert.Equal(status, form.statusBar.Text);

                viewer.LoadModel(good);
                Assert.Equal("File loaded.", form.statusBar.Text);
            });
        }
    }
}
