/*
 * Edits mag feeding tables: 8 groups of 11 entries, each entry holding six signed stat values and
 * two reserved bytes, for 704 bytes in all. MagFeedVM.Set cuts the block into 88-byte groups, each
 * MagFeedGroup cuts its part into 8-byte MagFeedPMT entries, and Get reverses both steps in the
 * same order. Entry names are not part of the data. After loading, RefreshNames gives entry j of
 * every group the j-th string of a shared text table, so the same position carries the same name
 * in all groups.
 */
using System;
using mvvm;
using System.Collections.ObjectModel;
using ItemPMT_Editor.Common;

namespace ItemPMT_Editor.ViewModel.Mag_Feed
{
    public class MagFeedGroup : ViewModelBase
    {
        public static readonly int PMTCount = 11;

        private uint index;
        private ObservableCollection<MagFeedPMT> list;

        public uint Index
        {
            get { return this.index; }
            set { this.index = value; this.OnPropertyChanged("Index"); }
        }
        public ObservableCollection<MagFeedPMT> List
        {
            get { return this.list; }
            set { this.list = value; this.OnPropertyChanged("List"); }
        }

        public MagFeedGroup()
        {
            this.List = new ObservableCollection<MagFeedPMT>();
        }

        /// <summary>
        /// Reads exactly 11 entries, 88 bytes, and shorter input makes Array.Copy throw
        /// ArgumentException. Entries are added to List without clearing it, and MagFeedVM.Set
        /// calls this only on a newly built group.
        /// </summary>
        public void Set(byte[] data)
        {
            int offset = 0;
            for (int i = 0; i < MagFeedGroup.PMTCount; i++)
            {
                byte[] entryData = new byte[MagFeedPMT.Size];
                Array.Copy(data, offset, entryData, 0, entryData.Length);
                offset += entryData.Length;

                MagFeedPMT entry = new MagFeedPMT();
                entry.Set(entryData);
                this.List.Add(entry);
            }
        }
        public byte[] Get()
        {
            int offset = 0;
            int count = this.List.Count;
            // The buffer is always 88 bytes whatever List holds: with fewer than 11 entries the
            // tail stays zero, and a twelfth entry would not fit, so Array.Copy would throw.
            byte[] magFeedData = new byte[MagFeedGroup.PMTCount * MagFeedPMT.Size];

            for (int i = 0; i < count; i++)
            {
                byte[] dat = this.List[i].Get();
                Array.Copy(dat, 0, magFeedData, offset, dat.Length);
                offset += dat.Length;
            }

            return magFeedData;
        }
    }
    /// <summary>
    /// One 8-byte entry whose bytes are each stored as a signed value from -128 to 127.
    /// </summary>
    public class MagFeedPMT : ViewModelBase
    {
        public static readonly int Size = 8;

