/*
 * Keeps the weapon sound table as a list of SFXWeaponPMT rows and converts it to and from a block
 * of 32-byte records. Set replaces the list, and Get writes the rows back in list order.
 */
using System;
using System.Collections.ObjectModel;
using mvvm;

namespace ItemPMT_Editor.ViewModel.SFX.Weapon
{
    public class SFXWeaponVM : ViewModelBase
    {
        /// <summary>
        /// Not used by Set or Get, which take the row count from the data length and from the list.
        /// </summary>
        public static readonly int GroupCount = 0xED;

        private ItemPMT ipmt;
        private ObservableCollection<SFXWeaponPMT> list;

        public ObservableCollection<SFXWeaponPMT> List
        {
            get { return this.list; }
            set { this.list = value; OnPropertyChanged("List"); }
        }

        public SFXWeaponVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            this.List = new ObservableCollection<SFXWeaponPMT>();
        }

        /// <summary>
        /// Trailing bytes that do not fill a whole record are dropped, and the rows replace the
        /// ones already loaded.
        /// </summary>
        public void Set(byte[] data)
        {
            this.List.Clear();
            int groups = data.Length / SFXWeaponPMT.Size;
            int offset = 0;
            for (int i = 0; i < groups; i++)
            {
                byte[] buffer = new byte[SFXWeaponPMT.Size];
                Array.Copy(data, offset, buffer, 0, buffer.Length);
                offset += buffer.Length;

                SFXWeaponPMT gr = new SFXWeaponPMT();
                // Row i is labelled with i shifted left by 8, so row 2 gets 0x200.
                gr.Index = (uint)(i << 8);
                gr.Set(buffer);
                this.List.Add(gr);
            }
        }

        public byte[] Get()
        {
            int offset = 0;
            int groups = List.Count;
            // 32 bytes per row, so 237 rows give 7584 bytes.
            byte[] data = new byte[SFXWeaponPMT.Size * groups];
            for (int i = 0; i < groups; i++)
            {
                byte[] buffer = List[i].Get();
                Array.Copy(buffer, 0, data, offset, buffer.Length);
                offset += buffer.Length;
            }
            return data;
        }
    }
}
