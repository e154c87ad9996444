using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace CoreLibrary
{
    /// <summary>
    /// Reads the three kinds of map file: an image sequence, a multiframe TIFF and a raw volume.
    /// A file that is wrong throws before any map is made.
    /// </summary>
    public static class MapReader
    {
        /// <summary>
        /// The file's name with its last run of digits turned into as many '#', for example
        /// core_0007.tif gives core_####.tif. A name with no digit throws ArgumentException.
        /// </summary>
        public static string MakeImgSeqTemplateGuess(string path)
        {
            string name = Path.GetFileName(path);
            Match digits = Regex.Match(name, @"\d+", RegexOptions.RightToLeft);
            if (!digits.Success)
            {
                throw new ArgumentException($"The file name {name} has no number.");
            }
            return name.Substring(0, digits.Index) + new string('#', digits.Length) + name.Substring(digits.Index + digits.Length);
        }

        /// <summary>
        /// Reads the files in the picked file's folder whose names fit the template, where '#' stands
        /// for one digit. Every image must have the size of the first.
        /// </summary>
        public static Map ReadImageSequence(string path, string template)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path)) ?? "";
            var fits = new Regex("^" + Regex.Escape(template).Replace(@"\#", @"\d") + "$", RegexOptions.IgnoreCase);
            // Names that fit one template differ only in their digits, so name order is number order.
            string[] files = Directory.GetFiles(folder).Where(file => fits.IsMatch(Path.GetFileName(file)))
                .OrderBy(file => Path.GetFileName(file), StringComparer.OrdinalIgnoreCase).ToArray();
            if (files.Length == 0)
            {
                throw new FileNotFoundException($"No file in {folder} fits the template {template}.");
            }
            float[] voxels = Array.Empty<float>();
            int width = 0, height = 0;
            for (int z = 0; z < files.Length; z++)
            {
                using Image<L16> image = Load(files[z]);
                if (z == 0)
                {
                    width = image.Width;
                    height = image.Height;
                    voxels = new float[width * height * files.Length];
                }
                CopyFrame(image.Frames.RootFrame, files[z], width, height, voxels, z);
            }
            return new Map(path, width, height, files.Length, voxels);
        }

        /// <summary>
        /// Reads every frame of a multiframe TIFF, in order.
        /// </summary>
        public static Map ReadTiff3D(string path)
        {
            using Image<L16> image = Load(path);
            int width = image.Width, height = image.Height, depth = image.Frames.Count;
            var voxels = new float[width * height * depth];
            for (int z = 0; z < depth; z++)
            {
                CopyFrame(image.Frames[z], path, width, height, voxels, z);
            }
            return new Map(path, width, height, depth, voxels);
        }

        /// <summary>
        /// Reads unsigned samples of byteDepth bytes (1, 2, 4 or 8), x fastest, then y, then z. A file
        /// shorter than width × height × depth samples throws EndOfStreamException.
        /// </summary>
        public static Map ReadRaw(string path, int width, int height, int depth, int byteDepth, bool littleEndian)
        {
            long size = (long)width * height * depth * byteDepth;
            if (new FileInfo(path).Length < size)
            {
                throw new EndOfStreamException($"{path} is shorter than the {size} bytes that {width} × {height} × {depth} samples of {byteDepth} bytes take.");
            }
            var voxels = new float[width * height * depth];
            var buffer = new byte[width * height * byteDepth];
            using FileStream stream = File.OpenRead(path);
            for (int z = 0; z < depth; z++)
            {
                stream.ReadExactly(buffer);
                for (int i = 0; i < width * height; i++)
                {
                    ulong value = 0;
                    for (int k = 0; k < byteDepth; k++)
                    {
                        value = (value << 8) | buffer[i * byteDepth + (littleEndian ? byteDepth - 1 - k : k)];
                    }
                    voxels[z * width * height + i] = value;
                }
            }
            return new Map(path, width, height, depth, voxels);
        }

        /// <summary>
        /// Decodes an image as 16-bit grey. A file that is no image, or one that ImageSharp does not
        /// support (such as a TIFF compression it lacks), throws ImageReadException.
        /// </summary>
        private static Image<L16> Load(string file)
        {
            try
            {
                return Image.Load<L16>(file);
            }
            catch (Exception ex) when (ex is ImageFormatException || ex is NotSupportedException)
            {
                throw new ImageReadException($"{file} could not be read as an image: {ex.Message}", ex);
            }
        }

        private static void CopyFrame(ImageFrame<L16> frame, string file, int width, int height, float[] voxels, int z)
        {
            if (frame.Width != width || frame.Height != height)
            {
                throw new ImageReadException($"{file} holds an image of {frame.Width} × {frame.Height}, not {width} × {height}.");
            }
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    voxels[(z * height + y) * width + x] = frame[x, y].PackedValue;
                }
            }
        }
    }
}
