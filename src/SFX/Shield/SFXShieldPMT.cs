/*
 * Holds one 8-byte shield sound record, a sound value and a pitch, and names the row through the
 * owning ItemPMT whenever its Index is assigned.
 */
using mvvm;
using System;

namespace ItemPMT_Editor.ViewModel.SFX.Shield
{
    public class SFXShieldPMT : ViewModelBase
    {
        /// <summary>
        /// A 4-byte sound value + a 4-byte pitch.
        /// </summary>
        public static readonly int Size = 8;

        private ItemPMT ipmt;
        private uint index;
        private string name;
        private uint shield;
        private int sPitch;

        public uint Index
        {
            get { return this.index; }
            set
            {
                this.index = value;
                OnPropertyChanged("Index");
                // The index is used as an item ID, so this lookup needs ipmt, which the
                // constructor sets.
                Name = ipmt.GetItemName(Index);
            }
        }
        public string Name
        {
            get { return this.name; }
            set { this.name = value; OnPropertyChanged("Name"); }
        }

        public uint Shield
        {
            get { return this.shield; }
            set { this.shield = value; OnPropertyChanged("Shield"); }
        }

        public int SPitch
        {
            get { return this.sPitch; }
            set { this.sPitch = value; OnPropertyChanged("SPitch"); }
        }

        public SFXShieldPMT(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
        }

        /// <summary>
        /// Index and Name are not part of the record; data must hold at least 8 bytes.
        /// </summary>
        public void Set(byte[] data)
        {
            int offset = 0;
            Shield = BitConverter.ToUInt32(data, offset);       offset += 4;
            SPitch = BitConverter.ToInt32(data, offset);        offset += 4;
        }

        public byte[] Get()
        {
            int offset = 0;
            byte[] data = new byte[Size];

            Array.Copy(BitConverter.GetBytes(this.Shield),    0, data, offset, 4);    offset += 4;
            Array.Copy(BitConverter.GetBytes(SPitch),    0, data, offset, 4);    offset += 4;

            return data;
        }
    }
}
