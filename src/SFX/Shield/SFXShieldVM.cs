/*
 * Keeps the shield sound table as a list of SFXShieldPMT rows and converts it to and from a block
 * of 8-byte records. Each row's Index is an item ID computed from its position, and assigning it
 * also gives the row its name.
 */
using System;
using System.Collections.ObjectModel;
using mvvm;

namespace ItemPMT_Editor.ViewModel.SFX.Shield
{
    public class SFXShieldVM : ViewModelBase
    {
        private ItemPMT ipmt;
        private ObservableCollection<SFXShieldPMT> list;

        public ObservableCollection<SFXShieldPMT> List
        {
            get { return this.list; }
            set { this.list = value; OnPropertyChanged("List"); }
        }

        public SFXShieldVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            this.List = new ObservableCollection<SFXShieldPMT>();
        }

        public void RefreshNames()
        {
            for (int i = 0; i < List.Count; i++)
            {
                // Reassigning the same IDs re-runs each row's name lookup.
                List[i].Index = 0x010200u + (uint)i;
            }
        }

        /// <summary>
        /// Any partial record at the end is ignored; the rows replace the ones already loaded.
        /// </summary>
        public void Set(byte[] data)
        {
            this.List.Clear();
            int groups = data.Length / SFXShieldPMT.Size;
            int offset = 0;
            for (int i = 0; i < groups; i++)
            {
                byte[] buffer = new byte[SFXShieldPMT.Size];
                Array.Copy(data, offset, buffer, 0, buffer.Length);
                offset += buffer.Length;

                SFXShieldPMT gr = new SFXShieldPMT(ipmt);
                // Row i gets ID 0x010200 + i, so row 3 gets 0x010203; this is set before the
                // record is read.
                gr.Index = 0x010200u + (uint)i;
                gr.Set(buffer);
                this.List.Add(gr);
            }
        }

        public byte[] Get()
        {
            int offset = 0;
            int groups = List.Count;
            // 8 bytes per row, written in list order.
            byte[] data = new byte[SFXShieldPMT.Size * groups];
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
