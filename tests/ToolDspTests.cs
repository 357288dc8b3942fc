/*
 * Checks image loading, resizing and screen capture in ToolDsp. A non-image file loads as null. A
 * 2x2 picture shrunk to 1x1 is expected to average its pixels, for both 32-bit ARGB and 24-bit RGB
 * sources. Screen shots come back at the requested size and save as an image GetBmp can load.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace Real.Tests
{
    public class ToolDspTests
    {
        [Fact]
        public void GetBmpChgImgSizeAndScreenShots()
        {
            string dir = Helper.NewDir();
            string png = Path.Combine(dir, "a.png");
            using (var bmp = new Bitmap(2, 2, PixelFormat.Format32bppArgb))
            {
                // The four channel values 0, 100, 200 and 100 average to 100, which is the colour
                // the shrunk pixel must carry.
                bmp.SetPixel(0, 0, Color.FromArgb(255, 0, 0, 0));
                bmp.SetPixel(1, 0, Color.FromArgb(255, 100, 100, 100));
                bmp.SetPixel(0, 1, Color.FromArgb(255, 200, 200, 200));
                bmp.SetPixel(1, 1, Color.FromArgb(255, 100, 100, 100));
                bmp.Save(png, ImageFormat.Png);
            }
            File.WriteAllText(Path.Combine(dir, "a.txt"), "text");
            Assert.Null(ToolDsp.GetBmp(Path.Combine(dir, "a.txt")));
            using (Bitmap loaded = ToolDsp.GetBmp(png))
            using (Bitmap half = ToolDsp.ChgImgSize.Get(loaded, 1, 1))
            {
                Assert.Equal(new Size(1, 1), half.Size);
                Assert.Equal(Color.FromArgb(255, 100, 100, 100), half.GetPixel(0, 0));
                using (var rgb = new Bitmap(2, 2, PixelFormat.Format24bppRgb))
                {
                    // Copies the same four pixels into a 24-bit bitmap, with x as i % 2 and y as i
                    // / 2, so i=3 is pixel (1,1).
                    for (int i = 0; i < 4; i++) { rgb.SetPixel(i % 2, i / 2, loaded.GetPixel(i % 2, i / 2)); }
                    using (Bitmap rgbHalf = ToolDsp.ChgImgSize.Get(rgb, 1, 1))
                    {
                        Assert.Equal(Color.FromArgb(255, 100, 100, 100), rgbHalf.GetPixel(0, 0));
                    }
                }
            }

            using (Bitmap shot = ToolDsp.GetScreenShot(0, 0, 10, 8, out _))
            {
                Assert.Equal(new Size(10, 8), shot.Size);
            }
            string saved = Path.Combine(dir, "shot.png");
            Assert.True(ToolDsp.SaveScreenShotAll(saved, out _));
            Assert.NotNull(ToolDsp.GetBmp(saved));
        }
    }
}
