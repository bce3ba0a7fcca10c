/*
 * Splits a flat byte block into fixed-size ArmorPMT records and numbers each with an item ID
 * counted up from the group's Index. Get packs the records back in list order. Index has to be set
 * before Set or ReIndex, since both take the IDs from it.
 */
using System;
using ItemPMT_Editor.Common;
using mvvm;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Armor
{
    public class ArmorGroup : ViewModelBase
    {
        private ItemPMT ipmt;
        private uint index;
        private ObservableCollection<ArmorPMT> list;

        public uint Index
        {
            get { return this.index; }
            set { this.index = value; this.OnPropertyChanged("Index"); }
        }
        public ObservableCollection<ArmorPMT> List
        {
            get { return this.list; }
            set { this.list = value; this.OnPropertyChanged("List"); }
        }

        public ArmorGroup(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            this.List = new ObservableCollection<ArmorPMT>();
        }

        /// <summary>
        /// Renumbers the entries so their IDs run consecutively from Index again after the list
        /// changes; e.g. Index 0x010200 gives the third entry 0x010202.
        /// </summary>
        public void ReIndex()
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                // The sum is computed in long and then truncated to uint, so it wraps instead of
                // throwing.
                this.List[i].ItemID = (uint)(this.Index + i);
            }
        }

        public void Set(byte[] data)
        {
            this.List.Clear();
            int offset = 0;
            // Integer division drops a trailing partial record, and an empty array leaves the list
            // empty.
            int count = data.Length / ArmorPMT.Size;

            for (int i = 0; i < count; i++)
            {
                byte[] entryData = new byte[ArmorPMT.Size];
                Array.Copy(data, offset, entryData, 0, entryData.Length);
                offset += entryData.Length;

                ArmorPMT entry = new ArmorPMT(this.ipmt);
                entry.ItemID = (uint)(this.Index + i);
                entry.Set(entryData, false);
                this.List.Add(entry);
            }
        }
        public byte[] Get()
        {
            int offset = 0;
            int count = this.List.Count;
            // The buffer is sized at ArmorPMT.Size bytes per entry and filled in list order, so
            // the output follows the current list order rather than the IDs.
            byte[] armorData = new byte[ArmorPMT.Size * count];

            for (int i = 0; i < count; i++)
            {
                byte[] dat = this.List[i].Get(false);
                Array.Copy(dat, 0, armorData, offset, dat.Length);
                offset += dat.Length;
            }

            return armorData;
        }
    }
}
