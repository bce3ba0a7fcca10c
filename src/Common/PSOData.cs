using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

namespace ItemPMT_Editor.Common
{
    /// <summary>
    /// The game's text lists, which name the rows (list 1 item names, 2 hit sounds, 3 descriptions,
    /// 5 techniques), and the fixed lists that name flags and choices.
    /// </summary>
    public class PSOData
    {
        public List<List<string>> Unitxt { get; private set; }

        public PSOData()
        {
            // Tables built before any text is loaded read these lists, so they exist from the start.
            Unitxt = new List<List<string>>();
            for (int i = 0; i < 6; i++) Unitxt.Add(new List<string>());
        }

        /// <summary>
        /// Reads unitxt_e.prs (unitxt_j.prs when japanese is true) from the folder path, which ends
        /// in a separator. Decompressed, it holds a count of lists, an entry count per list, then
        /// per list one offset per entry to a zero-terminated UTF-16LE string. When the file is
        /// missing or can't be read, the text stays as it was.
        /// </summary>
        public void LoadUnitxt(string path, bool japanese)
        {
            string file = path + (japanese ? "unitxt_j.prs" : "unitxt_e.prs");
            if (!File.Exists(file)) return;

            try
            {
                byte[] data = PRS.Decompress(File.ReadAllBytes(file));
                int lists = BitConverter.ToInt32(data, 0);
                int[] counts = new int[lists];
                for (int i = 0; i < lists; i++) counts[i] = BitConverter.ToInt32(data, 4 + i * 4);

                List<List<string>> unitxt = new List<List<string>>();
                int table = 4 + lists * 4;
                for (int i = 0; i < lists; i++)
                {
                    List<string> list = new List<string>(counts[i]);
                    for (int j = 0; j < counts[i]; j++, table += 4)
                        list.Add(EscapeString(ReadString(data, BitConverter.ToInt32(data, table))));
                    unitxt.Add(list);
                }
                Unitxt = unitxt;
            }
            catch (Exception)
            {
            }
        }

        private static string ReadString(byte[] data, int offset)
        {
            int end = offset;
            while (data[end] != 0 || data[end + 1] != 0) end += 2;
            return Encoding.Unicode.GetString(data, offset, end - offset);
        }

        /// <summary>
        /// Line breaks and tabs are kept as the escapes \n and \t, so a row shows on one line.
        /// </summary>
        private static string EscapeString(string s)
        {
            return s.Replace("\n", "\\n").Replace("\t", "\\t");
        }

        public static string UnEscapeString(string s)
        {
            return s.Replace("\\n", "\n").Replace("\\t", "\t");
        }

        /// <summary>Equip flags, bit 0 up.</summary>
        public static List<string> classNames = new List<string>
        {
            "Hunter", "Ranger", "Force", "Human", "Android", "Newman", "Male", "Female"
        };

        /// <summary>A weapon's behaviour bits.</summary>
        public static List<string> comboNames = new List<string>
        {
            "No combo", "Unknown (2)", "Unknown (4)", "No attributes"
        };

        /// <summary>A tool's flags, bit 0 up.</summary>
        public static List<string> usageNames = new List<string>
        {
            "Usable", "Unknown (2)", "Unknown (4)", "Usable by androids",
            "Usable in city and lab", "Usable in boss arenas", "Usable in challenge mode", "Rare"
        };

        /// <summary>The techniques in their number order.</summary>
        public static List<string> TechiniquesList = new List<string>
        {
            "Foie", "Gifoie", "Rafoie", "Barta", "Gibarta", "Rabarta", "Zonde", "Gizonde", "Razonde",
            "Grants", "Deband", "Jellen", "Zalure", "Shifta", "Ryuker", "Resta", "Anti", "Reverser",
            "Megid"
        };

        public static ObservableCollection<string> StatBoostList = new ObservableCollection<string>
        {
            "None", "ATP+", "ATA+", "EVP+", "DFP+", "MST+", "HP+", "LCK+", "All+",
            "ATP-", "ATA-", "EVP-", "DFP-", "MST-", "HP-", "LCK-", "All-"
        };

        /// <summary>A mag's PB, after its +1.</summary>
        public static ObservableCollection<string> PBList = new ObservableCollection<string>
        {
            "None", "Farlla", "Estlla", "Golla", "Pilla", "Leilla", "Mylla & Youlla"
        };

        public static ObservableCollection<string> PBTriggerBoostList = new ObservableCollection<string>
        {
            "None", "Unknown (1)", "Unknown (2)", "Unknown (3)", "Shifta + Deband", "Unknown (5)",
            "Resta", "Reverser", "Invincibility"
        };

        /// <summary>SFXHitVM's groups, in the order of its class values.</summary>
        public static List<string> HitSFXGroupList = new List<string> { "Force", "Hunter", "Ranger" };

        public static ObservableCollection<string> AttackAnimationList = Numbered("Animation", 19);

        public static ObservableCollection<string> SpecialTypeList = Numbered("Special type", 14);

        public static ObservableCollection<string> UnitStatList = Numbered("Stat", 40);

        private static ObservableCollection<string> Numbered(string name, int count)
        {
            ObservableCollection<string> list = new ObservableCollection<string>();
            for (int i = 0; i < count; i++) list.Add(name + " " + i);
            return list;
        }
    }
}
