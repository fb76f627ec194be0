/*
 * Computes the standard CRC-32 of a file: a 256-entry table is built once when the class is first
 * used, then the file is read 64 KB at a time with one table lookup per byte.
 */
using System.IO;

namespace KeyUtilities
{
    /// <summary>
    /// CRC-32 (the IEEE polynomial of zip and PNG) of a file.
    /// </summary>
    public static class FileCrc
    {
        private static readonly uint[] _table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    // Reflected form: shift right and apply the polynomial whenever the bit
                    // shifted out was 1.
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        public static uint FileCRC(string fileName)
        {
            uint crc = 0xFFFFFFFFu;
            byte[] buffer = new byte[65536];
            using (FileStream fs = File.OpenRead(fileName))
            {
                int read;
                while ((read = fs.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < read; i++)
                    {
                        crc = _table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
                    }
                }
            }
            // Final inversion; an empty file never enters the loop, so it gives 0xFFFFFFFF ^
            // 0xFFFFFFFF = 0.
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
