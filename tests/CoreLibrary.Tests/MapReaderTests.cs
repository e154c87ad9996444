/*
 * Checks MapReader on small files written into a temporary folder: each test builds images with
 * Ramp or raw bytes, reads them into a Map, and compares a slice, decoded back through Pixels,
 * with greys chosen so that the map's minimum and maximum make them easy to trace.
 */
using System;
using System.IO;
using CoreLibrary;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace CoreLibrary.Tests
{
    public class MapReaderTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own empty folder, which
        /// Dispose deletes with all its files.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose() { Directory.Delete(folder, true); }

        /// <summary>
        /// A width × height image whose grey value at (x, y) is start + 17 * (x + width * y).
        /// </summary>
        private static Image<L8> Ramp(int width, int height, int start)
        {
            var image = new Image<L8>(width, height);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    image[x, y] = new L8((byte)(start + 17 * (x + width * y)));
                }
            }
            return image;
        }

        private static byte[,] Pixels(byte[] png)
        {
            using var image = Image.Load<L8>(png);
            // Indexed [row, column], so a byte[,] literal in a test reads as the picture's rows
            // from top to bottom.
            var pixels = new byte[image.Height, image.Width];
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    pixels[y, x] = image[x, y].PackedValue;
                }
            }
            return pixels;
        }

        [Fact]
        public void TemplateGuessTurnsTheLastRunOfDigitsIntoHashes()
        {
            // Only the file name is searched, from the right, so the 7 in scan7 and the 2 in core2
            // stay and 0007 becomes ####.
            Assert.Equal("core2_####.tif", MapReader.MakeImgSeqTemplateGuess(Path.Combine("scan7", "core2_0007.tif")));
            Assert.Throws<ArgumentException>(() => MapReader.MakeImgSeqTemplateGuess("core.tif"));
        }

        [Fact]
        public void ImageSequenceReadsTheFilesThatFitTheTemplateInNumberOrder()
        {
            // Two 3 × 2 images: values 0..85 in core_10, 170..255 in core_09, so 0 and 255 are the
            // map's minimum and maximum and the slices show the values as they are.
            Ramp(3, 2, 0).SaveAsPng(Path.Combine(folder, "core_10.png"));
            Ramp(3, 2, 170).SaveAsPng(Path.Combine(folder, "core_09.png"));
            // core_100.png has three digits, so it does not fit core_##.png and the map stays two
            // images deep.
            Ramp(3, 2, 100).SaveAsPng(Path.Combine(folder, "core_100.png"));

            // Name order puts core_09 before core_10, so slice 1 holds the ramp from 170 and slice
            // 2 the ramp from 0.
            Map map = MapReader.ReadImageSequence(Path.Combine(folder, "core_09.png"), "core_##.png");

            Assert.Equal((3, 2, 2), (map.Width, map.Height, map.Depth));
            Assert.Equal("core_09.png", map.Name);
            Assert.Equal(folder, map.Folder);
            Assert.Equal(new byte[,] { { 170, 187, 204 }, { 221, 238, 255 } }, Pixels(map.SliceZ(1)));
            Assert.Equal(new byte[,] { { 0, 17, 34 }, { 51, 68, 85 } }, Pixels(map.SliceZ(2)));
        }

        [Fact]
        public void MultiframeTiffReadsEveryFrame()
        {
            using var image = Ramp(3, 2, 0);
            // Frame 1 ramps from 0 and frame 2 from 170; at y = 2 the index x + 3y runs 3..5,
            // giving 51, 68, 85 and 221, 238, 255.
            image.Frames.AddFrame(Ramp(3, 2, 170).Frames.RootFrame);
            string path = Path.Combine(folder, "stack.tif");
            image.SaveAsTiff(path);

            Map map = MapReader.ReadTiff3D(path);

            Assert.Equal((3, 2, 2), (map.Width, map.Height, map.Depth));
            // Across Y at y = 2: x across, z down.
            Assert.Equal(new byte[,] { { 51, 68, 85 }, { 221, 238, 255 } }, Pixels(map.SliceY(2)));
        }

        [Fact]
        public void RawReadsBigEndianSamplesXFastestThenYThenZ()
        {
            // 2 × 2 × 4 samples of 16 bits, sample i holding 15 + 4351 * i: 15..65280, which scales
            // to grey 17 * i. Read in the wrong byte order, the values would not rise with i.
            string path = Path.Combine(folder, "volume.raw");
            var bytes = new byte[32];
            for (int i = 0; i < 16; i++)
            {
                int value = 15 + 4351 * i;
                bytes[2 * i] = (byte)(value >> 8);
                bytes[2 * i + 1] = (byte)value;
            }
            File.WriteAllBytes(path, bytes);

            // A byte depth of 2 with littleEndian false matches the high-byte-first bytes written
            // above; at x = 2 the sample index is 4z + 2y + 1, so row z = 0 holds i = 1 and 3,
            // greys 17 and 51.
            Map map = MapReader.ReadRaw(path, 2, 2, 4, 2, false);

            Assert.Equal((2, 2, 4), (map.Width, map.Height, map.Depth));
            // Across X at x = 2: y across, z down.
            Assert.Equal(new byte[,] { { 17, 51 }, { 85, 119 }, { 153, 187 }, { 221, 255 } }, Pixels(map.SliceX(2)));
        }

        [Fact]
        public void AFileThatIsNoImageThrowsImageReadExceptionNamingIt()
        {
            string bad = Path.Combine(folder, "bad.tif");
            File.WriteAllBytes(bad, new byte[] { 1, 2, 3, 4, 5 });
            Assert.Contains("bad.tif", Assert.Throws<ImageReadException>(() => MapReader.ReadTiff3D(bad)).Message);
        }

        [Fact]
        public void AnImageSequenceOfMixedSizesOrOfNoFileThrows()
        {
            Ramp(3, 2, 0).SaveAsPng(Path.Combine(folder, "img_1.png"));
            Ramp(2, 2, 0).SaveAsPng(Path.Combine(folder, "img_2.png"));
            string first = Path.Combine(folder, "img_1.png");
            // img_1 sets the size at 3 × 2, so img_2 at 2 × 2 fails the size check and is named in
            // the message; none_#.png fits no file in the folder.
            Assert.Contains("img_2.png", Assert.Throws<ImageReadException>(() => MapReader.ReadImageSequence(first, "img_#.png")).Message);
            Assert.Throws<FileNotFoundException>(() => MapReader.ReadImageSequence(first, "none_#.png"));
        }

        [Fact]
        public void AShortRawFileThrowsBeforeAnyMapIsMade()
        {
            string raw = Path.Combine(folder, "short.raw");
            File.WriteAllBytes(raw, new byte[15]);
            // 2 × 2 × 2 samples of 2 bytes need 16 bytes, one more than the file holds, so the
            // length check throws before any read.
            Assert.Throws<EndOfStreamException>(() => MapReader.ReadRaw(raw, 2, 2, 2, 2, true));
        }
    }
}
