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
            try
            {
                byte[] data = PRS.Decompress(File.ReadAllBytes(path + (japanese ? "unitxt_j.prs" : "unitxt_e.prs")));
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
        public static List<string> TechniquesList = new List<string>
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

        /// <summary>A weapon group's animation, named by the kind of weapon that uses it.</summary>
        public static ObservableCollection<string> AttackAnimationList = new ObservableCollection<string>
        {
            "Knuckle", "Saber", "Sword", "Dagger", "Partisan", "Slicer", "Handgun", "Rifle", "Mechgun",
            "Shot", "Cane", "Rod", "Wand", "Claw", "Double saber", "Twin swords", "Katana", "Launcher",
            "Card"
        };

        /// <summary>A special's kind, named by the specials of that kind.</summary>
        public static ObservableCollection<string> SpecialTypeList = new ObservableCollection<string>
        {
            "None", "HP steal", "TP steal", "EXP steal", "Charge", "Spirit", "Berserk", "Freeze",
            "Paralysis", "Fire", "Lightning", "Instant death", "Confusion", "HP cut"
        };

        /// <summary>
        /// A unit's stat, named by the units that raise it; a value no unit uses is named by its
        /// number, and 39 is the stat of units that raise none.
        /// </summary>
        public static ObservableCollection<string> UnitStatList = new ObservableCollection<string>
        {
            "Power", "Mind", "Arm", "Legs", "HP", "TP", "Body", "Luck", "Ability", "Resist fire",
            "Resist cold", "Resist shock", "Resist light", "Resist dark", "All resist", "HP restore",
            "TP restore", "PB", "Technique", "Battle", "Stat 20", "Stat 21", "Cure poison",
            "Cure paralysis", "Cure shock", "Cure slow", "Cure confusion", "Cure freeze", "Stat 28",
            "Stat 29", "Stat 30", "Stat 31", "Stat 32", "Stat 33", "Stat 34", "Stat 35", "Stat 36",
            "Stat 37", "Stat 38", "None"
        };
    }
}
