using System;
using System.IO;
using System.Text;

namespace garsaTra.Common
{
    /// <summary>
    /// A few methods to get the encoding of a file and to calculate the file size of a base 64 encoded string.
    /// </summary>
    public static class FileEncoding
    {
        /// <summary>
        /// Get the encoding of the file specified
        /// </summary>
        /// <param name="srcFile">The file to search for it's encoding</param>
        /// <returns></returns>
        public static System.Text.Encoding GetFileEncoding(String srcFile)
        {
            System.Text.Encoding myResult = System.Text.Encoding.Default;
            System.IO.FileStream fs;
            byte[] bom = new byte[5];

            // A file shorter than five bytes leaves the remaining bytes zero, which matches none
            // of the marks. FileMode.Open throws if the file is missing.
            fs = new FileStream(srcFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            fs.Read(bom, 0, 5);
            fs.Close();

            // Checks run in order, and a later match replaces an earlier one. With no known mark,
            // Encoding.Default is returned.
            if ((bom[0] == 0xEF) && (bom[1] == 0xBB) && (bom[2] == 0xBF))
            {
                myResult = System.Text.Encoding.UTF8;
            }
            if ((bom[0] == 0xFE) && (bom[1] == 0xFF))
            {
                myResult = System.Text.Encoding.BigEndianUnicode;
            }
            if ((bom[0] == 0xFF) && (bom[1] == 0xFE))
            {
                myResult = System.Text.Encoding.Unicode;
            }
            if (((bom[0] == 0x00) && (bom[1] == 0x00) && (bom[2] == 0xFE)) && (bom[3] == 0xFF))
            {
                myResult = new System.Text.UTF32Encoding(true, true);
            }
            if ((bom[0] == 0x2B) && (bom[1] == 0x2F) && (bom[2] == 0x76))
            {
                myResult = System.Text.Encoding.UTF7;
            }
            return myResult;
        }
        /// <summary>
        /// Example: "QUJD" gives 3 and "QUI=" gives 2. Assumes no whitespace. An empty string
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static int GetBase64ByteSize(string base64Encoding)
        {
            int base64Length = base64Encoding.Length;
            int size = (base64Length / 4) * 3;
            int pointer = base64Length - 1;
            while (base64Encoding[pointer--] == '=')
                size--;
            return size;
        }
    }
}
