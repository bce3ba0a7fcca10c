using System;
using System.IO;
using System.Linq;
using ItemPMT_Editor.Common;
using Xunit;

public class PRSTests
{
    // Control bytes 0x83 then 0x0A: literal 'A', literal 'B', short copy of 2 from 2 back, long
    // copy of 3 from 4 back, long copy of 10 (size byte 9) from 1 back, end word.
    private static readonly byte[] HandMade =
    {
        0x83, 0x41, 0x42, 0xFE, 0xE1, 0xFF, 0x0A, 0xF8, 0xFF, 0x09, 0x00, 0x00
    };

    [Fact]
    public void DecompressReadsLiteralsShortAndLongCopies()
    {
        Assert.Equal("ABABABA" + new string('A', 10), new string(PRS.Decompress(HandMade).Select(b => (char)b).ToArray()));
    }

    [Fact]
    public void StreamCutShortOrCopyingFromBeforeItsStartIsAnError()
    {
        Assert.Throws<InvalidDataException>(() => PRS.Decompress(HandMade.Take(HandMade.Length - 2).ToArray()));
        Assert.Throws<InvalidDataException>(() => PRS.Decompress(new byte[] { 0x00, 0x10 }));
    }

    [Fact]
    public void CompressedDataDecompressesToItself()
    {
        Random random = new Random(7);
        byte[] block = new byte[3000];
        random.NextBytes(block);
        byte[] tail = new byte[2000];
        random.NextBytes(tail);
        // A block, a zero run longer than 256 bytes, the block again 3,600 bytes back, then the
        // block once more past the 8 KiB window, and unrepeated bytes.
        byte[] data = block.Concat(new byte[600]).Concat(block).Concat(tail).Concat(block).Concat(tail).ToArray();

        byte[] packed = PRS.Compress(data);

        Assert.True(packed.Length < data.Length * 3 / 4);
        Assert.Equal(data, PRS.Decompress(packed));
    }
}
