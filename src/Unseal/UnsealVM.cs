/*
 * Holds the list of unseal records and converts it to and from one packed byte block. Set clears
 * the list and rebuilds it from 4-byte slices, numbering Index by position. Get concatenates each
 * entry's bytes in list order.
 */
using ItemPMT_Editor.Common;
using ItemPMT_Editor.ViewModel.Weapon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Unseal
{
    public class UnsealVM : mvvm.ViewModelBase
    {
        private ItemPMT ipmt;

        private ObservableCollection<UnsealPMT> list;

        public ObservableCollection<UnsealPMT> List
        {
            get { return list; }
            set { list = value; OnPropertyChanged("List"); }
        }

        public UnsealVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            List = new ObservableCollection<UnsealPMT>();
        }

        public void Set(byte[] data)
        {
            this.List.Clear();
            // Leftover bytes beyond a multiple of 4 are ignored: 10 bytes give two entries.
            int count = data.Length / UnsealPMT.Size;
            int i = 0;
            for (int x = 0; x < count; x++)
            {
                byte[] subdata = new byte[UnsealPMT.Size];
                Array.Copy(data, i, subdata, 0, subdata.Length);
                i += subdata.Length;

                // Each slice goes to a new entry, so UnsealPMT.Set starts from an ItemID of 0.
                UnsealPMT temp = new UnsealPMT { Index = (uint)x };
                temp.Set(subdata);
                this.List.Add(temp);
            }
        }
        public byte[] Get()
        {
            int i = 0;
            int count = List.Count;
            byte[] data = new byte[UnsealPMT.Size * count];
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
