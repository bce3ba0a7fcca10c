/*
 * Checks PSOData.LoadUnitxt against text files built here in the game's layout. Each test gets a
 * fresh temporary folder: the constructor creates it, Dispose deletes it with its contents, and
 * WriteUnitxt writes a PRS-compressed file there before LoadUnitxt reads it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ItemPMT_Editor.Common;
using Xunit;

public class PSODataTests : IDisposable
{
    /// <summary>
    /// Ends in a separator because LoadUnitxt appends the file name straight onto the folder path.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

    public PSODataTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// The text file as the game lays it out: list count, entry counts, per list the entries'
    /// offsets, then the zero-terminated UTF-16LE strings; PRS-compressed.
    /// </summary>
    private void WriteUnitxt(string name, params string[][] lists)
    {
        List<byte> data = new List<byte>(BitConverter.GetBytes(lists.Length));
        foreach (string[] list in lists) data.AddRange(BitConverter.GetBytes(list.Length));
        // Strings start after the list count, the entry counts and one offset per entry; for lists
        // of 1 and 2 entries that is 4 + 8 + 12 = 24.
        int offset = 4 + lists.Length * 4 + lists.Sum(l => l.Length) * 4;
        List<byte> strings = new List<byte>();
        foreach (string s in lists.SelectMany(l => l))
        {
            // Each offset points where its string will land once the strings follow the offset
            // table.
            data.AddRange(BitConverter.GetBytes(offset + strings.Count));
            strings.AddRange(Encoding.Unicode.GetBytes(s + "\0"));
        }
        data.AddRange(strings);
        File.WriteAllBytes(folder + name, PRS.Compress(data.ToArray()));
    }

    [Fact]
    public void LoadsEachListWithLineBreaksEscaped()
    {
        WriteUnitxt("unitxt_e.prs",
            new[] { "Config" }, new[] { "Saber", "Brand" }, new string[0],
            new[] { "A sword.\nLight\tand sharp." }, new string[0], new[] { "Foie", "Gifoie" });
        PSOData pso = new PSOData();

        pso.LoadUnitxt(folder, false);

        // Empty lists keep their place, so the list numbers still match.
        Assert.Equal(new[] { 1, 2, 0, 1, 0, 2 }, pso.Unitxt.Select(l => l.Count));
        Assert.Equal("Brand", pso.Unitxt[1][1]);
        Assert.Equal("Gifoie", pso.Unitxt[5][1]);
        Assert.Equal("A sword.\\nLight\\tand sharp.", pso.Unitxt[3][0]);
        Assert.Equal("A sword.\nLight\tand sharp.", PSOData.UnEscapeString(pso.Unitxt[3][0]));
    }

    [Fact]
    public void MissingOrDamagedTextLeavesTheTextAsItWas()
    {
        PSOData pso = new PSOData();
        Assert.Equal(6, pso.Unitxt.Count);

        // Only the Japanese file is there, and English is asked for.
        WriteUnitxt("unitxt_j.prs", new[] { "x" }, new[] { "Saber" });
        // English is asked for but absent, so the six empty lists from the constructor stay.
        pso.LoadUnitxt(folder, false);
        Assert.Equal(6, pso.Unitxt.Count);
        Assert.Empty(pso.Unitxt[1]);

        pso.LoadUnitxt(folder, true);
        Assert.Equal("Saber", pso.Unitxt[1][0]);

        // A cut-off English file fails to load and leaves the Japanese text in place.
        File.WriteAllBytes(folder + "unitxt_e.prs", File.ReadAllBytes(folder + "unitxt_j.prs").Take(10).ToArray());
        pso.LoadUnitxt(folder, false);
        Assert.Equal("Saber", pso.Unitxt[1][0]);
    }
}