        private string name;
        private sbyte def;
        private sbyte pow;
        private sbyte dex;
        private sbyte mind;
        private sbyte iq;
        private sbyte sync;
        private sbyte reserved1;
        private sbyte reserved2;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; this.OnPropertyChanged("Name");}
        }
        public sbyte Def
        {
            get { return this.def; }
            set { this.def = value; this.OnPropertyChanged("Def"); }
        }
        public sbyte Pow
        {
            get { return this.pow; }
            set { this.pow = value; this.OnPropertyChanged("Pow"); }
        }
        public sbyte Dex
        {
            get { return this.dex; }
            set { this.dex = value; this.OnPropertyChanged("Dex"); }
        }
        public sbyte Mind
        {
            get { return this.mind; }
            set { this.mind = value; this.OnPropertyChanged("Mind"); }
        }
        public sbyte IQ
        {
            get { return this.iq; }
            set { this.iq = value; this.OnPropertyChanged("IQ"); }
        }
        public sbyte Sync
        {
            get { return this.sync; }
            set { this.sync = value; this.OnPropertyChanged("Sync"); }
        }
        public sbyte Reserved1
        {
            get { return this.reserved1; }
            set { this.reserved1 = value; this.OnPropertyChanged("Reserved1"); }
        }
        public sbyte Reserved2
        {
            get { return this.reserved2; }
            set { this.reserved2 = value; this.OnPropertyChanged("Reserved2"); }
        }

        public MagFeedPMT()
        {
        }

        public void Set(byte[] data)
        {
            int offset = 0;

            // The cast reinterprets the byte, e.g. 0xFE becomes -2; Get casts back, so every byte
            // value survives a round trip.
            this.Def = (sbyte)data[offset++];
            this.Pow = (sbyte)data[offset++];
            this.Dex = (sbyte)data[offset++];
            this.Mind = (sbyte)data[offset++];
            this.IQ = (sbyte)data[offset++];
            this.Sync = (sbyte)data[offset++];
            this.Reserved1 = (sbyte)data[offset++];
            this.Reserved2 = (sbyte)data[offset++];
        }
        public byte[] Get()
        {
            int offset = 0;
            byte[] feedData = new byte[MagFeedPMT.Size];

            feedData[offset++] = (byte)this.Def;
            feedData[offset++] = (byte)this.Pow;
            feedData[offset++] = (byte)this.Dex;
            feedData[offset++] = (byte)this.Mind;
            feedData[offset++] = (byte)this.IQ;
            feedData[offset++] = (byte)this.Sync;
            feedData[offset++] = (byte)this.Reserved1;
            feedData[offset++] = (byte)this.Reserved2;

            return feedData;
        }
        /// <summary>
        /// Lists the six stat values only, leaving out Name and the reserved bytes.
        /// </summary>
        public override string ToString()
        {
            return string.Empty
                + this.Def + C.Comma
                + this.Pow + C.Comma
                + this.Dex + C.Comma
                + this.Mind + C.Comma
                + this.IQ + C.Comma
                + this.Sync;
        }
    }

    public class MagFeedVM : ViewModelBase
    {
        /// <summary>
        /// Here Size counts groups, not bytes: 8 groups of 11 entries of 8 bytes each.
        /// </summary>
        public static readonly int Size = 8;

        private ItemPMT ipmt;
        private ObservableCollection<MagFeedGroup> group;
        private MagFeedGroup selectedGroup;

        public ObservableCollection<MagFeedGroup> Group
        {
            get { return this.group; }
            set { this.group = value; this.OnPropertyChanged("Group"); }
        }
        public MagFeedGroup SelectedGroup
        {
            get { return this.selectedGroup; }
            set { this.selectedGroup = value; this.OnPropertyChanged("SelectedGroup"); }
        }

        public MagFeedVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            this.Group = new ObservableCollection<MagFeedGroup>();
        }

        public void Set(byte[] data)
        {
            this.Group.Clear();
            int offset = 0;

            // Each pass copies 88 bytes, so input shorter than 704 bytes throws, and bytes beyond
            // 704 are ignored.
            for (int i = 0; i < MagFeedVM.Size; i++)
            {
                byte[] groupData = new byte[MagFeedGroup.PMTCount * MagFeedPMT.Size];
                Array.Copy(data, offset, groupData, 0, groupData.Length);
                offset += groupData.Length;

                MagFeedGroup magFeedGroup = new MagFeedGroup();
                // Index records the group's position, 0 to 7.
                magFeedGroup.Index = (uint)i;
                magFeedGroup.Set(groupData);
                this.Group.Add(magFeedGroup);
            }

            // Names are filled only after every group is built, since they come from the shared
            // text table rather than the data.
            this.RefreshNames();
        }
        public byte[] Get()
        {
            int offset = 0;
            // Get needs at least 8 groups, as Set leaves them, and always returns 704 bytes.
            byte[] magFeedData = new byte[MagFeedVM.Size * MagFeedGroup.PMTCount * MagFeedPMT.Size];

            for (int i = 0; i < MagFeedVM.Size; i++)
            {
                byte[] dat = this.Group[i].Get();
                Array.Copy(dat, 0, magFeedData, offset, dat.Length);
                offset += dat.Length;
            }

            return magFeedData;
        }

        public void RefreshNames()
        {
            for (int i = 0; i < this.Group.Count; i++)
            {
                for (int j = 0; j < this.Group[i].List.Count; j++)
                {
                    // Entry j is named from position j of ipmt.pso.Unitxt[1]; when that table is
                    // too short, the entry gets C.out_of_bounds instead of throwing.
                    if (this.ipmt.pso.Unitxt[1].Count > j)
                    {
                        this.Group[i].List[j].Name = this.ipmt.pso.Unitxt[1][j];
                    }
                    else
                    {
                        this.Group[i].List[j].Name = C.out_of_bounds;
                    }
                }
            }
        }
    }
}
