/*
 * Holds the weapon range table and converts it to and from bytes. Set reads exactly GroupCount
 * records of 20 bytes each, so data must hold at least 4920 bytes. Get writes however many records
 * the list holds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Weapon_Range
{
    public class WeaponRangeVM : mvvm.ViewModelBase
    {
        private ItemPMT ipmt;

        private ObservableCollection<WeaponRangePMT> list;

        public ObservableCollection<WeaponRangePMT> List
        {
            get { return list; }
            set { list = value; OnPropertyChanged("List"); }
        }

        public static readonly int GroupCount = 246;

        public WeaponRangeVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            List = new ObservableCollection<WeaponRangePMT>();
        }

        public void Set(byte[] data)
        {
            // Array.Copy throws once the source runs out, so a shorter block stops Set partway
            // with the list partly rebuilt.
            List.Clear();
            int i = 0;
            for (int x = 0; x < GroupCount; x++)
            {
                byte[] subdata = new byte[WeaponRangePMT.Size];
                Array.Copy(data, i, subdata, 0, subdata.Length);
                i += subdata.Length;

                WeaponRangePMT temp = new WeaponRangePMT();
                // Index is the position shifted left by 8: the second record gets 256, and the
                // last, at position 245, gets 62720.
                temp.Index = (uint)(x << 8);
                temp.Set(subdata);
                List.Add(temp);
            }
        }
        public byte[] Get()
        {
            int i = 0;
            int count = List.Count;
            byte[] data = new byte[WeaponRangePMT.Size * count];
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
