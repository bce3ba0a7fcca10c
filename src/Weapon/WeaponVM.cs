/*
 * Holds the weapon table of an item parameter file as editable view models. WeaponVM keeps a list
 * of WeaponGroup objects; each group splits a byte block into WeaponPMT rows of 0x2C bytes, joins
 * them back, and numbers its rows with consecutive ItemID values starting at its Index. Each
 * WeaponPMT maps its 44-byte record field by field in BitConverter byte order, and its ID setter
 * looks up the display Name in the owning ItemPMT's Unitxt list 1. The VM copies and pastes a
 * selected row through the clipboard as Base64 text that carries one extra star byte, and ShiftIDs
 * renumbers ID fields across all groups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using mvvm;
using ItemPMT_Editor.Common;
using ItemPMT_Editor.ViewModel.Extra;

namespace ItemPMT_Editor.ViewModel.Weapon
{
    /// <summary>
    /// One block of consecutive weapon records that share the base ItemID held in Index.
    /// </summary>
    public class WeaponGroup : ViewModelBase
    {
        private ItemPMT ipmt;
        private uint index;
        private ObservableCollection<WeaponPMT> list;

        public uint Index
        {
            get { return index; }
            set { index = value; OnPropertyChanged("Index"); }
        }

        public ObservableCollection<WeaponPMT> List
        {
            get { return list; }
            set { list = value; OnPropertyChanged("List"); }
        }

        /// <summary>
        /// ipmt is handed to each WeaponPMT that Set creates, which uses it for Name lookups.
        /// </summary>
        public WeaponGroup(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            List = new ObservableCollection<WeaponPMT>();
        }

        /// <summary>
        /// Row i gets ItemID Index + i; for example, Index 0x000100 gives the third row 0x000102.
        /// Index's setter does not call this, so it must be re-run after Index changes or after
        /// rows are added, removed or reordered.
        /// </summary>
        public void ReIndex()
        {
            for (int i = 0; i < List.Count; ++i)
                List[i].ItemID = (uint)(Index + i);
        }

        /// <summary>
        /// Parses whole records only, data.Length / Size of them: 100 bytes give 2 rows (88 bytes)
        /// and the last 12 bytes are dropped. Rows are appended to List without clearing it, and
        /// the closing ReIndex needs Index to be set beforehand.
        /// </summary>
        public void Set(Byte[] data)
        {
            int index = 0;

            int count = data.Length / WeaponPMT.Size;
            for (int i = 0; i < count; ++i)
            {
                // Each record is copied into its own buffer because WeaponPMT.Set reads from
                // offset 0.
                Byte[] wp = new Byte[WeaponPMT.Size];
                Array.Copy(data, index, wp, 0, wp.Length);
                index += wp.Length;

                WeaponPMT n = new WeaponPMT(ipmt);
                n.Set(wp);
                List.Add(n);
            }

            ReIndex();
        }

        public Byte[] Get()
        {
            int index = 0;

            int count = List.Count;
            // Rows are written without the star byte, so each Get() is exactly Size bytes and the
            // buffer holds count of them with no gaps.
            Byte[] data = new Byte[WeaponPMT.Size * count];
            for (int i = 0; i < count; ++i)
            {
                Byte[] wp = List[i].Get();
                Array.Copy(wp, 0, data, index, wp.Length);
                index += wp.Length;
            }

            return data;
        }
    }

    /// <summary>
    /// Editor state for the weapon table: the groups, the selected group and row, and the row
    /// commands.
    /// </summary>
    public class WeaponVM : ViewModelBase
    {
        public static readonly int GroupCount = 238;

        private ItemPMT ipmt;
        private ObservableCollection<WeaponGroup> group;
        private WeaponGroup selectedGroup;
        private WeaponPMT selectedRow;

        public ObservableCollection<WeaponGroup> Group
        {
            get { return group; }
            set { group = value; OnPropertyChanged("Group"); }
        }

        public WeaponGroup SelectedGroup
        {
            get { return selectedGroup; }
            set
            {
                selectedGroup = value;
                OnPropertyChanged("SelectedGroup");

                // Every assignment runs SelectedGroupChanged, even when the same group is assigned
                // again.
                SelectedGroupChanged();
            }
        }

        public WeaponPMT SelectedRow
        {
            get { return selectedRow; }
            set
            {
                selectedRow = value;
                OnPropertyChanged("SelectedRow");

                // Every assignment, including null, re-evaluates whether copy/paste is enabled.
                SelectedRowChanged();
            }
        }

        public WeaponVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            Group = new ObservableCollection<WeaponGroup>();

            // All three row commands start disabled; SelectedRowChanged enables copy/paste once a
            // row is selected.
            CAddEntry = new Command(FAddEntry, false);
            CDeleteEntry = new Command(FDeleteEntry, false);
            CCopyPaste = new Command(FCopyPaste, false);
        }

        public Command CAddEntry { get; set; }
        private void FAddEntry(Object o)
        {

        }

        public Command CDeleteEntry { get; set; }
        private void FDeleteEntry(Object o)
        {

        }

        public Command CCopyPaste { get; set; }
        private void FCopyPaste(Object o)
        {
            // Case 1 copies the selected row plus its star byte, 45 bytes, as Base64, and case 2
            // reads that form back. A null SelectedRow or unreadable clipboard text throws inside
            // the try and is reported in a message box.
            switch (Convert.ToInt32(o))
            {
                // Copy
                case 1:
                    try
                    {
                        Clipboard.SetText(Convert.ToBase64String(SelectedRow.Get(true)));
                    }
                    catch
                    {
                        MessageBox.Show("Error copying row data", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    break;
                // Paste
                case 2:
                    try
                    {
                        // Any bytes after the 45th pass the length check and are ignored by Set.
                        Byte[] data = Convert.FromBase64String(Clipboard.GetText());
                        // The paste reads the star byte too, so a record without it is rejected
                        // before any field changes.
                        if (data == null || data.Length <= WeaponPMT.Size) MessageBox.Show("Row data size doesn't match WeaponPMT data size", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        else SelectedRow.Set(data, true);
                    }
                    catch
                    {
                        MessageBox.Show("Error pasting row data", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    break;
            }
        }

        private void SelectedGroupChanged()
        {
            // Selecting a non-empty group jumps to its first row; a null or empty group leaves
            // SelectedRow as it was, so copy/paste can still act on a row from another group.
            if (SelectedGroup != null && SelectedGroup.List.Count > 0) SelectedRow = SelectedGroup.List[0];
        }

        private void SelectedRowChanged()
        {
            CCopyPaste.SetCanExecute(SelectedRow != null);
        }

        /// <summary>
        /// Adds offset to every ID at or above id in every group. For example, id 50 with offset 1
        /// leaves 49, moves 50 to 51 and 51 to 52. Each change goes through the ID setter, so each
        /// shifted row's Name is looked up again.
        /// </summary>
        public void ShiftIDs(int id, int offset)
        {
            for (int i = 0; i < Group.Count; ++i)
                for (int j = 0; j < Group[i].List.Count; ++j)
                    if (Group[i].List[j].ID >= id)
                        Group[i].List[j].ID += offset;
        }
    }

    public class WeaponPMT : ViewModelBase
    {
        /// <summary>
        /// Record length without the star byte: 4+2+2+4+2 bytes, then six 16-bit stats (12 bytes)
        /// and 18 single bytes, 44 bytes (0x2C) in all.
        /// </summary>
        public static readonly int Size = 0x2C;

        private ItemPMT ipmt;
        private uint itemid;
        private String name;
        /// <summary>
        /// Star byte, present only in the clipboard form (hasStars); the records that WeaponGroup
        /// reads and writes do not include it.
        /// </summary>
        private Byte stars;
        private int id;
        private Int16 model;
        private Int16 texture;
        private int teamPoints;
        private BitFlags _class;
        private Int16 atpMin;
        private Int16 atpMax;
        private Int16 atpReq;
        private Int16 mstReq;
        private Int16 ataReq;
        private Int16 mst;
        private Byte maxGrind;
        private SByte photon;
        private Byte special;
        private Byte ata;
        private Byte statBoost;
        private Byte projectile;
        private SByte photonTrail1X;
        private SByte photonTrail1Y;
        private SByte photonTrail2X;
        private SByte photonTrail2Y;
        private SByte photonType;
        private SByte unknown1;
        private SByte unknown2;
        private SByte unknown3;
        private SByte unknown4;
        private SByte unknown5;
        private Byte techBoost;
        private BitFlags attack;

        public uint ItemID
        {
            get { return itemid; }
            set { itemid = value; OnPropertyChanged("ItemID"); }
        }

        public String Name
        {
            get { return name; }
            set
            {
                name = value; OnPropertyChanged("Name");
            }
        }

        public Byte Stars
        {
            get { return stars; }
            set { stars = value; OnPropertyChanged("Stars"); }
        }

        public int ID
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("ID");

                // Name comes from ipmt.pso.Unitxt[1] at index id, and ids at or past its Count
                // show C.out_of_bounds. Unitxt must therefore be loaded before the first ID is
                // set, including the one set in Set.
                if (ipmt.pso.Unitxt[1].Count > id)
                    Name = ipmt.pso.Unitxt[1][id];
                else Name = C.out_of_bounds;
            }
        }

        public Int16 Model
        {
            get { return model; }
            set { model = value; OnPropertyChanged("Model"); }
        }

        public Int16 Texture
        {
            get { return texture; }
            set { texture = value; OnPropertyChanged("Texture"); }
        }

        public int TeamPoints
        {
            get { return teamPoints; }
            set { teamPoints = value; OnPropertyChanged("TeamPoints"); }
        }

        public BitFlags Class
        {
            get { return _class; }
            set { _class = value; OnPropertyChanged("Class"); }
        }

        public Int16 ATPMin
        {
            get { return atpMin; }
            set { atpMin = value; OnPropertyChanged("ATPMin"); }
        }

        public Int16 ATPMax
        {
            get { return atpMax; }
            set { atpMax = value; OnPropertyChanged("ATPMax"); }
        }

        public Int16 ATPReq
        {
            get { return atpReq; }
            set { atpReq = value; OnPropertyChanged("ATPReq"); }
        }

        public Int16 MSTReq
        {
            get { return mstReq; }
            set { mstReq = value; OnPropertyChanged("MSTReq"); }
        }

        public Int16 ATAReq
        {
            get { return ataReq; }
            set { ataReq = value; OnPropertyChanged("ATAReq"); }
        }

        public Int16 MST
        {
            get { return mst; }
            set { mst = value; OnPropertyChanged("MST"); }
        }

        public Byte MaxGrind
        {
            get { return maxGrind; }
            set { maxGrind = value; OnPropertyChanged("MaxGrind"); }
        }

        public SByte Photon
        {
            get { return photon; }
            set { photon = value; OnPropertyChanged("Photon"); }
        }

        public Byte Special
        {
            get { return special; }
            set { special = value; OnPropertyChanged("Special"); }
        }

        public Byte ATA
        {
            get { return ata; }
            set { ata = value; OnPropertyChanged("ATA"); }
        }

        public Byte StatBoost
        {
            get { return statBoost; }
            set { statBoost = value; OnPropertyChanged("StatBoost"); }
        }

        public Byte Projectile
        {
            get { return projectile; }
            set { projectile = value; OnPropertyChanged("Projectile"); }
        }

        public SByte PhotonTrail1X
        {
            get { return photonTrail1X; }
            set { photonTrail1X = value; OnPropertyChanged("PhotonTrail1X"); }
        }

        public SByte PhotonTrail1Y
        {
            get { return photonTrail1Y; }
            set { photonTrail1Y = value; OnPropertyChanged("PhotonTrail1Y"); }
        }

        public SByte PhotonTrail2X
        {
            get { return photonTrail2X; }
            set { photonTrail2X = value; OnPropertyChanged("PhotonTrail2X"); }
        }

        public SByte PhotonTrail2Y
        {
            get { return photonTrail2Y; }
            set { photonTrail2Y = value; OnPropertyChanged("PhotonTrail2Y"); }
        }

        public SByte PhotonType
        {
            get { return photonType; }
            set { photonType = value; OnPropertyChanged("PhotonType"); }
        }

        public SByte Unknown1
        {
            get { return unknown1; }
            set { unknown1 = value; OnPropertyChanged("Unknown1"); }
        }

        public SByte Unknown2
        {
            get { return unknown2; }
            set { unknown2 = value; OnPropertyChanged("Unknown2"); }
        }

        public SByte Unknown3
        {
            get { return unknown3; }
            set { unknown3 = value; OnPropertyChanged("Unknown3"); }
        }

        public SByte Unknown4
        {
            get { return unknown4; }
            set { unknown4 = value; OnPropertyChanged("Unknown4"); }
        }

        public SByte Unknown5
        {
            get { return unknown5; }
            set { unknown5 = value; OnPropertyChanged("Unknown5"); }
        }

        public Byte TechBoost
        {
            get { return techBoost; }
            set { techBoost = value; OnPropertyChanged("TechBoost"); }
        }

        public BitFlags Attack
        {
            get { return attack; }
            set { attack = value; OnPropertyChanged("Attack"); }
        }

        public WeaponPMT(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            // Class is held as a 16-bit flag set and Attack as an 8-bit one, matching their widths
            // in the record.
            Class = new BitFlags(BitFlags.DataType.USHORT);
            Attack = new BitFlags(BitFlags.DataType.BYTE);

            Class.SetNames(PSOData.classNames);
            Attack.SetNames(PSOData.comboNames);

            // Defaults for a row that Set has not filled yet; Unknown4 and Unknown5 stay 0. Set
            // overwrites all of these.
            Model = -1;
            Texture = -1;
            PhotonTrail1X = -1;
            PhotonTrail1Y = -1;
            PhotonTrail2X = -1;
            PhotonTrail2Y = -1;
            PhotonType = -1;
            Unknown1 = -1;
            Unknown2 = -1;
            Unknown3 = -1;
        }

        /// <summary>
        /// Reads fields in record order from offset 0, so data needs at least Size bytes, or Size +
        /// 1 with hasStars. Offsets: ID 0, Model 4, Texture 6, TeamPoints 8, Class 12, the six
        /// 16-bit stats at 14 through 24, MaxGrind 26, and so on through Attack at 43, with the
        /// star byte at 44.
        /// </summary>
        public void Set(Byte[] data, bool hasStars = false)
        {
            int index = 0;
            ID = BitConverter.ToInt32(data, index) ; index += 4;
            Model = BitConverter.ToInt16(data, index) ; index += 2;
            Texture = BitConverter.ToInt16(data, index) ; index += 2;
            TeamPoints = BitConverter.ToInt32(data, index) ; index += 4;
            // Flag values are written into the existing BitFlags objects; the Class and Attack
            // properties themselves are not reassigned.
            Class.Value = BitConverter.ToUInt16(data, index) ; index += 2;
            ATPMin = BitConverter.ToInt16(data, index) ; index += 2;
            ATPMax = BitConverter.ToInt16(data, index) ; index += 2;
            ATPReq = BitConverter.ToInt16(data, index) ; index += 2;
            MSTReq = BitConverter.ToInt16(data, index); index += 2;
            ATAReq = BitConverter.ToInt16(data, index) ; index += 2;
            MST = BitConverter.ToInt16(data, index) ; index += 2;
            MaxGrind = data[index++];
            // A signed byte keeps its bit pattern, so 0xFF reads as -1 and Get writes it back as
            // 0xFF.
            Photon = (SByte)data[index++];
            Special = data[index++];
            ATA = data[index++];
            StatBoost = data[index++];
            Projectile = data[index++];
            PhotonTrail1X = (SByte)data[index++];
            PhotonTrail1Y = (SByte)data[index++];
            PhotonTrail2X = (SByte)data[index++];
            PhotonTrail2Y = (SByte)data[index++];
            PhotonType = (SByte)data[index++];
            Unknown1 = (SByte)data[index++];
            Unknown2 = (SByte)data[index++];
            Unknown3 = (SByte)data[index++];
            Unknown4 = (SByte)data[index++];
            Unknown5 = (SByte)data[index++];
            TechBoost = data[index++];
            Attack.Value = data[index++];
            // The star byte is read only for clipboard data; table rows leave Stars unchanged.
            if(hasStars) Stars = data[index++];
        }

        /// <summary>
        /// Writes the fields in the same order and at the same offsets as Set, so Set(Get(h), h)
        /// restores every field; multi-byte values use BitConverter's platform byte order.
        /// </summary>
        public Byte[] Get(bool hasStars = false)
        {
            int index = 0;
            // With hasStars one extra byte at the end holds Stars, giving 45 bytes instead of 44.
            Byte[] data = new Byte[Size + (hasStars ? 1 : 0)];
            Array.Copy(BitConverter.GetBytes(ID), 0, data, index, 4) ; index += 4;
            Array.Copy(BitConverter.GetBytes(Model), 0, data, index, 2) ; index += 2;
            Array.Copy(BitConverter.GetBytes(Texture), 0, data, index, 2) ; index += 2;
            Array.Copy(BitConverter.GetBytes(TeamPoints), 0, data, index, 4) ; index += 4;
            Array.Copy(BitConverter.GetBytes(Class.GetUInt16()), 0, data, index, 2) ; index += 2;
            Array.Copy(BitConverter.GetBytes(ATPMin), 0, data, index, 2) ; index += 2;
            Array.Copy(BitConverter.GetBytes(ATPMax), 0, data, index, 2) ; index += 2;
            Array.Copy(BitConverter.GetBytes(ATPReq), 0, data, index, 2) ; index += 2;
            Array.Copy(BitConverter.GetBytes(MSTReq), 0, data, index, 2) ; index += 2;
            Array.Copy(BitConverter.GetBytes(ATAReq), 0, data, index, 2) ; index += 2;
            Array.Copy(BitConverter.GetBytes(MST), 0, data, index, 2) ; index += 2;
            data[index++] = MaxGrind;
            data[index++] = (Byte)Photon;
            data[index++] = Special;
            data[index++] = ATA;
            data[index++] = StatBoost;
            data[index++] = Projectile;
            data[index++] = (Byte)PhotonTrail1X;
            data[index++] = (Byte)PhotonTrail1Y;
            data[index++] = (Byte)PhotonTrail2X;
            data[index++] = (Byte)PhotonTrail2Y;
            data[index++] = (Byte)PhotonType;
            data[index++] = (Byte)Unknown1;
            data[index++] = (Byte)Unknown2;
            data[index++] = (Byte)Unknown3;
            data[index++] = (Byte)Unknown4;
            data[index++] = (Byte)Unknown5;
            data[index++] = TechBoost;
            data[index++] = Attack.GetByte();
            if(hasStars) data[index++] = Stars;
            return data;
        }

        /// <summary>
        /// Multi-line summary that includes ItemID but leaves out ID, Stars and the five Unknown
        /// fields.
        /// </summary>
        public String GetFormattedText()
        {
            String s = String.Empty;
            s += "ItemID: 0x" + ItemID.ToString("X6") + Environment.NewLine;
            s += "Name: " + Name + Environment.NewLine;
            s += "Model: " + Model + Environment.NewLine;
            s += "Texture: " + Texture + Environment.NewLine;
            s += "TeamPoints: " + TeamPoints + Environment.NewLine;
            s += "Class: " + Class.Value + Environment.NewLine;
            s += "ATPMin: " + ATPMin + Environment.NewLine;
            s += "ATPMax: " + ATPMax + Environment.NewLine;
            s += "ATPReq: " + ATPReq + Environment.NewLine;
            s += "MSTReq: " + MSTReq + Environment.NewLine;
            s += "ATAReq: " + ATAReq + Environment.NewLine;
            s += "MST: " + MST + Environment.NewLine;
            s += "MaxGrind: " + MaxGrind + Environment.NewLine;
            s += "Photon: " + Photon + Environment.NewLine;
            s += "Special: " + Special + Environment.NewLine;
            s += "ATA: " + ATA + Environment.NewLine;
            s += "StatBoost: " + StatBoost + Environment.NewLine;
            s += "Projectile: " + Projectile + Environment.NewLine;
            s += "PhotonTrail1X: " + PhotonTrail1X + Environment.NewLine;
            s += "PhotonTrail1Y: " + PhotonTrail1Y + Environment.NewLine;
            s += "PhotonTrail2X: " + PhotonTrail2X + Environment.NewLine;
            s += "PhotonTrail2Y: " + PhotonTrail2Y + Environment.NewLine;
            s += "PhotonType: " + PhotonType + Environment.NewLine;
            s += "TechBoost: " + TechBoost + Environment.NewLine;
            s += "Attack: " + Attack.Value + Environment.NewLine;
            return s;
        }

        /// <summary>
        /// One comma-separated line: ItemID as six hex digits (for example 0x000102), then Name, ID
        /// and each record field in record order; Stars is not included.
        /// </summary>
        public override string ToString()
        {
            return
                String.Empty +
                "0x" + ItemID.ToString("X6") + C.Comma +
                Name + C.Comma +
                ID + C.Comma +
                Model + C.Comma +
                Texture + C.Comma +
                TeamPoints + C.Comma +
                Class.Value + C.Comma +
                ATPMin + C.Comma +
                ATPMax + C.Comma +
                ATPReq + C.Comma +
                MSTReq + C.Comma +
                ATAReq + C.Comma +
                MST + C.Comma +
                MaxGrind + C.Comma +
                Photon + C.Comma +
                Special + C.Comma +
                ATA + C.Comma +
                StatBoost + C.Comma +
                Projectile + C.Comma +
                PhotonTrail1X + C.Comma +
                PhotonTrail1Y + C.Comma +
                PhotonTrail2X + C.Comma +
                PhotonTrail2Y + C.Comma +
                PhotonType + C.Comma +
                Unknown1 + C.Comma +
                Unknown2 + C.Comma +
                Unknown3 + C.Comma +
                Unknown4 + C.Comma +
                Unknown5 + C.Comma +
                TechBoost + C.Comma +
                Attack.Value;
        }
    }
}
