/*
 * Models one 4-byte unwrap entry: a 24-bit item ID stored high byte first and a one-byte Chance.
 * Setting ItemID resolves Name through ipmt. Setting Chance refreshes the Total of the group
 * selected in UnwrapVM.
 */
using System;

namespace ItemPMT_Editor.ViewModel.Unwrap
{
    public class UnwrapPMT : mvvm.ViewModelBase
    {
        private ItemPMT ipmt;

        private uint index;
        private string name;
        private uint itemID;
        private byte chance;

        public uint Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }
        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }
        public uint ItemID
        {
            get { return itemID; }
            set
            {
                itemID = value;
                OnPropertyChanged("ItemID");
                Name = ipmt.GetItemName(ItemID);
            }
        }
        public byte Chance
        {
            get { return chance; }
            set
            {
                chance = value;
                OnPropertyChanged("Chance");
                // The total recomputed is that of UnwrapVM.SelectedGroup; when no group is
                // selected, nothing is recomputed.
                if (ipmt.UnwrapVM.SelectedGroup != null)
                {
                    ipmt.UnwrapVM.SelectedGroup.GetTotal();
                }
            }
        }

        public static readonly int Size = 4;

        public UnwrapPMT(ItemPMT ipmt)
        {
            // ipmt is stored first because the ItemID setter on the next line uses it.
            this.ipmt = ipmt;

            ItemID = 0x000000;
        }

        public void Set(byte[] data)
        {
            int i = 0;
            uint id = 0;

            // Bytes 01 02 03 50 give an ItemID of 0x010203 and a Chance of 0x50.
            id += (UInt32)data[i++] << 16;
            id += (UInt32)data[i++] << 8;
            id += (UInt32)data[i++];
            ItemID = id;

            Chance = data[i++];
        }

        public byte[] Get()
        {
            int i = 0;
            byte[] data = new byte[Size];

            // Only the low 24 bits of ItemID are written; the fourth byte holds Chance.
            data[i++] = (byte)((ItemID >> 16) & 0xFF);
            data[i++] = (byte)((ItemID >> 8) & 0xFF);
            data[i++] = (byte)((ItemID >> 0) & 0xFF);

            data[i++] = Chance;

            return data;
        }
    }
}
