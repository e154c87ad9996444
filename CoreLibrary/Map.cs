using System;
using System.IO;
using System.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;

namespace CoreLibrary
{
    /// <summary>
    /// A volume of Width (x) × Height (y) × Depth (z, the images) voxels, stored x fastest, then y,
    /// then z. Slices are taken at 1-based positions.
    /// </summary>
    public class Map
    {
        private readonly float[] voxels;
        private readonly float min;
        private readonly float max;

        public Map(string filePath, int width, int height, int depth, float[] voxels)
        {
            Name = Path.GetFileName(filePath);
            Folder = Path.GetDirectoryName(Path.GetFullPath(filePath)) ?? "";
            Width = width;
            Height = height;
            Depth = depth;
            this.voxels = voxels;
            min = voxels.Min();
            max = voxels.Max();
        }

        public string Name { get; }
        public string Folder { get; }
        public int Width { get; }
        public int Height { get; }
        public int Depth { get; }

        /// <summary>
        /// The slice across Z as PNG bytes: x across, y down.
        /// </summary>
        public byte[] SliceZ(int z) { return Slice(Width, Height, (i, j) => Index(i, j, z - 1)); }

        /// <summary>
        /// The slice across Y as PNG bytes: x across, z down.
        /// </summary>
        public byte[] SliceY(int y) { return Slice(Width, Depth, (i, j) => Index(i, y - 1, j)); }

        /// <summary>
        /// The slice across X as PNG bytes: y across, z down.
        /// </summary>
        public byte[] SliceX(int x) { return Slice(Height, Depth, (i, j) => Index(x - 1, i, j)); }

        private int Index(int x, int y, int z) { return (z * Height + y) * Width + x; }

        /// <summary>
        /// Voxels are scaled linearly from the map's minimum..maximum to grey 0..255; a map of one
        /// value is black. The PNG has no resolution chunk, so it shows one pixel per unit.
        /// </summary>
        private byte[] Slice(int across, int down, Func<int, int, int> index)
        {
            using var image = new Image<L8>(across, down);
            for (int j = 0; j < down; j++)
            {
                for (int i = 0; i < across; i++)
                {
                    float value = voxels[index(i, j)];
                    image[i, j] = new L8(max > min ? (byte)Math.Round((value - min) * 255 / (max - min)) : (byte)0);
                }
            }
            using var stream = new MemoryStream();
            image.SaveAsPng(stream, new PngEncoder { ChunkFilter = PngChunkFilter.ExcludePhysicalChunk });
            return stream.ToArray();
        }
    }
}
