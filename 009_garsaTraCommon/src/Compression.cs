/*
 * Wraps two formats: raw GZip byte streams from System.IO.Compression, and zip archives built with
 * Ionic.Zip. The GZip helpers compress in memory and decompress with either a manual read loop or
 * CopyTo. The zip helpers do three jobs: build a single-entry archive in memory, read back only
 * its first entry, or add files matching a pattern to an archive on disk. CompressWithArchive
 * builds that single-entry archive, writes it through a temp file and copies it into a folder.
 * Every method is static and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;
using System.IO.Compression;
using garsaTra.Logging;
using ZipFile = Ionic.Zip.ZipFile;

namespace garsaTra.Common
{
    /// <summary>
    /// Compression methods plus some zip flavors
    /// </summary>

    public class Compression
    {
        // Compress
        public static byte[] Compress(string s)
        {
            // The string is encoded as UTF-8 before gzipping, so callers must decode the
            // decompressed bytes as UTF-8 to get the text back.
            return Compress(Encoding.UTF8.GetBytes(s));
        }

        // Compress
        public static byte[] Compress(byte[] bytData)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                Stream s = new GZipStream(ms, CompressionMode.Compress);
                s.Write(bytData, 0, bytData.Length);
                // Closing the GZipStream is what writes the final deflate block and the gzip
                // trailer (CRC and length) into ms. ToArray still works on a closed MemoryStream,
                // so reading it here yields the complete output.
                s.Close();

                byte[] compressedData = ms.ToArray();

                return compressedData;
            }
            catch
            {
                // Any failure, including a null bytData, returns null instead of throwing, so
                // callers must check for null.
                return null;
            }

        }

        // DeCompress
        public static byte[] DeCompressGzip(byte[] bytInput)
        {
            String sOutput = "";
            byte[] bytTemp = new byte[4096];
            Decoder decoder = Encoding.UTF8.GetDecoder();
            char[] chrTemp = new char[Encoding.UTF8.GetMaxCharCount(bytTemp.Length)];

            MemoryStream msOutput = new MemoryStream();
            Stream s = new GZipStream(new MemoryStream(bytInput), CompressionMode.Decompress);
            while (true)
            {
                // Read returns 0 only at the end of the decompressed data. For example, 10000
                // output bytes arrive as chunks of 4096, 4096 and 1808, then 0 ends the loop.
                int size = s.Read(bytTemp, 0, bytTemp.Length);
                if (size > 0)
                {
                    msOutput.Write(bytTemp, 0, size);
                }
                else
                {
                    break;
                }
            }
            s.Close();

            return msOutput.ToArray();

        }

        public static byte[] CompressWithArchive(byte[] Output, string InternalFilename, string ExternalFilename, string SaveFolder)
        {
            // GetTempFileName creates an empty file, and OpenOrCreate then opens that existing
            // file.
            string tempPath = Path.GetTempFileName();
            // ExternalFilename is passed only for logging. The entry inside the archive is named
            // InternalFilename, and ExternalFilename names the copied file on disk.
            byte[] ZipOutput = Compress(Output, ExternalFilename, InternalFilename);
            using (Stream f = System.IO.File.Open(tempPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                f.Write(ZipOutput, 0, ZipOutput.Length);
            }

            try
            {
                // An existing file of the same name in SaveFolder is overwritten. On failure the
                // error is logged and rethrown, and the finally block removes the temp file either
                // way.
                System.IO.File.Copy(tempPath, Path.Combine(SaveFolder, ExternalFilename), true);
            }
            catch (Exception e)
            {
                Log.Verbose("DotNetZipCompressWithArchive catch block");
                Log.Verbose(e.Message);
                throw;
            }
            finally
            {
                System.IO.File.Delete(tempPath);
            }

            return ZipOutput;
        }

        public static bool CompressWildcard(string InputFolder, string OutputFile, string Filter)
        {
            return CompressWildcard(InputFolder, OutputFile, Filter, SearchOption.TopDirectoryOnly);
        }

        public static bool CompressWildcard(string InputFolder, string OutputFile, string Filter, SearchOption SearchOption)
        {
            bool success = false;
            try
            {
                ZipFile z = null;

                if (System.IO.File.Exists(OutputFile))
                {
                    // An existing archive is opened so that UpdateFile replaces entries with
                    // matching names and adds the rest; otherwise an empty archive is started.
                    z = new ZipFile(OutputFile);
                }
                else
                {
                    z = new ZipFile();
                }

                // interate through files on disk and update zip
                foreach (string fileName in System.IO.Directory.GetFiles(InputFolder, Filter, SearchOption))
                {
                    if (System.IO.File.Exists(fileName))
                    {
                        // String.Empty places each file at the archive root. With
                        // SearchOption.AllDirectories, a file with the same name in a later folder
                        // replaces the earlier entry.
                        z.UpdateFile(fileName, String.Empty);
                    }
                }

                // save zip
                if (System.IO.File.Exists(OutputFile))
                {
                    // A loaded archive saves back to its own file, while a new one needs the path.
                    z.Save();
                }
                else
                {
                    z.Save(OutputFile);
                }

                success = true;
            }
            catch (Exception e)
            {
                // Errors are logged rather than thrown, and the method returns false.
                Log.Warning("DotNetZipCompressWildcard, error: {0}", e.Message);
            }


            return success;
        }

        public static byte[] Compress(byte[] Output, String Filename, String InternalFilename)
        {
            byte[] zip = null;
            using (ZipFile zipFile = new ZipFile())
            {
                zipFile.CompressionMethod = CompressionMethod.Deflate;

                Log.Verbose("DotNetZipCompress");
                Log.Verbose(String.Format("Output size: {0}, FileName: \"{1}\", Output: \"{2}\"", Output.Length, Filename, Encoding.Default.GetString(Output)));
                // The archive holds exactly one entry, named InternalFilename, with Output as its
                // content.
                zipFile.AddEntry(InternalFilename, Output);
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    zipFile.Save(memoryStream);
                    zip = memoryStream.ToArray();
                }
            }
            Log.Verbose("returning zip byte array");
            return zip;
        }


        public static byte[] Decompress(byte[] ZipFile)
        {
            byte[] Output = null;
            using (MemoryStream stream = new MemoryStream(ZipFile))
            {
                using (ZipFile zipFile = Ionic.Zip.ZipFile.Read(stream))
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        // Only the first entry is extracted and any others are ignored. An archive
                        // with no entries makes First throw InvalidOperationException.
                        zipFile.Entries.First<ZipEntry>().Extract(memoryStream);
                        Output = memoryStream.ToArray();
                    }
                }
            }
            return Output;
        }

        // Unzip GZIP
        public static byte[] UnGzip(byte[] GZipFile)
        {

            byte[] decompressedFile = null;

            using (MemoryStream fileStream = new MemoryStream(GZipFile))
            {
                using (GZipStream gzipStream = new GZipStream(fileStream, CompressionMode.Decompress))
                {
                    using (MemoryStream newStream = new MemoryStream())
                    {
                        // CopyTo reads until the end of the gzip data, giving the same result as
                        // the read loop in DeCompressGzip.
                        gzipStream.CopyTo(newStream);
                        decompressedFile = newStream.ToArray();
                    }
                }
            }

            return decompressedFile;

        }

        //GZip 
        public static byte[] Gzip(byte[] File, String Filename)
        {

            string strTempFile = Path.GetTempFileName();

            StreamWriter writer = new StreamWriter(strTempFile);
            byte[] compressedFile = null;
            // Disposing the GZipStream writes the gzip trailer and closes the writer's underlying
            // file stream. ReadAllBytes therefore sees the complete compressed file before the
            // temp file is deleted.
            using (GZipStream gZipStream = new GZipStream(writer.BaseStream, CompressionMode.Compress))
            {
                gZipStream.Write(File, 0, File.Length);
            }
            compressedFile = System.IO.File.ReadAllBytes(strTempFile);
            System.IO.File.Delete(strTempFile);

            return compressedFile;

        }
    }
}
