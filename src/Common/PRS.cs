using System;
using System.Collections.Generic;
using System.IO;

namespace ItemPMT_Editor.Common
{
    /// <summary>
    /// PRS, the game's LZ77 compression. Flag bits come from control bytes, lowest bit first; a new
    /// control byte is read when a bit is needed and the last one's eight are used up. Flag 1 copies
    /// a literal byte. Flags 0,1 are a long copy from a little-endian word: its high 13 bits minus
    /// 0x2000 are the offset back, its low 3 bits the size minus 2, or, when 0, the next byte holds
    /// the size minus 1; the word 0 ends the stream. Flags 0,0 are a short copy: two more flag bits,
    /// high one first, give the size minus 2, and the next byte is the offset back plus 256.
    /// </summary>
    public static class PRS
    {
        private const int LongWindow = 0x1FFF;
        private const int ShortWindow = 0x100;
        private const int MaxLength = 0x100;

        public static byte[] Decompress(byte[] data)
        {
            List<byte> output = new List<byte>(data.Length * 4);
            int pos = 0;
            int control = 0;
            int bits = 0;

            Func<int> bit = () =>
            {
                if (bits == 0)
                {
                    control = Next(data, ref pos);
                    bits = 8;
                }
                bits--;
                int b = control & 1;
                control >>= 1;
                return b;
            };

            while (true)
            {
                if (bit() == 1)
                {
                    output.Add((byte)Next(data, ref pos));
                    continue;
                }

                int offset, size;
                if (bit() == 1)
                {
                    int word = Next(data, ref pos) | (Next(data, ref pos) << 8);
                    if (word == 0) break;
                    offset = (word >> 3) - 0x2000;
                    size = word & 7;
                    size = size == 0 ? Next(data, ref pos) + 1 : size + 2;
                }
                else
                {
                    size = (bit() << 1) | bit();
                    size += 2;
                    offset = Next(data, ref pos) - 0x100;
                }

                int from = output.Count + offset;
                if (from < 0) throw new InvalidDataException("PRS copy reaches before the start of the data");
                for (int i = 0; i < size; i++) output.Add(output[from + i]);
            }

            return output.ToArray();
        }

        private static int Next(byte[] data, ref int pos)
        {
            if (pos >= data.Length) throw new InvalidDataException("PRS data ends before its end marker");
            return data[pos++];
        }

        /// <summary>
        /// Greedy compression: at each position the longest match inside the window is taken, as a
        /// short copy where it fits, else a long copy, else a literal.
        /// </summary>
        public static byte[] Compress(byte[] data)
        {
            Writer w = new Writer();
            // Chains of earlier positions that start with the same two bytes, newest first.
            int[] head = new int[0x10000];
            int[] prev = new int[data.Length];
            for (int i = 0; i < head.Length; i++) head[i] = -1;

            int pos = 0;
            while (pos < data.Length)
            {
                int bestLength = 0, bestOffset = 0;
                if (pos + 1 < data.Length)
                {
                    int limit = Math.Min(MaxLength, data.Length - pos);
                    for (int c = head[Key(data, pos)]; c >= 0 && pos - c <= LongWindow; c = prev[c])
                    {
                        int length = 0;
                        while (length < limit && data[c + length] == data[pos + length]) length++;
                        if (length > bestLength)
                        {
                            bestLength = length;
                            bestOffset = c - pos;
                            if (length == limit) break;
                        }
                    }
                }

                int step;
                if (bestLength >= 2 && bestLength <= 5 && -bestOffset <= ShortWindow)
                {
                    w.Bit(0); w.Bit(0);
                    w.Bit((bestLength - 2) >> 1); w.Bit((bestLength - 2) & 1);
                    w.Byte(bestOffset + 0x100);
                    step = bestLength;
                }
                else if (bestLength >= 3)
                {
                    w.Bit(0); w.Bit(1);
                    // Sizes up to 9 fit in the word's low bits; longer ones go in a byte after it.
                    int word = (bestOffset + 0x2000) << 3;
                    if (bestLength <= 9) word |= bestLength - 2;
                    w.Byte(word); w.Byte(word >> 8);
                    if (bestLength > 9) w.Byte(bestLength - 1);
                    step = bestLength;
                }
                else
                {
                    w.Bit(1);
                    w.Byte(data[pos]);
                    step = 1;
                }

                for (int end = pos + step; pos < end; pos++)
                {
                    if (pos + 1 < data.Length)
                    {
                        int key = Key(data, pos);
                        prev[pos] = head[key];
                        head[key] = pos;
                    }
                }
            }

            w.Bit(0); w.Bit(1);
            w.Byte(0); w.Byte(0);
            return w.ToArray();
        }

        private static int Key(byte[] data, int pos)
        {
            return data[pos] | (data[pos + 1] << 8);
        }

        /// <summary>
        /// Keeps a place for the control byte in the output where the reader fetches it: when a bit
        /// is written and the last control byte is full.
        /// </summary>
        private class Writer
        {
            private readonly List<byte> output = new List<byte>();
            private int control;
            private int bits = 8;

            public void Bit(int b)
            {
                if (bits == 8)
                {
                    control = output.Count;
                    output.Add(0);
                    bits = 0;
                }
                output[control] |= (byte)((b & 1) << bits++);
            }

            public void Byte(int b)
            {
                output.Add((byte)b);
            }

            public byte[] ToArray()
            {
                return output.ToArray();
            }
        }
    }
}
