using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XNAHelper;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace ModelViewer.Tests
{
    public class LayerTests
    {
        static readonly Vector3[] Quad = Models.Quad;
        static readonly int[] QuadIndices = Models.QuadIndices;
        static readonly Color NoValue = new Color(255, 250, 240); //FloralWhite

        static string QuadFile()
        {
            return Models.Version1_0(Quad, QuadIndices,
                Models.Layer("reflectivity", new ushort[] { 100, 150, 300, 500 }),
                Tuple.Create("color", new byte[] { 255, 0, 0, 255, 0, 255, 0, 255, 0, 0, 255, 255, 9, 9, 9, 255 }),
                Models.Layer("temperature", new[] { 10f, float.NaN, 30f, 40f }));
        }

        static Color[] DeviceColors(ModelViewer viewer)
        {
            return Models.DeviceVertices(viewer).Select(v => new Color(v.Color.R, v.Color.G, v.Color.B)).ToArray();
        }

        [Fact]
        public void OpeningEnablesTheLayersTheFileHas()
        {
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(QuadFile());
                Assert.True(form.panelView_ver1.Visible);
                Assert.True(form.radioSurface.Checked);
                Assert.Equal(new[] { true, true, false, true, true },
                    new[] { form.radioSurface, form.radioReflectivity, form.radioReflWidth, form.radioColor, form.radioTemperature }.Select(r => r.Enabled));

                viewer.LoadModel(Models.Version1_0(Quad, QuadIndices));
                Assert.Equal(new[] { true, false, false, false, false },
                    new[] { form.radioSurface, form.radioReflectivity, form.radioReflWidth, form.radioColor, form.radioTemperature }.Select(r => r.Enabled));
            });
        }

        [Fact]
        public void ALayerColorsTheVerticesFromItsDataWithTheChosenPalette()
        {
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(QuadFile());
                Models.Control<ComboBox>(form, "comboPalette").SelectedIndex = 0; //Grayscale

                int switches = 0;
                viewer.OnLayerSwitched += (s, e) => switches++;
                viewer.SwitchLayer(ModelViewer.ModelLayers.REFLECTIVITY); //as NumPad2 does
                Assert.True(form.radioReflectivity.Checked);
                Assert.Equal(1, switches); //the radio follows without switching the layer again
                //100..500 over black..white
                Assert.Equal(new[] { new Color(0, 0, 0), new Color(31, 31, 31), new Color(127, 127, 127), new Color(255, 255, 255) }, DeviceColors(viewer));
                Assert.Equal("Layer values: 100.00 to 500.00", Models.Control<Label>(form, "lblLayerRange").Text);

                form.radioColor.Checked = true;
                Assert.Equal(new[] { new Color(255, 0, 0), new Color(0, 255, 0), new Color(0, 0, 255), new Color(9, 9, 9) }, DeviceColors(viewer));

                form.radioSurface.Checked = true;
                Assert.All(DeviceColors(viewer), c => Assert.Equal(NoValue, c));
            });
        }

        [Fact]
        public void APaletteRangeChangeRecolorsTheLayer()
        {
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(QuadFile());
                viewer.ReflectionPalette = ModelViewer.ReflectionPalettes.GRAYSCALE;
                form.radioReflectivity.Checked = true;

                viewer.SetPalleteMinAsPercentage(0.5f); //the middle of the wide range -400..1000

                Assert.Equal(300, viewer.PaletteMin);
                Assert.Equal(new[] { new Color(0, 0, 0), new Color(0, 0, 0), new Color(0, 0, 0), new Color(255, 255, 255) }, DeviceColors(viewer));
                Assert.Equal("Palette: 300.00 to 500.00", Models.Control<Label>(form, "lblPaletteRange").Text);
                var palette = (System.Drawing.Bitmap)Models.Control<PictureBox>(form, "pctPalette").Image;
                Assert.Equal(System.Drawing.Color.FromArgb(0, 0, 0).ToArgb(), palette.GetPixel(0, 0).ToArgb());
            });
        }

        [Fact]
        public void TemperaturesWithoutAValueGetTheNoValueColor()
        {
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(QuadFile());
                Models.Control<ComboBox>(form, "comboPalette").SelectedIndex = 2; //Thermal

                form.radioTemperature.Checked = true;

                Color[] thermal = XnaHelper.THERMO_SCALE;
                Assert.Equal(new[] { thermal[0], NoValue, XnaHelper.GetColorByValue(30, thermal, 10, 40), thermal[thermal.Length - 1] }, DeviceColors(viewer));
            });
        }

        [Fact]
        public void DraggingTheMouseRotatesAndShiftDraggingPansTheModel()
        {
            Session.Run((form, viewer) =>
            {
                viewer.LoadModel(QuadFile());
                var drag = typeof(ModelViewer).GetMethod("LeftMouseDrag", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                Models.Frames();
                Matrix before = Models.EffectMatrix(viewer, "xWorld");
                Assert.Equal(1, before.M11, 5);

                drag.Invoke(viewer, new object[] { new KeyboardState(), 100, 0 }); //0.005 rad a pixel about Z
                Models.Frames();
                Matrix rotated = Models.EffectMatrix(viewer, "xWorld");
                Assert.Equal(Math.Cos(0.5), rotated.M11, 5);
                Assert.Equal(Math.Sin(0.5), rotated.M12, 5);

                drag.Invoke(viewer, new object[] { new KeyboardState(Keys.LeftShift), 8, -4 }); //0.25 mm a pixel
                Models.Frames();
                Matrix panned = Models.EffectMatrix(viewer, "xWorld");
                Assert.Equal(rotated.M41 + 2, panned.M41, 4);
                Assert.Equal(rotated.M43 + 1, panned.M43, 4);
                Assert.Equal(rotated.M11, panned.M11);
            });
        }

        [Theory]
        [InlineData(0, 1, 0.5, 255, 0, 0)]
        [InlineData(1 / 3.0, 1, 0.5, 0, 255, 0)]
        [InlineData(2 / 3.0, 1, 0.5, 0, 0, 255)]
        [InlineData(0.5, 0, 0.25, 64, 64, 64)]
        public void HSL2RGBGivesKnownColors(double h, double s, double l, int r, int g, int b)
        {
            Color c = ModelViewer.HSL2RGB(h, s, l);
            Assert.Equal(new[] { r, g, b }, new int[] { c.R, c.G, c.B });
        }
    }
}
