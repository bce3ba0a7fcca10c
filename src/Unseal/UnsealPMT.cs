/*
 * Models one 4-byte unseal record: a 24-bit item ID stored high byte first, followed by one
 * reserved byte. Index is a list position kept for display only and is not encoded.
 */
using System;

namespace ItemPMT_Editor.ViewModel.Unseal
{
    public class UnsealPMT : mvvm.ViewModelBase
    {
        private uint index;
        private uint itemID;
        private byte reserved;

        public uint Index
        {
            get { return index; }
            set { index = value; OnPropertyChanged("Index"); }
        }
        public uint ItemID
        {
            get { return itemID; }
            set { itemID = value; OnPropertyChanged("ItemID"); }
        }
        public byte Reserved
        {
            get { return reserved; }
            set { reserved = value; OnPropertyChanged("Reserved"); }
        }

        public static readonly int Size = 4;

        public UnsealPMT()
        {

        }

        public void Set(byte[] data)
        {
            int i = 0;
            // The bytes are added onto ItemID, so the result equals the stored ID only when ItemID
            // starts at 0, as it does on a fresh entry. Bytes 01 02 03 give 0x010203.
            ItemID += (uint)(data[i++] << 16);
            ItemID += (uint)(data[i++] << 8);
            ItemID += (uint)(data[i++]);
            Reserved = data[i++];
        }
        public byte[] Get()
        {
            int i = 0;
            byte[] data = new byte[Size];
            // Only the low 24 bits of ItemID are written; any higher byte is dropped.
            data[i++] = (byte)((ItemID >> 16) & 0xFF);
            data[i++] = (byte)((ItemID >> 8) & 0xFF);
            data[i++] = (byte)((ItemID >> 0) & 0xFF);
            data[i++] = Reserved;
            return data;
        }
    }
}
