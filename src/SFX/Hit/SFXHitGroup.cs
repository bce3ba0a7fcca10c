/*
 * Holds one named group of hit sound entries, a fixed count of Size1 + Size2 = 118 four-byte
 * values, and converts the group to and from its 472-byte block.
 */
using mvvm;
using System.Collections.ObjectModel;
using System;

namespace ItemPMT_Editor.ViewModel.SFX.Hit
{
    public class SFXHitGroup : ViewModelBase
    {
        /// <summary>
        /// Both sizes are entry counts, not byte lengths; only their sum of 118 is used here.
        /// </summary>
        public static readonly int Size1 = 0x6A;
        public static readonly int Size2 = 0xC;

        private string name;
        private ObservableCollection<SFXHitPMT> list;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; OnPropertyChanged("Name"); }
        }

        public ObservableCollection<SFXHitPMT> List
        {
            get { return this.list; }
            set { this.list = value; OnPropertyChanged("List"); }
        }

        public SFXHitGroup()
        {
            this.List = new ObservableCollection<SFXHitPMT>();
        }

        public void Set(byte[] data)
        {
            int offset = 0;
            // Adds to List without clearing it; data must hold at least 118 × 4 = 472 bytes.
            for (int i = 0; i < Size1 + Size2; i++)
            {
                SFXHitPMT gr = new SFXHitPMT();
                gr.SFX = BitConverter.ToUInt32(data, offset); offset += 4;
                this.List.Add(gr);
            }
        }

        public byte[] Get()
        {
            int offset = 0;
            // The list must hold at least 118 entries, and only the first 118 are written.
            byte[] data = new byte[SFXHitPMT.Size * (Size1 + Size2)];
            for (int i = 0; i < Size1 + Size2; i++)
            {
                Array.Copy(BitConverter.GetBytes(List[i].SFX), 0, data, offset, 4); offset += 4;
            }
            return data;
        }
    }
}
