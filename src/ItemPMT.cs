/*
 * Holds the parsed item tables as child view models and converts between them and one byte image.
 * Set walks the image's trailer, relocation table and pointer table to find each table, copies its
 * bytes into the matching child, then derives the Max values, star ratings and names. Get writes
 * the children back in a fixed order and rebuilds the count/pointer tables, pointer table,
 * relocation table and trailer in the shape Set reads. Other methods look up names by item ID,
 * shift IDs across children, and export the data as PHP or SQL text. Set must succeed before Get,
 * since Get copies its header from the last loaded image.
 */
using ItemPMT_Editor.Common;
using ItemPMT_Editor.ViewModel.Armor;
using ItemPMT_Editor.ViewModel.Attack_Animation;
using ItemPMT_Editor.ViewModel.Combination;
using ItemPMT_Editor.ViewModel.Mag;
using ItemPMT_Editor.ViewModel.Mag_Feed;
using ItemPMT_Editor.ViewModel.Photon_Color;
using ItemPMT_Editor.ViewModel.Ranged_Special;
using ItemPMT_Editor.ViewModel.Sale;
using ItemPMT_Editor.ViewModel.SFX.Hit;
using ItemPMT_Editor.ViewModel.SFX.Shield;
using ItemPMT_Editor.ViewModel.SFX.Weapon;
using ItemPMT_Editor.ViewModel.Special;
using ItemPMT_Editor.ViewModel.Stat_Boost;
using ItemPMT_Editor.ViewModel.Tech_Boost;
using ItemPMT_Editor.ViewModel.Tech_Use;
using ItemPMT_Editor.ViewModel.Tool;
using ItemPMT_Editor.ViewModel.Unit;
using ItemPMT_Editor.ViewModel.Unseal;
using ItemPMT_Editor.ViewModel.Unwrap;
using ItemPMT_Editor.ViewModel.Weapon;
using ItemPMT_Editor.ViewModel.Weapon_Range;
using mvvm;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace ItemPMT_Editor.ViewModel
{
    /// <summary>
    /// Owns one child view model per table, and each child receives this instance when it is
    /// constructed. The Max values here are recomputed whenever IDs are loaded or shifted.
    /// </summary>
    public class ItemPMT : ViewModelBase
    {
        /// <summary>
        /// Owning view model: it supplies psod at construction and the window passed to F.SaveFile
        /// when SQL is saved.
        /// </summary>
        private MainVM vm;
        /// <summary>
        /// Last image passed to Set. Get reuses its first 0x40 bytes as the header, and SetStars
        /// reads the star table from it.
        /// </summary>
        private byte[] pmtdata;
        /// <summary>
        /// Becomes true after the first successful Set, so the initial selections are made only
        /// once.
        /// </summary>
        private bool loaded;

        /// <summary>
        /// Shared data object taken from MainVM.psod; the SQL export reads its Unitxt lists.
        /// </summary>
        public PSOData pso;

        private WeaponVM weaponVM;
        private ArmorVM armorVM;
        private UnitVM unitVM;
        private ToolVM toolVM;
        private MagVM magVM;
        private AttackAnimationVM attackAnimationVM;
        private PhotonColorVM photonColorVM;
        private TechBoostVM techBoostVM;
        private WeaponRangeVM weaponRangeVM;
        private SaleVM saleVM;
        private MagFeedVM magFeedVM;
        private SpecialVM specialVM;
        private SFXWeaponVM sfxWeaponVM;
        private StatBoostVM statBoostVM;
        private SFXShieldVM sfxshieldVM;
        private TechUseVM techUseVM;
        private CombinationVM combinationVM;
        private UnwrapVM unwrapVM;
        private UnsealVM unsealVM;
        private RangedSpecialVM rangedSpecialVM;
        private SFXHitVM sfxHitVM;

        /// <summary>
        /// Each Max value is one past the highest ID found by CalculateMaxValues. MaxTool is also
        /// the first ID covered by the star table, and MaxDesc is one past the last.
        /// </summary>
        public int MaxTool { get; private set; }
        public int MaxWeapon { get; private set; }
        public int MaxFrame { get; private set; }
        public int MaxBarrier { get; private set; }
        public int MaxUnit { get; private set; }
        public int MaxMag { get; private set; }
        public int MaxDesc { get; private set; }

        /// <summary>
        /// Each setter raises OnPropertyChanged, so bound views follow a replaced child.
        /// </summary>
        public WeaponVM WeaponVM { get => weaponVM; set { weaponVM = value; OnPropertyChanged("WeaponVM"); } }
        public ArmorVM ArmorVM { get => armorVM; set { armorVM = value; OnPropertyChanged("ArmorVM"); } }
        public UnitVM UnitVM { get => unitVM; set { unitVM = value; OnPropertyChanged("UnitVM"); } }
        public ToolVM ToolVM { get => toolVM; set { toolVM = value; OnPropertyChanged("ToolVM"); } }
        public MagVM MagVM { get => magVM; set { magVM = value; OnPropertyChanged("MagVM"); } }
        public AttackAnimationVM AttackAnimationVM { get => attackAnimationVM; set { attackAnimationVM = value; OnPropertyChanged("AttackAnimationVM"); } }
        public PhotonColorVM PhotonColorVM { get => photonColorVM; set { photonColorVM = value; OnPropertyChanged("PhotonColorVM"); } }
        public TechBoostVM TechBoostVM { get => techBoostVM; set { techBoostVM = value; OnPropertyChanged("TechBoostVM"); } }
        public WeaponRangeVM WeaponRangeVM { get => weaponRangeVM; set { weaponRangeVM = value; OnPropertyChanged("WeaponRangeVM"); } }
        public SaleVM SaleVM { get => saleVM; set { saleVM = value; OnPropertyChanged("SaleVM"); } }
        public MagFeedVM MagFeedVM { get => magFeedVM; set { magFeedVM = value; OnPropertyChanged("MagFeedVM"); } }
        public SpecialVM SpecialVM { get => specialVM; set { specialVM = value; OnPropertyChanged("SpecialVM"); } }
        public SFXWeaponVM SFXWeaponVM { get => sfxWeaponVM; set { sfxWeaponVM = value; OnPropertyChanged("SFXWeaponVM"); } }
        public StatBoostVM StatBoostVM { get => statBoostVM; set { statBoostVM = value; OnPropertyChanged("StatBoostVM"); } }
        public SFXShieldVM SFXShieldVM { get => sfxshieldVM; set { sfxshieldVM = value; OnPropertyChanged("SFXShieldVM"); } }
        public TechUseVM TechUseVM { get => techUseVM; set { techUseVM = value; OnPropertyChanged("TechUseVM"); } }
        public CombinationVM CombinationVM { get => combinationVM; set { combinationVM = value; OnPropertyChanged("CombinationVM"); } }
        public UnwrapVM UnwrapVM { get => unwrapVM; set { unwrapVM = value; OnPropertyChanged("UnwrapVM"); } }
        public UnsealVM UnsealVM { get => unsealVM; set { unsealVM = value; OnPropertyChanged("UnsealVM"); } }
        public RangedSpecialVM RangedSpecialVM { get => rangedSpecialVM; set { rangedSpecialVM = value; OnPropertyChanged("RangedSpecialVM"); } }
        public SFXHitVM SFXHitVM { get => sfxHitVM; set { sfxHitVM = value; OnPropertyChanged("SFXHitVM"); } }

        /// <summary>
        /// All children are constructed here. Their tables are filled from bytes later, by Set.
        /// </summary>
        public ItemPMT(MainVM vm)
        {
            this.vm = vm;
            // vm must be non-null. Only the reference held at this moment is kept, so a later
            // reassignment of vm.psod is not seen here.
            pso = vm.psod;

            WeaponVM = new WeaponVM(this);
            ArmorVM = new ArmorVM(this);
            UnitVM = new UnitVM(this);
            MagVM = new MagVM(this);
            ToolVM = new ToolVM(this);
            AttackAnimationVM = new AttackAnimationVM(this);
            PhotonColorVM = new PhotonColorVM(this);
            WeaponRangeVM = new WeaponRangeVM(this);
            SaleVM = new SaleVM(this);
            MagFeedVM = new MagFeedVM(this);
            SpecialVM = new SpecialVM(this);
            SFXWeaponVM = new SFXWeaponVM(this);
            StatBoostVM = new StatBoostVM(this);
            SFXShieldVM = new SFXShieldVM(this);
            TechUseVM = new TechUseVM(this);
            CombinationVM = new CombinationVM(this);
            SFXHitVM = new SFXHitVM(this);
            TechBoostVM = new TechBoostVM(this);
            UnwrapVM = new UnwrapVM(this);
            UnsealVM = new UnsealVM(this);
            RangedSpecialVM = new RangedSpecialVM(this);
        }

        /// <summary>
        /// Scans the loaded tables for the highest ID of each kind and stores it plus one. MaxDesc
        /// collects tools, weapons, frames, barriers and units but not mags, because it is
        /// incremented before the mag scan. Scan bounds differ: the outer tool and weapon loops
        /// leave out the last group, and the frame, barrier, unit and mag loops leave out the last
        /// entry of their lists. Example: scanned tool IDs 0 to 9 give MaxTool 10.
        /// </summary>
        public void CalculateMaxValues()
        {
            //Set properly
            MaxTool = 0;
            // Resetting first keeps a second call from carrying over old maxima. With no scanned
            // entries, every value ends at 1.
            MaxWeapon = 0;
            MaxFrame = 0;
            MaxBarrier = 0;
            MaxUnit = 0;
            MaxMag = 0;
            MaxDesc = 0;

            //Get max id's
            for (int j = 0; j < ToolVM.Group.Count - 1; j++)
            {
                for (int x = 0; x < ToolVM.Group[j].List.Count; x++)
                {
                    if (ToolVM.Group[j].List[x].ID > MaxTool)
                    {
                        MaxTool = ToolVM.Group[j].List[x].ID;
                    }

                    if (ToolVM.Group[j].List[x].ID > MaxDesc)
                    {
                        MaxDesc = ToolVM.Group[j].List[x].ID;
                    }
                }
            }
            // From here MaxTool is one past the highest scanned tool ID, which is the base index
            // of the star table.
            MaxTool++;

            for (int i = 0; i < WeaponVM.Group.Count - 1; i++)
            {
                for (int j = 0; j < WeaponVM.Group[i].List.Count; j++)
                {
                    if (WeaponVM.Group[i].List[j].ID > MaxWeapon)
                    {
                        MaxWeapon = WeaponVM.Group[i].List[j].ID;
                    }

                    if (WeaponVM.Group[i].List[j].ID > MaxDesc)
                    {
                        MaxDesc = WeaponVM.Group[i].List[j].ID;
                    }
                }
            }
            MaxWeapon++;

            // Group[0] holds frames and Group[1] barriers, in the order Set fills them, so both
            // groups must exist before this runs.
            for (int j = 0; j < ArmorVM.Group[0].List.Count - 1; j++)
            {
                if (ArmorVM.Group[0].List[j].ID > MaxFrame)
                {
                    MaxFrame = ArmorVM.Group[0].List[j].ID;
                }

                if (ArmorVM.Group[0].List[j].ID > MaxDesc)
                {
                    MaxDesc = ArmorVM.Group[0].List[j].ID;
                }
            }
            MaxFrame++;

            for (int j = 0; j < ArmorVM.Group[1].List.Count - 1; j++)
            { 
                if (ArmorVM.Group[1].List[j].ID > MaxBarrier)
                {
                    MaxBarrier = ArmorVM.Group[1].List[j].ID;
                }

                if (ArmorVM.Group[1].List[j].ID > MaxDesc)
                {
                    MaxDesc = ArmorVM.Group[1].List[j].ID;
                }
            }
            MaxBarrier++;

            for (int j = 0; j < UnitVM.List.Count - 1; j++)
            {
                if (UnitVM.List[j].ID > MaxUnit)
                {
                    MaxUnit = UnitVM.List[j].ID;
                }

                if (UnitVM.List[j].ID > MaxDesc)
                {
                    MaxDesc = UnitVM.List[j].ID;
                }
            }
            MaxUnit++;
            // MaxDesc is final here, so the mag IDs scanned next never widen the star table.
            MaxDesc++;

            for (int j = 0; j < MagVM.List.Count - 1; j++)
            {
                if (MagVM.List[j].ID > MaxMag)
                {
                    MaxMag = MagVM.List[j].ID;
                }
            }
            MaxMag++;
        }

        /// <summary>
        /// Returns one past the highest Model value across weapons, armors and units, with the same
        /// skipped last weapon group and skipped last armor and unit entries as CalculateMaxValues.
        /// With no entries it returns 1.
        /// </summary>
        public int GetMaxModel()
        {
            int max = 0;
            for (int i = 0; i < WeaponVM.Group.Count - 1; i++)
            {
                for (int j = 0; j < WeaponVM.Group[i].List.Count; j++)
                {
                    if (WeaponVM.Group[i].List[j].Model > max)
                    {
                        max = WeaponVM.Group[i].List[j].Model;
                    }
                }
            }

            // Unlike the weapon loop, every armor group is visited, but the last entry of each
            // list is not.
            for (int i = 0; i < ArmorVM.Group.Count; i++)
            {
                for (int j = 0; j < ArmorVM.Group[i].List.Count - 1; j++)
                {
                    if (ArmorVM.Group[i].List[j].Model > max)
                    {
                        max = ArmorVM.Group[i].List[j].Model;
                    }
                }
            }

            for (int j = 0; j < UnitVM.List.Count - 1; j++)
            {
                if (UnitVM.List[j].Model > max)
                {
                    max = UnitVM.List[j].Model;
                }
            }

            return max + 1;
        }

        /// <summary>
        /// Same scan as GetMaxModel, but over Texture values; for example, a highest texture of 57
        /// returns 58.
        /// </summary>
        public int GetMaxTexture()
        {
            int max = 0;
            for (int i = 0; i < WeaponVM.Group.Count - 1; i++)
            {
                for (int j = 0; j < WeaponVM.Group[i].List.Count; j++)
                {
                    if (WeaponVM.Group[i].List[j].Texture > max)
                    {
                        max = WeaponVM.Group[i].List[j].Texture;
                    }
                }
            }

            for (int i = 0; i < ArmorVM.Group.Count; i++)
            {
                for (int j = 0; j < ArmorVM.Group[i].List.Count - 1; j++)
                {
                    if (ArmorVM.Group[i].List[j].Texture > max)
                    {
                        max = ArmorVM.Group[i].List[j].Texture;
                    }
                }
            }

            for (int j = 0; j < UnitVM.List.Count - 1; j++)
            {
                if (UnitVM.List[j].Texture > max)
                {
                    max = UnitVM.List[j].Texture;
                }
            }

            return max + 1;
        }

        /// <summary>
        /// With at least 51 units, the result is one past the ID of the unit at index 50, so ID 500
        /// gives 501. With fewer units it returns the fixed value 944.
        /// </summary>
        public int GetUnitFormat()
        {
            if (UnitVM.List.Count < 51) return 944;
            return UnitVM.List[50].ID + 1;
        }

        /// <summary>
        /// Picks the table to search from the item ID's high bits and returns the Name of an entry
        /// with that ItemID. It returns "unknown" when nothing matches or when the type is above 3.
        /// </summary>
        public string GetItemName(uint id)
        {
            string name = "unknown";
            // Shifting out the low 16 bits leaves the type: 0x010203 gives 1, so that ID is
            // searched among armors and units.
            uint type = id >> 16;

            switch(type)
            {
                case 0:
                    // The weapon search does not stop at a hit, so with duplicate ItemIDs the last
                    // match wins.
                    for (int i = 0; i < WeaponVM.Group.Count; i++)
                    {
                        for (int j = 0; j < WeaponVM.Group[i].List.Count; j++)
                        {
                            if (WeaponVM.Group[i].List[j].ItemID == id)
                            {
                                name = WeaponVM.Group[i].List[j].Name;
                            }
                        }
                    }
                    break;
                case 1:
                    // An armor hit returns at once, ahead of any unit with the same ItemID. Only
                    // when no armor matches does the unit search decide, and there the last match
                    // wins.
                    for(int i = 0; i < ArmorVM.Group.Count; i++)
                    {
                        for(int j = 0; j < ArmorVM.Group[i].List.Count; j++)
                        {
                            if (ArmorVM.Group[i].List[j].ItemID == id)
                            {
                                return ArmorVM.Group[i].List[j].Name;
                            }
                        }
                    }

                    for(int i = 0; i < UnitVM.List.Count; i++)
                    {
                        if (UnitVM.List[i].ItemID == id)
                        {
                            name = UnitVM.List[i].Name;
                        }
                    }
                    break;
                case 2:
                    // An ID whose low byte is 0xFF is matched as if that byte were zero, so
                    // 0x0201FF is looked up as 0x020100. The mask keeps bits 8 to 23, which still
                    // hold type 2.
                    if((id & 0xFF) == 0xFF)
                    {
                        id &= 0xFFFF00;
                    }

                    for (int i = 0; i < MagVM.List.Count; i++)
                    {
                        if (MagVM.List[i].ItemID == id)
                        {
                            name = MagVM.List[i].Name;
                        }
                    }
                    break;
                case 3:
                    // Tool search over every group; as with weapons, the last match wins.
                    for (int i = 0; i < ToolVM.Group.Count; i++)
                    {
                        for (int j = 0; j < ToolVM.Group[i].List.Count; j++)
                        {
                            if (ToolVM.Group[i].List[j].ItemID == id)
                            {
                                name = ToolVM.Group[i].List[j].Name;
                            }
                        }
                    }
                    break;
            }

            return name;
        }

        /// <summary>
        /// Calls ShiftIDs with zero id and zero offset on the six children that carry item IDs,
        /// then RefreshNames on six tables that show the names of referenced items. Set and
        /// ShiftIDs both call this after their data changes.
        /// </summary>
        public void ReparseUnitxt()
        {
            WeaponVM.ShiftIDs(0, 0);
            ArmorVM.ShiftIDs(0, 0);
            UnitVM.ShiftIDs(0, 0);
            MagVM.ShiftIDs(0, 0);
            ToolVM.ShiftIDs(0, 0);
            SpecialVM.ShiftIDs(0, 0);
            CombinationVM.RefreshNames();
            MagFeedVM.RefreshNames();
            SFXHitVM.RefreshNames();
            SFXShieldVM.RefreshNames();
            UnwrapVM.RefreshNames();
            RangedSpecialVM.RefreshNames();
        }

        /// <summary>
        /// Forwards id and offset to six children in the order tools, weapons, armors, units, mags,
        /// specials. It then refreshes names and recomputes the Max values, so the star-table
        /// bounds used by Get match the shifted IDs.
        /// </summary>
        public void ShiftIDs(int id, int offset)
        {
            ToolVM.ShiftIDs(id, offset);
            WeaponVM.ShiftIDs(id, offset);
            ArmorVM.ShiftIDs(id, offset);

            UnitVM.ShiftIDs(id, offset);
            MagVM.ShiftIDs(id, offset);
            SpecialVM.ShiftIDs(id, offset);

            ReparseUnitxt();
            CalculateMaxValues();
        }

        /// <summary>
        /// Writes a PHP source file defining $items, one line per item, keyed by its six-digit hex
        /// ItemID and holding the HTML-encoded name and a number. Any existing file is deleted
        /// first because every later write appends.
        /// </summary>
        public void GeneratePHPItemList(string file)
        {
            int i, j;
            // Example: ItemID 0x10203 with name Foo and value 4 formats as 0x010203 =>
            // array('Foo', 4), followed by a newline.
            string item_str = "0x{0:X6} => array('{1}', {2}),\n";
            if (File.Exists(file))
            {
                File.Delete(file);
            }

            File.AppendAllText(file, "<?php\nglobal $items;\n$items = array(\n");
            File.AppendAllText(file, "// ---------------- Weapon\n");
            for (i = 0; i < WeaponVM.Group.Count; i++)
            {
                for (j = 0; j < WeaponVM.Group[i].List.Count; j++)
                {
                    // For weapons, the third value is the attack animation at the weapon's group
                    // index i. AttackAnimationVM.List therefore needs at least as many entries as
                    // there are weapon groups.
                    File.AppendAllText(file, string.Format(item_str, WeaponVM.Group[i].List[j].ItemID, WebUtility.HtmlEncode(WeaponVM.Group[i].List[j].Name), AttackAnimationVM.List[i].Animation));
                }
            }

            for (i = 0; i < ArmorVM.Group.Count; i++)
            {
                // Only the first two armor groups get a header line; any further group's entries
                // follow without one.
                if (i == 0) File.AppendAllText(file, "// ---------------- Frame\n");
                else if (i == 1) File.AppendAllText(file, "// ---------------- Barrier\n");
                for (j = 0; j < ArmorVM.Group[i].List.Count; j++)
                {
                    File.AppendAllText(file, string.Format(item_str, ArmorVM.Group[i].List[j].ItemID, WebUtility.HtmlEncode(ArmorVM.Group[i].List[j].Name), 0));
                }
            }

            File.AppendAllText(file, "// ---------------- Unit\n");
            // Units, mags and non-technique tools write 0 as the third value.
            for (i = 0; i < UnitVM.List.Count; i++)
            {
                File.AppendAllText(file, string.Format(item_str, UnitVM.List[i].ItemID, WebUtility.HtmlEncode(UnitVM.List[i].Name), 0));
            }

            File.AppendAllText(file, "// ---------------- Mag\n");
            for (i = 0; i < MagVM.List.Count; i++)
            {
                File.AppendAllText(file, string.Format(item_str, MagVM.List[i].ItemID, WebUtility.HtmlEncode(MagVM.List[i].Name), 0));
            }

            File.AppendAllText(file, "// ---------------- Tool\n");
            for (i = 0; i < ToolVM.Group.Count; i++)
            {
                // The tool group whose Index is 0x030100 is written from PSOData.TechniquesList
                // instead of from its own entries. ItemIDs are 0x030100 plus the list position, so
                // the third technique becomes 0x030102.
                if (ToolVM.Group[i].Index == 0x030100)
                {
                    for (j = 0; j < PSOData.TechniquesList.Count; j++)
                    {
                        File.AppendAllText(file, string.Format(item_str, (0x030100 + j), WebUtility.HtmlEncode(PSOData.TechniquesList[j]), 0));
                    }
                }
                else
                {
                    for (j = 0; j < ToolVM.Group[i].List.Count; j++)
                    {
                        File.AppendAllText(file, string.Format(item_str, ToolVM.Group[i].List[j].ItemID, WebUtility.HtmlEncode(ToolVM.Group[i].List[j].Name), 0));
                    }
                }
            }

            // Closes the array literal and the PHP block opened by the first write.
            File.AppendAllText(file, ");\n?>\n");
        }

       /// <summary>
       /// Builds one INSERT OR REPLACE statement per table from the current data, with columns in
       /// the fixed order of each row below. The text is then saved to a file or placed on the
       /// clipboard. Changing a column list here changes the column order the receiving table must
       /// have.
       /// </summary>
       public void GenerateSQLItemList()
        {
            StringBuilder sb = new StringBuilder();
            int i, j;

            #region Weapons
            sb.Append("INSERT OR REPLACE INTO `weapons` VALUES\n");
            for (i = 0; i < WeaponVM.Group.Count; i++)
            {
                for (j = 0; j < WeaponVM.Group[i].List.Count; j++)
                {
                    // Fields are written with string.Format and no quoting; Class and Attack
                    // contribute their Value member.
                    sb.Append(" (" +
                    string.Format("{0},", WeaponVM.Group[i].List[j].ItemID) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].ID) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Model) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Texture) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].TeamPoints) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Class.Value) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].ATPMin) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].ATPMax) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].ATPReq) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].MSTReq) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].ATAReq) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].MST) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].MaxGrind) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Photon) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Special) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].ATA) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].StatBoost) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Projectile) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].PhotonTrail1X) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].PhotonTrail1Y) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].PhotonTrail2X) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].PhotonTrail2Y) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].PhotonType) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Unknown1) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Unknown2) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Unknown3) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Unknown4) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Unknown5) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].TechBoost) +
                    string.Format("{0},", WeaponVM.Group[i].List[j].Attack.Value) +
                    string.Format("{0}", WeaponVM.Group[i].List[j].Stars) +
                    ")");

                    // Only the last entry of the last group ends the statement with a semicolon,
                    // and every other row is followed by a comma. With two groups of three
                    // entries, the row at i = 1, j = 2 closes it.
                    if (i + 1 == WeaponVM.Group.Count && (j + 1 == WeaponVM.Group[i].List.Count))
                    {
                        sb.Append(";\n\n");
                    }
                    else
                    {
                        sb.Append(",\n");
                    }
                }
            }
            #endregion

            #region Armors
            sb.Append("INSERT OR REPLACE INTO `armors` VALUES\n");
            for (i = 0; i < ArmorVM.Group.Count; i++)
            {
                for (j = 0; j < ArmorVM.Group[i].List.Count; j++)
                {
                    // Armor rows follow the same pattern over every armor group, including both
                    // frames and barriers.
                    sb.Append(" (" +
                    string.Format("{0},", ArmorVM.Group[i].List[j].ItemID) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].ID) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].Model) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].Texture) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].TeamPoints) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].DFP) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].EVP) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].BlockParticle) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].BlockEffect) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].Class.Value) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].ReqLevel) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].EFR) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].ETH) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].EIC) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].EDK) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].ELT) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].DFPRange) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].EVPRange) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].StatBoost) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].TechBoost) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].Unknown1) +
                    string.Format("{0},", ArmorVM.Group[i].List[j].Unknown2) +
                    string.Format("{0}", ArmorVM.Group[i].List[j].Stars) +
                    ")");

                    if (i + 1 == ArmorVM.Group.Count && (j + 1 == ArmorVM.Group[i].List.Count))
                    {
                        sb.Append(";\n\n");
                    }
                    else
                    {
                        sb.Append(",\n");
                    }
                }
            }
            #endregion

            #region Units
            sb.Append("INSERT OR REPLACE INTO `units` VALUES\n");
            for (i = 0; i < UnitVM.List.Count; i++)
            {
                sb.Append(" (" +
                string.Format("{0},", UnitVM.List[i].ItemID) +
                string.Format("{0},", UnitVM.List[i].ID) +
                string.Format("{0},", UnitVM.List[i].Model) +
                string.Format("{0},", UnitVM.List[i].Texture) +
                string.Format("{0},", UnitVM.List[i].TeamPoints) +
                string.Format("{0},", UnitVM.List[i].Stat) +
                string.Format("{0},", UnitVM.List[i].StatAmount) +
                string.Format("{0},", UnitVM.List[i].Mod) +
                string.Format("{0},", UnitVM.List[i].Reserved1) +
                string.Format("{0}", UnitVM.List[i].Stars) +
                ")");

                // Flat lists end the statement at their last index.
                if (i + 1 == UnitVM.List.Count)
                {
                    sb.Append(";\n\n");
                }
                else
                {
                    sb.Append(",\n");
                }
            }
            #endregion

            #region Mag
            sb.Append("INSERT OR REPLACE INTO `mags` VALUES\n");
            for (i = 0; i < MagVM.List.Count; i++)
            {
                sb.Append(" (" +
                string.Format("{0},", MagVM.List[i].ItemID) +
                string.Format("{0},", MagVM.List[i].ID) +
                string.Format("{0},", MagVM.List[i].Model) +
                string.Format("{0},", MagVM.List[i].Texture) +
                string.Format("{0},", MagVM.List[i].TeamPoints) +
                string.Format("{0},", MagVM.List[i].FeedTable) +
                string.Format("{0},", MagVM.List[i].PB) +
                string.Format("{0},", MagVM.List[i].Activation) +
                string.Format("{0},", MagVM.List[i].PBFull) +
                string.Format("{0},", MagVM.List[i].LowHP) +
                string.Format("{0},", MagVM.List[i].Death) +
                string.Format("{0},", MagVM.List[i].Boss) +
                string.Format("{0},", MagVM.List[i].PBFullBoost) +
                string.Format("{0},", MagVM.List[i].LowHPBoost) +
                string.Format("{0},", MagVM.List[i].DeathBoost) +
                string.Format("{0},", MagVM.List[i].BossBoost) +
                string.Format("{0},", MagVM.List[i].Class.Value) +
                string.Format("{0}", MagVM.List[i].Reserved) +
                ")");

                if (i + 1 == MagVM.List.Count)
                {
                    sb.Append(";\n\n");
                }
                else
                {
                    sb.Append(",\n");
                }
            }
            #endregion

            #region Tools
            sb.Append("INSERT OR REPLACE INTO `tools` VALUES\n");
            for (i = 0; i < ToolVM.Group.Count; i++)
            {
                for (j = 0; j < ToolVM.Group[i].List.Count; j++)
                {
                    // Tool rows cover every tool group, including the technique group that the PHP
                    // export replaces.
                    sb.Append(" (" +
                    string.Format("{0},", ToolVM.Group[i].List[j].ItemID) +
                    string.Format("{0},", ToolVM.Group[i].List[j].ID) +
                    string.Format("{0},", ToolVM.Group[i].List[j].Model) +
                    string.Format("{0},", ToolVM.Group[i].List[j].Texture) +
                    string.Format("{0},", ToolVM.Group[i].List[j].TeamPoints) +
                    string.Format("{0},", ToolVM.Group[i].List[j].Amount) +
                    string.Format("{0},", ToolVM.Group[i].List[j].Tech) +
                    string.Format("{0},", ToolVM.Group[i].List[j].Cost) +
                    string.Format("{0}", ToolVM.Group[i].List[j].Use.Value) +
                    ")");

                    if (i + 1 == ToolVM.Group.Count && (j + 1 == ToolVM.Group[i].List.Count))
                    {
                        sb.Append(";\n\n");
                    }
                    else
                    {
                        sb.Append(",\n");
                    }
                }
            }
            #endregion

            #region Feed
            // index counts rows across all feed groups, while i and j give the group and the
            // position within it. With eight entries per group, the first row of group 1 gets
            // index 8.
            int index = 0;
            sb.Append("INSERT OR REPLACE INTO `feed_tables` VALUES\n");
            for (i = 0; i < MagFeedVM.Group.Count; i++)
            {
                for (j = 0; j < MagFeedVM.Group[i].List.Count; j++)
                {
                    sb.Append(" (" +
                    string.Format("{0},", (index)) +
                    string.Format("{0},", (i)) +
                    string.Format("{0},", (j)) +
                    string.Format("{0},", MagFeedVM.Group[i].List[j].Def) +
                    string.Format("{0},", MagFeedVM.Group[i].List[j].Pow) +
                    string.Format("{0},", MagFeedVM.Group[i].List[j].Dex) +
                    string.Format("{0},", MagFeedVM.Group[i].List[j].Mind) +
                    string.Format("{0},", MagFeedVM.Group[i].List[j].IQ) +
                    string.Format("{0}", MagFeedVM.Group[i].List[j].Sync) +
                    ")");

                    if (i + 1 == MagFeedVM.Group.Count && (j + 1 == MagFeedVM.Group[i].List.Count))
                    {
                        sb.Append(";\n\n");
                    }
                    else
                    {
                        sb.Append(",\n");
                    }
                    index++;
                }
            }
            #endregion

            #region Weapon Range
            sb.Append("INSERT OR REPLACE INTO `weapon_range` VALUES\n");
            // Each row leads with the entry's own Index field, not its list position.
            for (i = 0; i < WeaponRangeVM.List.Count; i++)
            {
                sb.Append(" (" +
                string.Format("{0},", WeaponRangeVM.List[i].Index) +
                string.Format("{0},", WeaponRangeVM.List[i].HDistance) +
                string.Format("{0},", WeaponRangeVM.List[i].VDistance) +
                string.Format("{0},", WeaponRangeVM.List[i].HAngle) +
                string.Format("{0},", WeaponRangeVM.List[i].VAngle) +
                string.Format("{0}", WeaponRangeVM.List[i].Targets) +
                ")");

                if (i + 1 == WeaponRangeVM.List.Count)
                {
                    sb.Append(";\n\n");
                }
                else
                {
                    sb.Append(",\n");
                }
            }
            #endregion

            #region AttackAnimation
            sb.Append("INSERT OR REPLACE INTO `attack_animation` VALUES\n");
            // Rows are keyed by list position i rather than by a field of the entry.
            for (i = 0; i < AttackAnimationVM.List.Count; i++)
            {
                sb.Append(" (" +
                string.Format("{0},", i) +
                string.Format("{0}", AttackAnimationVM.List[i].Animation) +
                ")");

                if (i + 1 == AttackAnimationVM.List.Count)
                {
                    sb.Append(";\n\n");
                }
                else
                {
                    sb.Append(",\n");
                }
            }
            #endregion

            #region TechBoost
            sb.Append("INSERT OR REPLACE INTO `tech_boost` VALUES\n");
            for (i = 0; i < TechBoostVM.List.Count; i++)
            {
                sb.Append(" (" +
                string.Format("{0},", TechBoostVM.List[i].Index) +
                string.Format("{0},", TechBoostVM.List[i].Tech1) +
                string.Format("{0},", TechBoostVM.List[i].Pierce1) +
                string.Format("{0},", TechBoostVM.List[i].Boost1) +
                string.Format("{0},", TechBoostVM.List[i].Tech2) +
                string.Format("{0},", TechBoostVM.List[i].Pierce2) +
                string.Format("{0},", TechBoostVM.List[i].Boost2) +
                string.Format("{0},", TechBoostVM.List[i].Tech3) +
                string.Format("{0},", TechBoostVM.List[i].Pierce3) +
                string.Format("{0}", TechBoostVM.List[i].Boost3) +
                ")");

                if (i + 1 == TechBoostVM.List.Count)
                {
                    sb.Append(";\n\n");
                }
                else
                {
                    sb.Append(",\n");
                }
            }
            #endregion

            #region StatBoost
            sb.Append("INSERT OR REPLACE INTO `stat_boost` VALUES\n");
            for (i = 0; i < StatBoostVM.List.Count; i++)
            {
                sb.Append(" (" +
                string.Format("{0},", StatBoostVM.List[i].Index) +
                string.Format("{0},", StatBoostVM.List[i].Stat1) +
                string.Format("{0},", StatBoostVM.List[i].Amount1) +
                string.Format("{0},", StatBoostVM.List[i].Stat2) +
                string.Format("{0}", StatBoostVM.List[i].Amount2) +
                ")");

                if (i + 1 == StatBoostVM.List.Count)
                {
                    sb.Append(";\n\n");
                }
                else
                {
                    sb.Append(",\n");
                }
            }
            #endregion

            #region Combination
            sb.Append("INSERT OR REPLACE INTO `combinations` VALUES\n");
            for (i = 0; i < CombinationVM.List.Count; i++)
            {
                sb.Append(" (" +
                string.Format("{0},", CombinationVM.List[i].Index) +
                string.Format("{0},", CombinationVM.List[i].UseItem) +
                string.Format("{0},", CombinationVM.List[i].EquipItem) +
                string.Format("{0},", CombinationVM.List[i].ResultItem) +
                string.Format("{0},", CombinationVM.List[i].MagLevel) +
                string.Format("{0},", CombinationVM.List[i].Grind) +
                string.Format("{0},", CombinationVM.List[i].Level) +
                string.Format("{0}", CombinationVM.List[i].Class.Value) +
                ")");

                if (i + 1 == CombinationVM.List.Count)
                {
                    sb.Append(";\n\n");
                }
                else
                {
                    sb.Append(",\n");
                }
            }
            #endregion

            #region Unitxt
            // The unitxt rows need lists 1 and 3 of pso.Unitxt, so they are emitted only when
            // there are more than four lists.
            if(pso.Unitxt.Count > 4)
            {
                sb.Append("INSERT OR REPLACE INTO `unitxt` VALUES\n");
                // Rows follow list 1. The text at the same position in list 3 is paired with each
                // row, or an empty string when list 3 is shorter. UnEscapeString runs first and
                // single quotes are then doubled, so it's is written as 'it''s'.
                for (i = 0; i < pso.Unitxt[1].Count; i++)
                {
                    sb.Append(" (" +
                    string.Format("{0},", i) +
                    string.Format("'{0}',", PSOData.UnEscapeString(pso.Unitxt[1][i]).Replace("'", "''")) +
                    (pso.Unitxt[3].Count > i ? string.Format("'{0}'", PSOData.UnEscapeString(pso.Unitxt[3][i]).Replace("'", "''")) : "''") +
                    ")");

                    if (i + 1 == pso.Unitxt[1].Count)
                    {
                        // As the final statement, it ends without the blank line.
                        sb.Append(";");
                    }
                    else
                    {
                        sb.Append(",\n");
                    }
                }
            }
            #endregion

            //Save to file
            if(Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                // If Left Ctrl is held when this runs, the text is written to the file name
                // returned by F.SaveFile; otherwise it goes to the clipboard.
                string filename = F.SaveFile(vm.w, C.filter_sql_all);
                // A null name returns without writing anything.
                if (filename == null) return;
                File.WriteAllText(filename, sb.ToString());
            }
            else
            {
                Clipboard.SetText(sb.ToString());
            }
        }

        ////////////
        /// BIN ////
        ////////////
        private void Pad(ref int off, int pad)
        {
            // Advances off to the next multiple of pad and leaves an aligned value unchanged. For
            // example, 0x45 with pad 4 becomes 0x48, and 0x60 with pad 0x20 stays 0x60.
            while (off % pad != 0)
            {
                off++;
            }
        }

        /// <summary>
        /// Copies one star byte per item from the star table into weapons, armors, units and
        /// specials, indexing the table by item ID. The table holds entries only from MaxTool
        /// upward, so CalculateMaxValues must have run on the loaded tools first.
        /// </summary>
        private void SetStars(byte[] data, int ptr_stars)
        {
            int off_stars = BitConverter.ToInt32(pmtdata, ptr_stars);
            // Moving the base back by MaxTool lets the raw ID serve as the index. A table at 5000
            // with MaxTool 10 gives a base of 4990, so ID 12 reads byte 5002.
            off_stars -= MaxTool;

            //Handle Weapons
            for (int i = 0; i < WeaponVM.Group.Count - 1; i++)
            {
                // Bounds match the scan in CalculateMaxValues: the last weapon group, the last
                // entry of each armor list and the last unit get no stars here.
                for (int j = 0; j < WeaponVM.Group[i].List.Count; j++)
                {
                    WeaponVM.Group[i].List[j].Stars = data[off_stars + WeaponVM.Group[i].List[j].ID];
                }
            }

            //Handle Armor
            for (int i = 0; i < ArmorVM.Group.Count; i++)
            {
                for (int j = 0; j < ArmorVM.Group[i].List.Count - 1; j++)
                {
                    ArmorVM.Group[i].List[j].Stars = data[off_stars + ArmorVM.Group[i].List[j].ID];
                }
            }

            //Handle Units
            for (int i = 0; i < UnitVM.List.Count - 1; i++)
            {
                UnitVM.List[i].Stars = data[off_stars + UnitVM.List[i].ID];
            }

            //Handle Special
            for (int i = 1; i < SpecialVM.List.Count; i++)
            {
                // Specials start at index 1, so entry 0 gets no stars.
                SpecialVM.List[i].Stars = data[off_stars + SpecialVM.List[i].ID];
            }
        }

        /// <summary>
        /// Builds the star table that Get writes: one byte per ID from MaxTool up to MaxDesc - 1,
        /// zero where no item has that ID. IDs outside that range are skipped rather than written.
        /// For example, MaxTool 10 and MaxDesc 30 give 20 bytes, and ID 15 lands at index 5.
        /// </summary>
        private byte[] GetStars()
        {
            // Tool IDs feed both MaxTool and MaxDesc, so MaxDesc is never below MaxTool and the
            // length is zero or more.
            byte[] data = new byte[MaxDesc - MaxTool];

            //Handle Weapons
            for (int i = 0; i < WeaponVM.Group.Count - 1; i++)
            {
                for (int j = 0; j < WeaponVM.Group[i].List.Count; j++)
                {
                    if(WeaponVM.Group[i].List[j].ID - MaxTool >= 0 && WeaponVM.Group[i].List[j].ID - MaxTool < data.Length)
                    {
                        data[WeaponVM.Group[i].List[j].ID - MaxTool] = WeaponVM.Group[i].List[j].Stars;
                    }
                }
            }

            //Handle Armors
            for (int i = 0; i < ArmorVM.Group.Count; i++)
            {
                for (int j = 0; j < ArmorVM.Group[i].List.Count - 1; j++)
                {
                    if (ArmorVM.Group[i].List[j].ID - MaxTool >= 0 && ArmorVM.Group[i].List[j].ID - MaxTool < data.Length)
                    {
                        data[ArmorVM.Group[i].List[j].ID - MaxTool] = ArmorVM.Group[i].List[j].Stars;
                    }
                }
            }

            //Handle Units
            for (int i = 0; i < UnitVM.List.Count - 1; i++)
            {
                if (UnitVM.List[i].ID - MaxTool >= 0 && UnitVM.List[i].ID - MaxTool < data.Length)
                {
                    data[UnitVM.List[i].ID - MaxTool] = UnitVM.List[i].Stars;
                }
            }

            //Handle Special
            for (int i = 1; i < SpecialVM.List.Count; i++)
            {
                // Special entry 0 is left out here, as in SetStars.
                if (SpecialVM.List[i].ID - MaxTool >= 0 && SpecialVM.List[i].ID - MaxTool < data.Length)
                {
                    data[SpecialVM.List[i].ID - MaxTool] = SpecialVM.List[i].Stars;
                }
            }

            return data;
        }
        /// <summary>
        /// Parses a whole image into the children and returns true. On any exception it shows the
        /// exception in a message box and returns false. Every stored pointer is used directly as
        /// an offset into data. If parsing fails partway, the children already filled keep their
        /// new contents.
        /// </summary>
        public bool Set(byte[] data)
        {
            try
            {
                // == Read Pointer Table == //
                pmtdata = data;
                // The image ends in a 32-byte trailer, and its word at Length - 16 is the offset
                // of the pointer table.
                int ptr = pmtdata.Length - 16;
                ptr = BitConverter.ToInt32(pmtdata, ptr);

                // The pointer table holds one 4-byte entry per table, in the order Get writes it.
                // Only the sfx hit and unwrap entries are read; the rest are stepped over.
                ptr += 4; //weapons
                ptr += 4; //armors
                ptr += 4; //units
                ptr += 4; //tools
                ptr += 4; //mags
                ptr += 4; //attack animation
                ptr += 4; //photon color
                ptr += 4; //weapon range
                ptr += 4; //sale special
                ptr += 4; //sale
                ptr += 4; //feed tables
                ptr += 4; //stars
                ptr += 4; //special
                ptr += 4; //sfx weapon
                ptr += 4; //stat boost
                ptr += 4; //sfx shield
                ptr += 4; //tech use
                ptr += 4; //combination

                int i, count, end, cur_addr;

                // This entry points at a (count, pointer) pair, and the first word there is the
                // number of sfx hit groups. That count sizes ptr_sfx_hit at two slots per group.
                int sfx_hit_groups = BitConverter.ToInt32(pmtdata, ptr);
                sfx_hit_groups = BitConverter.ToInt32(pmtdata, sfx_hit_groups);
                ptr += 4; //sfx hit
                ptr += 4; //tech boost

                // Read the same way: the unwrap entry points at a (group count, list pointer)
                // pair.
                int unwrap_groups = BitConverter.ToInt32(pmtdata, ptr);
                unwrap_groups = BitConverter.ToInt32(pmtdata, unwrap_groups);
                ptr += 4; //unwrap
                ptr += 4; //unseal
                ptr += 4; //ranged special

                int ptr_frame, ptr_barrier, ptr_unit, ptr_mag;
                int ptr_combination, ptr_unseal, ptr_rangedSpecial;
                int ptr_animation, ptr_photonColor, ptr_weaponRange;
                int ptr_sale_special, ptr_sale;
                int ptr_stars, ptr_special;
                int ptr_sfxWeapon, ptr_statBoost, ptr_sfxShield, ptr_techUse, ptr_techBoost;

                // Tool, weapon and feed slot counts come from the children's own GroupCount and
                // Size, not from the file.
                int[] ptr_sfx_hit = new int[sfx_hit_groups * 2];
                int[] ptr_tool = new int[ToolVM.GroupCount];
                int[] ptr_w = new int[WeaponVM.GroupCount];
                int[] ptr_unwrap = new int[unwrap_groups];
                int[] ptr_feed = new int[MagFeedVM.Size];

                // == Read Relocation Table == //
                ptr = pmtdata.Length - 32;
                // The trailer's first word, at Length - 32, is the relocation table offset. Each
                // entry there is a 16-bit count of 4-byte words to add to cur_addr, which then
                // gives the file offset of the next pointer word. cur_addr starts at 0, so the
                // first entry acts as an absolute word index.
                ptr = BitConverter.ToInt32(pmtdata, ptr);
                cur_addr = 0;

                for (i = 0; i < ptr_sfx_hit.Length; i++)
                {
                    // For example, entries 0x100, 1 and 2 locate pointer words at 0x400, 0x404 and
                    // 0x40C.
                    cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4;
                    ptr_sfx_hit[i] = cur_addr;
                    ptr += 2;
                }

                // Entries must be consumed in the exact order Get emits them. This one is the
                // pointer inside the sfx hit record and is not kept.
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                // Each located word is a pointer preceded by its count, which is why the counts
                // below are read at location - 4.
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_frame = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_barrier = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_unit = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_mag = cur_addr; ptr += 2;

                for (i = 0; i < ptr_tool.Length; i++)
                {
                    cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4;
                    ptr_tool[i] = cur_addr;
                    ptr += 2;
                }

                for (i = 0; i < ptr_w.Length; i++)
                {
                    cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4;
                    ptr_w[i] = cur_addr;
                    ptr += 2;
                }

                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_combination = cur_addr; ptr += 2;
                for (i = 0; i < ptr_unwrap.Length; i++)
                {
                    cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4;
                    ptr_unwrap[i] = cur_addr;
                    ptr += 2;
                }

                // Skips the pointer in the unwrap (count, list) record.
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_unseal = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_rangedSpecial = cur_addr; ptr += 2;

                for (i = 0; i < ptr_feed.Length; i++)
                {
                    cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_feed[i] = cur_addr; ptr += 2;
                }

                // The last 23 entries are the pointer-table words themselves, in pointer-table
                // order. Only the ones naming a table read below are kept.
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_animation = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_photonColor = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_weaponRange = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_sale_special = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_sale = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_stars = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_special = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_sfxWeapon = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_statBoost = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_sfxShield = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_techUse = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr_techBoost = cur_addr; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;
                cur_addr += BitConverter.ToUInt16(pmtdata, ptr) * 4; ptr += 2;

                // == READ DATA == //
                byte[] block;

                //Handle SFX Hits
                ptr = BitConverter.ToInt32(pmtdata, ptr_sfx_hit[0]);
                // The sfx hit groups are read as one contiguous block starting at the first
                // group's data.
                block = new byte[SFXHitVM.GroupCount * (SFXHitGroup.Size1 + SFXHitGroup.Size2) * SFXHitPMT.Size];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                SFXHitVM.Set(block);

                // Force, Hunter and Ranger are the words just before pointer words 0, 2 and 4,
                // matching the record Get writes.
                SFXHitVM.Force = BitConverter.ToUInt32(pmtdata, ptr_sfx_hit[0] - 4);
                SFXHitVM.Hunter = BitConverter.ToUInt32(pmtdata, ptr_sfx_hit[2] - 4);
                SFXHitVM.Ranger = BitConverter.ToUInt32(pmtdata, ptr_sfx_hit[4] - 4);

                //Handle Frame
                ptr = BitConverter.ToInt32(pmtdata, ptr_frame);
                count = BitConverter.ToInt32(pmtdata, ptr_frame - 4);
                // The count comes from the file, so the block follows the data: 20 entries copy 20
                // * ArmorPMT.Size bytes.
                block = new byte[ArmorPMT.Size * count];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                ArmorVM.Group[0].Set(block);

                //Handle Barrier
                ptr = BitConverter.ToInt32(pmtdata, ptr_barrier);
                count = BitConverter.ToInt32(pmtdata, ptr_barrier - 4);
                block = new byte[ArmorPMT.Size * count];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                ArmorVM.Group[1].Set(block);

                //Handle Unit
                ptr = BitConverter.ToInt32(pmtdata, ptr_unit);
                count = BitConverter.ToInt32(pmtdata, ptr_unit - 4);
                block = new byte[UnitPMT.Size * count];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                UnitVM.Set(block);

                //Handle Mag
                ptr = BitConverter.ToInt32(pmtdata, ptr_mag);
                count = BitConverter.ToInt32(pmtdata, ptr_mag - 4);
                block = new byte[MagPMT.Size * count];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                MagVM.Set(block);

                //Handle Tools
                ToolVM.Group.Clear();
                for (i = 0; i < ptr_tool.Length; i++)
                {
                    ToolGroup tg = new ToolGroup(this);
                    // The group number goes into bits 8 to 15 above the tool type, so group 2 gets
                    // 0x030200.
                    tg.Index = (uint)(0x030000 + (i << 8));
                    ptr = BitConverter.ToInt32(pmtdata, ptr_tool[i]);
                    count = BitConverter.ToInt32(pmtdata, ptr_tool[i] - 4);
                    block = new byte[ToolPMT.Size * count];
                    Array.Copy(pmtdata, ptr, block, 0, ToolPMT.Size * count);
                    tg.Set(block);
                    ToolVM.Group.Add(tg);
                }

                //Handle Weapons
                WeaponVM.Group.Clear();
                for (i = 0; i < ptr_w.Length; i++)
                {
                    WeaponGroup wg = new WeaponGroup(this);
                    // Weapons use type 0, so group 5 gets 0x000500.
                    wg.Index = (uint)(0x000000 + (i << 8));
                    ptr = BitConverter.ToInt32(pmtdata, ptr_w[i]);
                    count = BitConverter.ToInt32(pmtdata, ptr_w[i] - 4);
                    block = new byte[WeaponPMT.Size * count];
                    Array.Copy(pmtdata, ptr, block, 0, WeaponPMT.Size * count);
                    wg.Set(block);
                    WeaponVM.Group.Add(wg);
                }
                // Runs once tools, weapons, armors, units and mags are loaded, because SetStars
                // near the end depends on MaxTool.
                CalculateMaxValues();

                //Handle Combination
                ptr = BitConverter.ToInt32(pmtdata, ptr_combination);
                count = BitConverter.ToInt32(pmtdata, ptr_combination - 4);
                block = new byte[CombinationPMT.Size * count];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                CombinationVM.Set(block);

                //Handle Unwrap
                UnwrapVM.Group.Clear();
                for (i = 0; i < ptr_unwrap.Length; i++)
                {
                    UnwrapGroup up = new UnwrapGroup(this);
                    // Each unwrap group is numbered 0x031500 + i, and GetTotal is called only
                    // after its rows are set.
                    up.ID = (uint)(0x031500 + i);
                    ptr = BitConverter.ToInt32(pmtdata, ptr_unwrap[i]);
                    count = BitConverter.ToInt32(pmtdata, ptr_unwrap[i] - 4);
                    block = new byte[UnwrapPMT.Size * count];
                    Array.Copy(pmtdata, ptr, block, 0, UnwrapPMT.Size * count);
                    up.Set(block);
                    up.GetTotal();
                    UnwrapVM.Group.Add(up);
                }

                //Handle Unseal
                ptr = BitConverter.ToInt32(pmtdata, ptr_unseal);
                count = BitConverter.ToInt32(pmtdata, ptr_unseal - 4);
                block = new byte[UnsealPMT.Size * count];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                UnsealVM.Set(block);

                //Handle Ranged Special
                ptr = BitConverter.ToInt32(pmtdata, ptr_rangedSpecial);
                count = BitConverter.ToInt32(pmtdata, ptr_rangedSpecial - 4);
                block = new byte[RangedSpecialPMT.Size * count];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                RangedSpecialVM.Set(block);

                //Handle Feed Tables
                ptr = BitConverter.ToInt32(pmtdata, ptr_feed[0]);
                // All feed groups are read as one block from the first group's data: Size groups
                // of PMTCount entries each.
                block = new byte[MagFeedVM.Size * MagFeedGroup.PMTCount * MagFeedPMT.Size];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                MagFeedVM.Set(block);

                //Handle Animations
                ptr = BitConverter.ToInt32(pmtdata, ptr_animation);
                // The animation table is one byte per entry.
                block = new byte[AttackAnimationVM.PMTCount];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                AttackAnimationVM.Set(block);

                //Handle Photon Color
                ptr = BitConverter.ToInt32(pmtdata, ptr_photonColor);
                // No count is stored for photon colors. Their size is the gap up to the weapon
                // range data, which Get writes directly after them.
                end = BitConverter.ToInt32(pmtdata, ptr_weaponRange);
                block = new byte[end - ptr];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                PhotonColorVM.Set(block);

                //Handle Weapon Range
                ptr = BitConverter.ToInt32(pmtdata, ptr_weaponRange);
                block = new byte[WeaponRangeVM.GroupCount * WeaponRangePMT.Size];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                WeaponRangeVM.Set(block);

                //Handle Sale Special
                ptr = BitConverter.ToInt32(pmtdata, ptr_sale_special);
                block = new byte[SaleVM.GroupCount * SalePMT.Size];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                SaleVM.SetWeapon(block);

                //Handle Sale
                ptr = BitConverter.ToInt32(pmtdata, ptr_sale);
                // The sale table is a fixed four records.
                block = new byte[SalePMT.Size * 0x4];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                SaleVM.Set(block);

                //Handle Special
                ptr = BitConverter.ToInt32(pmtdata, ptr_special);
                // Special data also has no count and ends where the sfx weapon data begins.
                end = BitConverter.ToInt32(pmtdata, ptr_sfxWeapon);
                block = new byte[end - ptr];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                SpecialVM.Set(block);

                //Handle SFX Weapon
                ptr = BitConverter.ToInt32(pmtdata, ptr_sfxWeapon);
                block = new byte[SFXWeaponVM.GroupCount * SFXWeaponPMT.Size];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                SFXWeaponVM.Set(block);

                //Handle Stat Boost
                ptr = BitConverter.ToInt32(pmtdata, ptr_statBoost);
                // Stat boost data runs up to the tech use data, so in an image from Get it
                // includes the padding written after it.
                end = BitConverter.ToInt32(pmtdata, ptr_techUse);
                block = new byte[end - ptr];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                StatBoostVM.Set(block);

                //Handle SFX Shield
                ptr = BitConverter.ToInt32(pmtdata, ptr_sfxShield);
                // SFX shield data runs up to the first sfx hit group, which Get writes right after
                // it.
                end = BitConverter.ToInt32(pmtdata, ptr_sfx_hit[0]);
                block = new byte[end - ptr];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                SFXShieldVM.Set(block);

                //Handle Tech Use
                ptr = BitConverter.ToInt32(pmtdata, ptr_techUse);
                block = new byte[TechUseVM.GroupCount * TechUsePMT.Size];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                TechUseVM.Set(block);

                //Handle Tech Boost
                ptr = BitConverter.ToInt32(pmtdata, ptr_techBoost);
                // Tech boost data runs up to the first unwrap group, which Get writes right after
                // it.
                end = BitConverter.ToInt32(pmtdata, ptr_unwrap[0]);
                block = new byte[end - ptr];
                Array.Copy(pmtdata, ptr, block, 0, block.Length);
                TechBoostVM.Set(block);

                //Handle Stars
                SetStars(data, ptr_stars);

                // Names are refreshed after every table they draw on has been loaded.
                ReparseUnitxt();


                // Initial selections are made only on the first load, and each list used here must
                // have at least one entry.
                if (!loaded)
                {
                    WeaponVM.SelectedGroup = WeaponVM.Group[0];
                    ArmorVM.SelectedGroup = ArmorVM.Group[0];
                    UnitVM.SelectedRow = UnitVM.List[0];
                    ToolVM.SelectedGroup = ToolVM.Group[0];
                    MagVM.SelectedRow = MagVM.List[0];
                    CombinationVM.SelectedRow = CombinationVM.List[0];
                    MagFeedVM.SelectedGroup = MagFeedVM.Group[0];
                    SFXHitVM.SelectedGroup = SFXHitVM.Group[0];
                    UnwrapVM.SelectedGroup = UnwrapVM.Group[0];
                    RangedSpecialVM.SelectedRow = RangedSpecialVM.List[0];
                    loaded = true;
                }
                return true;
            }
        catch (Exception e)
            {
                MessageBox.Show("Eerror parsing PMT data" + Environment.NewLine + e, "PMT Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }

        /// <summary>
        /// Serializes the children into a new image and returns it, or shows a message box and
        /// returns null on any exception. addr is added to every pointer value written into the
        /// data, while the relocation offsets and trailer stay plain file offsets. Set reads
        /// pointers as file offsets, so it reads back directly only an image built with addr 0.
        /// </summary>
        public byte[] Get(uint addr = 0)
        {            
            try
            {
                int ptr = 0;
                int i, j;

                int ptr_frame, ptr_barrier, ptr_unit, ptr_mag;
                int ptr_photonColor, ptr_weaponRange, ptr_animation;
                int ptr_sale_special, ptr_sale;
                int ptr_stars, ptr_special;
                int ptr_sfx_weapons, ptr_sfx_shield;
                int ptr_stat_boost, ptr_tech_use, ptr_combination, ptr_tech_boost;
                int ptr_unseal, ptr_rangedSpecial;

                int tbl_armor, tbl_frame, tbl_unit, tbl_mag, tbl_tool, tbl_weapon;
                int tbl_combination, tbl_unwrap_list, tbl_unwrap, tbl_unseal, tbl_rangedSpecial;
                int tbl_feed, tbl_pointers;

                int[] ptr_tool = new int[ToolVM.GroupCount];
                int[] ptr_w = new int[WeaponVM.GroupCount];
                int[] ptr_feed = new int[MagFeedVM.Size];
                int[] ptr_sfx_hit = new int[(SFXHitVM.Group.Count * 2)];
                // Two sfx hit slots per current group; six of them are filled below.
                int[] ptr_unwrap = new int[UnwrapVM.Group.Count];


                byte[] data;
                // Fixed-size work buffer: the image is assembled from offset 0 and trimmed to its
                // real length at the end.
                byte[] newdata = new byte[2097151];

                //Header
                Array.Copy(pmtdata, 0, newdata, ptr, 0x40);
                // The first 0x40 bytes are taken unchanged from the last loaded image, so Set must
                // have succeeded before Get.
                ptr += 0x40;

                //Barriers
                ptr_barrier = ptr;
                // Barriers are written before frames even though the armor table lists frames
                // first; only the stored pointers record where each lies.
                data = ArmorVM.Group[1].Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //Frames
                ptr_frame = ptr;
                data = ArmorVM.Group[0].Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //Units
                ptr_unit = ptr;
                data = UnitVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //Mags
                ptr_mag = ptr;
                data = MagVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //Tools
                for (i = 0; i < ToolVM.GroupCount; i++)
                {
                    // Each group's start offset is kept for the count/pointer tables written
                    // later.
                    ptr_tool[i] = ptr;
                    data = ToolVM.Group[i].Get();
                    Array.Copy(data, 0, newdata, ptr, data.Length);
                    ptr += data.Length;
                }

                //Weapons
                for (i = 0; i < WeaponVM.GroupCount; i++)
                {
                    ptr_w[i] = ptr;
                    data = WeaponVM.Group[i].Get();
                    Array.Copy(data, 0, newdata, ptr, data.Length);
                    ptr += data.Length;
                }

                //Photon Colors
                ptr_photonColor = ptr;
                // Photon colors, weapon range and animations must stay in this order, because Set
                // sizes the photon colors by the gap to the weapon range data.
                data = PhotonColorVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //Weapon Range
                ptr_weaponRange = ptr;
                data = WeaponRangeVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //Animations
                ptr_animation = ptr;
                data = AttackAnimationVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                // Realigns to 4 bytes after the one-byte-per-entry animation data.
                Pad(ref ptr, 0x4);

                //Sale Special
                ptr_sale_special = ptr;
                data = SaleVM.GetWeapon();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                ptr_sale = ptr;
                //Sale
                data = SaleVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //Feed
                for (i = 0; i < MagFeedVM.Size; i++)
                {
                    ptr_feed[i] = ptr;
                    data = MagFeedVM.Group[i].Get();
                    Array.Copy(data, 0, newdata, ptr, data.Length);
                    ptr += data.Length;
                }

                //Stars
                ptr_stars = ptr;
                // Stars come from GetStars and can have any length, so the following Pad restores
                // 4-byte alignment.
                data = GetStars();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                Pad(ref ptr, 0x4);

                //Special
                ptr_special = ptr;
                // Special, sfx weapon and sfx shield data must stay adjacent and in this order.
                // Set sizes specials by the gap to the sfx weapon data and sfx shields by the gap
                // to the first sfx hit group.
                data = SpecialVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                ptr_sfx_weapons = ptr;
                data = SFXWeaponVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                ptr_sfx_shield = ptr;
                data = SFXShieldVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //SFX Hits
                ptr_sfx_hit[0] = (int)(ptr + addr);
                // Group data offsets alternate steps of Size1 * 4 and Size2 * 4 bytes, giving
                // three pairs. These values already include addr because they are stored as
                // pointers.
                ptr_sfx_hit[1] = ptr_sfx_hit[0] + (SFXHitGroup.Size1 * 4);
                ptr_sfx_hit[2] = ptr_sfx_hit[1] + (SFXHitGroup.Size2 * 4);
                ptr_sfx_hit[3] = ptr_sfx_hit[2] + (SFXHitGroup.Size1 * 4);
                ptr_sfx_hit[4] = ptr_sfx_hit[3] + (SFXHitGroup.Size2 * 4);
                ptr_sfx_hit[5] = ptr_sfx_hit[4] + (SFXHitGroup.Size1 * 4);
                data = SFXHitVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                // Start of the nine-word record that follows the sfx hit data: Force, two
                // pointers, Hunter, two pointers, Ranger, two pointers.
                int ptr_sfx_record = (int)(ptr + addr);
                //Main Segment
                data = BitConverter.GetBytes(SFXHitVM.Force);
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                // File offset of the first pointer word in the record; the relocation table's
                // first entries are based on it.
                int ptr_sfx_force = ptr;
                data = BitConverter.GetBytes(ptr_sfx_hit[0]);
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                data = BitConverter.GetBytes(ptr_sfx_hit[1]);
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                data = BitConverter.GetBytes(SFXHitVM.Hunter);
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                data = BitConverter.GetBytes(ptr_sfx_hit[2]);
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                data = BitConverter.GetBytes(ptr_sfx_hit[3]);
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                data = BitConverter.GetBytes(SFXHitVM.Ranger);
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                data = BitConverter.GetBytes(ptr_sfx_hit[4]);
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                data = BitConverter.GetBytes(ptr_sfx_hit[5]);
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                // The (group count, record pointer) pair that the pointer table references, and
                // that Set reads to size its sfx hit slots.
                int tbl_sfx_hit = ptr;
                data = BitConverter.GetBytes(SFXHitVM.GroupCount);
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;
                data = BitConverter.GetBytes(ptr_sfx_record);
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;


                //Stat Boosts
                ptr_stat_boost = ptr;
                data = StatBoostVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;
                // This padding ends up inside the stat boost block when Set reads it back, since
                // that block runs up to the tech use data.
                Pad(ref ptr, 0x4);

                //TechUses
                ptr_tech_use = ptr;
                data = TechUseVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //Combination
                ptr_combination = ptr;
                data = CombinationVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //TechBoost
                ptr_tech_boost = ptr;
                // Tech boost must directly precede the unwrap groups for Set to size it.
                data = TechBoostVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //Unwrap
                for (i = 0; i < ptr_unwrap.Length; i++)
                {
                    ptr_unwrap[i] = ptr;
                    data = UnwrapVM.Group[i].Get();
                    Array.Copy(data, 0, newdata, ptr, data.Length);
                    ptr += data.Length;
                }

                //Unseal
                ptr_unseal = ptr;
                data = UnsealVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                
                //Ranged Special
                ptr_rangedSpecial = ptr;
                data = RangedSpecialVM.Get();
                Array.Copy(data, 0, newdata, ptr, data.Length);
                ptr += data.Length;

                //Armor Table
                tbl_armor = ptr;
                // Each table is a run of (count, pointer) pairs. tbl_frame marks the first pointer
                // word, which is where the relocation table jumps after the sfx record.
                Array.Copy(BitConverter.GetBytes(ArmorVM.Group[0].List.Count), 0, newdata, ptr, 4); ptr += 4;
                tbl_frame = ptr;
                Array.Copy(BitConverter.GetBytes(ptr_frame + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ArmorVM.Group[1].List.Count), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_barrier + addr), 0, newdata, ptr, 4); ptr += 4;

                //Unit Table
                tbl_unit = ptr;
                Array.Copy(BitConverter.GetBytes(UnitVM.List.Count), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_unit + addr), 0, newdata, ptr, 4); ptr += 4;

                //Mag Table
                tbl_mag = ptr;
                Array.Copy(BitConverter.GetBytes(MagVM.List.Count), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_mag + addr), 0, newdata, ptr, 4); ptr += 4;
                
                //Tool Table
                tbl_tool = ptr;
                for(i = 0; i < ptr_tool.Length; i++)
                {
                    // Counts are taken from the live lists at write time, so Set reads back
                    // exactly the rows written here.
                    Array.Copy(BitConverter.GetBytes(ToolVM.Group[i].List.Count), 0, newdata, ptr, 4); ptr += 4;
                    Array.Copy(BitConverter.GetBytes(ptr_tool[i] + addr), 0, newdata, ptr, 4); ptr += 4;
                }

                //Weapon Table
                tbl_weapon = ptr;
                for (i = 0; i < ptr_w.Length; i++)
                {
                    Array.Copy(BitConverter.GetBytes(WeaponVM.Group[i].List.Count), 0, newdata, ptr, 4); ptr += 4;
                    Array.Copy(BitConverter.GetBytes(ptr_w[i] + addr), 0, newdata, ptr, 4); ptr += 4;
                }

                //Combination Table
                tbl_combination = ptr;
                Array.Copy(BitConverter.GetBytes(CombinationVM.List.Count), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_combination + addr), 0, newdata, ptr, 4); ptr += 4;

                //Unwrap Tables
                tbl_unwrap_list = ptr;
                for (i = 0; i < ptr_unwrap.Length; i++)
                {
                    Array.Copy(BitConverter.GetBytes(UnwrapVM.Group[i].List.Count), 0, newdata, ptr, 4); ptr += 4;
                    Array.Copy(BitConverter.GetBytes(ptr_unwrap[i] + addr), 0, newdata, ptr, 4); ptr += 4;
                }

                // The unwrap header holds the number of groups and a pointer to the pair list
                // above. Set reads its unwrap group count from this record.
                tbl_unwrap = ptr;
                Array.Copy(BitConverter.GetBytes(ptr_unwrap.Length), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_unwrap_list + addr), 0, newdata, ptr, 4); ptr += 4;

                //Unseal Table
                tbl_unseal = ptr;
                Array.Copy(BitConverter.GetBytes(UnsealVM.List.Count), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_unseal + addr), 0, newdata, ptr, 4); ptr += 4;

                //Ranged Special Table
                tbl_rangedSpecial = ptr;
                Array.Copy(BitConverter.GetBytes(RangedSpecialVM.List.Count), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_rangedSpecial + addr), 0, newdata, ptr, 4); ptr += 4;

                //Feed Table
                tbl_feed = ptr;
                // The feed table holds pointers only, one per group, with no counts.
                for (i = 0; i < ptr_feed.Length; i++)
                {
                    Array.Copy(BitConverter.GetBytes(ptr_feed[i] + addr), 0, newdata, ptr, 4); ptr += 4;
                }

                //Pointer Table
                tbl_pointers = ptr;
                // The order of these 23 entries must match Set, which steps over the pointer table
                // and reads the last 23 relocation entries in this order.
                Array.Copy(BitConverter.GetBytes(tbl_weapon + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_armor + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_unit + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_tool + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_mag + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_animation + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_photonColor + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_weaponRange + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_sale_special + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_sale + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_feed + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_stars + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_special + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_sfx_weapons + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_stat_boost + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_sfx_shield + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_tech_use + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_combination + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_sfx_hit + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(ptr_tech_boost + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_unwrap + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_unseal + addr), 0, newdata, ptr, 4); ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_rangedSpecial + addr), 0, newdata, ptr, 4); ptr += 4;

                // The relocation table starts on a 0x20 boundary.
                Pad(ref ptr, 0x20);

                //Relocation Table
                int ptr_rel = ptr;
                // The first entry is the absolute word index of the record's first pointer, since
                // Set starts cur_addr at 0. The strides 1, 2, 1, 2, 1, 2 that follow walk the
                // record. Each 2 steps over one word, first Hunter, then Ranger, and finally the
                // group count before the record pointer.
                data = BitConverter.GetBytes((short)(ptr_sfx_force / 4));
                Array.Copy(data, 0, newdata, ptr, 2);
                // j counts the entries written and is stored in the trailer.
                j = 1; ptr += 2;

                data = BitConverter.GetBytes((short)(0x1));
                Array.Copy(data, 0, newdata, ptr, 2);
                j += 1; ptr += 2;

                data = BitConverter.GetBytes((short)(0x2));
                Array.Copy(data, 0, newdata, ptr, 2);
                j += 1; ptr += 2;

                data = BitConverter.GetBytes((short)(0x1));
                Array.Copy(data, 0, newdata, ptr, 2);
                j += 1; ptr += 2;

                data = BitConverter.GetBytes((short)(0x2));
                Array.Copy(data, 0, newdata, ptr, 2);
                j += 1; ptr += 2;

                data = BitConverter.GetBytes((short)(0x1));
                Array.Copy(data, 0, newdata, ptr, 2);
                j += 1; ptr += 2;

                data = BitConverter.GetBytes((short)(0x2));
                Array.Copy(data, 0, newdata, ptr, 2);
                j += 1; ptr += 2;

                // From the record pointer at ptr_sfx_force + 36, this step jumps to the frame
                // pointer in the armor table.
                data = BitConverter.GetBytes((short)((tbl_frame - ptr_sfx_force - 36) / 4));
                Array.Copy(data, 0, newdata, ptr, 2);
                j += 1; ptr += 2;

                // Stride 2 relocates the pointer words of consecutive (count, pointer) pairs, and
                // each unwrap group adds one pair to the run. Only the low two bytes of the 4-byte
                // int are copied, which on a little-endian machine hold the value 2.
                for (i = 0; i < (272 + ptr_unwrap.Length); i++)
                {
                    data = BitConverter.GetBytes(0x2);
                    Array.Copy(data, 0, newdata, ptr, 2);
                    j += 1; ptr += 2;
                }

                // Stride 1 then covers pointer words with no counts between them, the layout of
                // the feed table and the pointer table.
                for (i = 0; i < 31; i++)
                {
                    data = BitConverter.GetBytes(0x1);
                    Array.Copy(data, 0, newdata, ptr, 2);
                    j += 1; ptr += 2;
                }

                // The trailer also starts on a 0x20 boundary.
                Pad(ref ptr, 0x20);

                //write relative table
                Array.Copy(BitConverter.GetBytes(ptr_rel), 0, newdata, ptr, 4);
                ptr += 4;
                // After the relocation table offset come the entry count j and then the constant
                // 1. The next word is skipped and stays zero from the fresh buffer, and the
                // pointer table offset follows.
                Array.Copy(BitConverter.GetBytes(j), 0, newdata, ptr, 4); //count
                ptr += 4;
                Array.Copy(BitConverter.GetBytes(0x1), 0, newdata, ptr, 4);
                ptr += 4;
                ptr += 4;
                Array.Copy(BitConverter.GetBytes(tbl_pointers), 0, newdata, ptr, 4); //pointer table
                ptr += 4;

                // The trailer holds 20 bytes from a 0x20 boundary, so padding to 0x10 makes it 32
                // bytes. Set then finds the relocation offset at Length - 32 and the pointer table
                // offset at Length - 16.
                Pad(ref ptr, 0x10);
                
                //Done
                Array.Resize(ref newdata, ptr);

                // newdata has been trimmed to ptr, the image's real length.
                return newdata;
            }
            catch (Exception e)
            {
                // Any exception, including data that overruns the fixed buffer, shows this
                // message, and Get returns null.
                MessageBox.Show("Error building PMT data" + Environment.NewLine + e, "PMT Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return null;
        }
    }
}
