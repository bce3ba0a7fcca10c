/*
 * Holds one unwrap group: an item ID with its resolved name and a list of weighted entries. Set
 * appends 4-byte entries from a byte block, and Get writes them back in list order. Total is the
 * sum of the entries' Chance values and is recomputed by GetTotal. The entries' Chance setter also
 * calls GetTotal on whichever group the unwrap view model has selected.
 */
using ItemPMT_Editor.Common;
using ItemPMT_Editor.ViewModel.Weapon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Unwrap
{
    public class UnwrapGroup : mvvm.ViewModelBase
    {
        private ItemPMT ipmt;

        private uint id;
        private string name;

        private ObservableCollection<UnwrapPMT> list;
        private int total;

        public uint ID
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("ID");
                // Every ID assignment, even one that repeats the current value, resolves Name
                // again through ipmt; RefreshNames relies on this.
                this.Name = ipmt.GetItemName(ID);
            }
        }
        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }
        public ObservableCollection<UnwrapPMT> List
        {
            get { return list; }
            set { list = value; OnPropertyChanged("List"); }
        }
        public int Total
        {
            get { return total; }
            set { total = value; OnPropertyChanged("Total"); }
        }

        public UnwrapGroup(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            List = new ObservableCollection<UnwrapPMT>();
        }

        /// <summary>
        /// The sum is an int, so the total can exceed 255: three entries of 100 give 300.
        /// </summary>
        public void GetTotal()
        {
            this.Total = 0;
            for (int x = 0; x < List.Count; x++)
            {
                this.Total += List[x].Chance;
            }
        }

        /// <summary>
        /// Sets each entry's Index to its position, starting at 0.
        /// </summary>
        public void ReIndex()
        {
            for (int x = 0; x < List.Count; x++)
            {
                List[x].Index = (uint)x;
            }
        }

        public void Set(byte[] data)
        {
            // Entries are appended without clearing List, and a trailing partial record is
            // dropped.
            int count = data.Length / UnwrapPMT.Size;
            int i = 0;
            for (int x = 0; x < count; x++)
            {
                byte[] subdata = new byte[UnwrapPMT.Size];
                Array.Copy(data, i, subdata, 0, subdata.Length);
                i += subdata.Length;

                UnwrapPMT temp = new UnwrapPMT(ipmt);
                temp.Index = (uint)x;
                temp.Set(subdata);
                this.List.Add(temp);
            }
        }
        public byte[] Get()
        {
            int i = 0;
            int count = List.Count;
            byte[] data = new byte[UnwrapPMT.Size * count];
            for (int x = 0; x < count; x++)
            {
                byte[] temp = List[x].Get();
                Array.Copy(temp, 0, data, i, temp.Length);
                i += temp.Length;
            }
            return data;
        }
    }
}
