/*
 * Static helpers that format byte sizes, produce a local timestamp, copy a file into a subfolder,
 * open paths in Windows Explorer, read CSV and Excel files into string matrices through
 * ExcelDataReader, and clean header text. They share no state and need no call order. Each file
 * reader opens its own stream with FileShare.ReadWrite, so files still open in another program can
 * be read.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ExcelDataReader;

namespace GroundhogApp {
    class Utilities {
        /// <summary>
        /// Divides by 1024 until the value is below 1024 or the suffix reaches TB, keeping the
        /// fraction from the last step: 1536 gives 1.5 with suffix KB, printed as 1.50 KB in the
        /// current culture. Values under 1024, negatives included, print in B.
        /// </summary>
        public static string FormatBytes(long bytes) {
            string[] Suffix = { "B", "KB", "MB", "GB", "TB" };
            double readable = bytes;
            int i = 0;
            for (; i < Suffix.Length - 1 && bytes >= 1024; i++, bytes /= 1024) { readable = (bytes / 1024.0); }
            return String.Format("{0:0.00} {1}", readable, Suffix[i]);
        }

        /// <summary>
        /// Local time to the second, with the UTC offset appended.
        /// </summary>
        public static string GetDateTime() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:sszzz"); }

        public static string GetEnvironmentUser() { return Environment.UserName; }

        /// <summary>
        /// The target folder is created if it is missing. An existing file with the same name is
        /// not overwritten, and the existing path is still returned. Any other failed copy throws.
        /// </summary>
        public static string CopyToFolder(string filePath, string folderName, string copyPath) {
            string pathString = Path.Combine(copyPath, folderName);
            Directory.CreateDirectory(pathString);
            FileInfo fileInfo = new FileInfo(filePath);
            // Only the source file name is kept, so same-named files from different folders map to
            // the same target path.
            string finalPath = pathString + "\\" + fileInfo.Name;
            try { File.Copy(filePath, finalPath); } catch (IOException) when (File.Exists(finalPath)) { }
            return finalPath;
        }

        public static bool OpenFolderFileSelected(string filePath) {
            if (File.Exists(filePath)) {
                // The /select switch opens the containing folder with the file highlighted; the
                // path is made absolute and quoted so relative paths and spaces are kept intact.
                Process.Start("explorer.exe", string.Format("/select,\"{0}\"", Path.GetFullPath(filePath)));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the directory part of the path, so a file path opens its folder; returns false if
        /// that folder does not exist.
        /// </summary>
        public static bool OpenFolder(string filePath) { var folderpath = Path.GetDirectoryName(filePath); if (Directory.Exists(folderpath)) { Process.Start("explorer.exe", folderpath); return true; } return false; }

        public static bool OpenFile(string filePath) { if (File.Exists(filePath)) { Process.Start("explorer.exe", filePath); return true; } return false; }

        public static bool OpenFileAssembly(string filePath) {
            // The relative path is resolved against the folder of the running assembly, not the
            // current working directory.
            var file = Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName, filePath);
            if (File.Exists(file)) { Process.Start("explorer.exe", file); return true; } return false;
        }

        /// <summary>
        /// Read a csv file into a data matrix (string[i, j]).
        /// </summary>
        /// <param name="filePath"> path to file that should be read </param>
        /// <param name="separator"> the separator to use, for example ',' </param>
        /// <returns> returns the string[i, j] matrix </returns>
        public static string[,] ReadCSVToMatrix(string filePath, char separator = '\0') {
            // ExcelDataReader needs the legacy code page encodings, which .NET Core provides only
            // after this provider is registered.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            char[] separators;
            // With no separator given, separators are autodetected from this list. Otherwise only
            // the given character is used.
            if (separator == '\0') { separators = new char[] { ',', ';', '\t', '|', '#', ' ' }; } else { separators = new char[] { separator }; }
            var configuration = new ExcelReaderConfiguration { AutodetectSeparators = separators };
            string[,] data;
            using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                using (var reader = ExcelReaderFactory.CreateCsvReader(stream, configuration)) {
                    // Each pass reallocates data to the current result's row and column counts, so
                    // the matrix returned is the last result read.
                    do {
                        data = new string[reader.RowCount, reader.FieldCount];
                        for (int row = 0; row < reader.RowCount; row++) {
                            reader.Read();
                            for (int col = 0; col < reader.FieldCount; col++) {
                                // A null cell value stays null, and other values are converted to
                                // text and trimmed.
                                var cell = reader.GetValue(col)?.ToString().Trim();
                                data[row, col] = cell;
                            }
                        }
                    } while (reader.NextResult());
                }
            }
            return data;
        }

        public static string[][,] ReadExcel(string filePath) {
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            string[][,] data;
            using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                using (var reader = ExcelReaderFactory.CreateReader(stream)) {
                    // Holds one matrix per sheet in workbook order, sized from ResultsCount before
                    // any reading.
                    data = new string[reader.ResultsCount][,];
                    int i = 0;
                    do {
                        // Each sheet gets its own RowCount by FieldCount matrix, so sheets can
                        // differ in shape.
                        var list = new string[reader.RowCount, reader.FieldCount];
                        for (int row = 0; row < reader.RowCount; row++) {
                            reader.Read();
                            for (int col = 0; col < reader.FieldCount; col++) {
                                var cell = reader.GetValue(col)?.ToString().Trim();
                                list[row, col] = cell;
                            }
                        }
                        data[i] = list;
                        i++;
                    } while (reader.NextResult());
                }
            }
            return data;
        }

        public static string[] GetExcelSheetNames(string filePath) {
            string[] data;
            using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                using (var reader = ExcelReaderFactory.CreateReader(stream)) {
                    data = new string[reader.ResultsCount];
                    for (int i = 0; i < reader.ResultsCount; i++) {
                        // Name refers to the current sheet, so it is read before NextResult moves
                        // on to the next sheet.
                        data[i] = reader.Name;
                        reader.NextResult();
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Returns defaultHeader for null, or for text that is empty once cleaned. Periods become a
        /// look-alike one-dot leader, brackets and slashes become spaces, and then the ends are
        /// trimmed: "Depth (m)" gives "Depth  m" with two inner spaces, and "()" falls back to the
        /// default.
        /// </summary>
        public static string PrepareHeader(string header, string defaultHeader) {
            if (header == null) { return defaultHeader; }
            header = header.Replace(".", "․");
            char[] replace = new char[] { '(', ')', '[', ']', '/', '\\' };
            foreach (var item in replace) {
                header = header.Replace(item.ToString(), " ");
            }
            header = header.Trim();
            if (header.Length == 0) {
                return defaultHeader;
            }
            return header;
        }
    }
}
