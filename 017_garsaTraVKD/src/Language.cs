/*
 * Maps text between Windows code page 1252 and the byte codes the device uses for a fixed set of
 * 21 characters. ConvertToVKD encodes to code page 1252 and swaps bytes through one table.
 * ConvertFromVKD swaps them back through the reverse table and decodes as code page 1252. Each of
 * the 21 pairs in one table appears reversed in the other, so those bytes survive a round trip.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace garsaTra.VKD
{
    class Language
    {
        /// <summary>
        /// Returns one byte per character. Characters outside code page 1252 become '?' through the
        /// encoding's default replacement.
        /// </summary>
        public static byte[] ConvertToVKD(String description)
        {
            Dictionary<byte, byte> letters = new Dictionary<byte, byte>();
            letters.Add(0xe1, 0xe0);
            letters.Add(0xe9, 0x82);
            letters.Add(0xed, 0xe1);
            letters.Add(0xf3, 0xe2);
            letters.Add(0xfa, 0xe3);
            letters.Add(0xfc, 0x9a);
            letters.Add(0xf1, 0x9b);
            letters.Add(0xD1, 0x9c);
            letters.Add(0xe2, 0x83);
            letters.Add(0xea, 0x88);
            letters.Add(0xee, 0x8c);
            letters.Add(0xf4, 0x93);
            letters.Add(0xfb, 0x96);
            letters.Add((byte)0xe0, (byte)0x85);
            letters.Add((byte)0xe8, (byte)0x8a);
            letters.Add((byte)0xf9, (byte)0x97);
            letters.Add((byte)0xeb, (byte)0x89);
            letters.Add((byte)0xef, (byte)0x8b);
            letters.Add((byte)0xe7, (byte)0x80);
            letters.Add((byte)0xe3, (byte)0xeb);
            letters.Add((byte)0xf5, (byte)0xed);

            // Works on single bytes of the Western code page the table is keyed on; other
            // characters pass through unchanged.
            var bytes = System.Text.Encoding.GetEncoding(1252).GetBytes(description);

            // There is one lookup per byte, so mappings never chain. A byte 0xe1 becomes 0xe0 and
            // is not then mapped again to 0x85, even though 0xe0 is also a key.
            for (short index = 0; index < bytes.Length; index++)
                if (letters.ContainsKey(bytes[index]))
                    bytes[index] = letters[bytes[index]];
            letters.Clear();
            return bytes;
        }

        /// <summary>
        /// Reads exactly length bytes starting at index; a buffer shorter than index + length
        /// throws IndexOutOfRangeException. NUL bytes stay in the returned string, which is why
        /// callers cut at the first '\0'.
        /// </summary>
        public static String ConvertFromVKD(byte[] buffer, int index, int length)
        {
            Dictionary<byte, byte> letters = new Dictionary<byte, byte>();
            letters.Add(0xe0, 0xe1);
            letters.Add(0x82, 0xe9);
            letters.Add(0xe1, 0xed);
            letters.Add(0xe2, 0xf3);
            letters.Add(0xe3, 0xfa);
            letters.Add(0x9a, 0xfc);
            letters.Add(0x9b, 0xf1);
            letters.Add(0x9c, 0xD1);
            letters.Add(0x83, 0xe2);
            letters.Add(0x88, 0xea);
            letters.Add(0x8c, 0xee);
            letters.Add(0x93, 0xf4);
            letters.Add(0x96, 0xfb);
            letters.Add(0x85, 0xe0);
            letters.Add(0x8a, 0xe8);
            letters.Add(0x97, 0xf9);
            letters.Add(0x89, 0xeb);
            letters.Add(0x8b, 0xef);
            letters.Add(0x80, 0xe7);
            letters.Add(0xeb, 0xe3);
            letters.Add(0xed, 0xf5);

            byte[] bytes = new byte[length];
            // The same single-lookup rule as ConvertToVKD applies: 0x85 becomes 0xe0 and stays
            // there rather than being looked up again as a key.
            for (int i = index; i < length + index; i++)
            {
                if (letters.ContainsKey(buffer[i]))
                    bytes[i - index] = letters[buffer[i]];
                else
                    bytes[i - index] = buffer[i];
            }

            letters.Clear();

            return System.Text.Encoding.GetEncoding(1252).GetString(bytes, 0, length);
        }
    }
}
