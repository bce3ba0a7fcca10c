/*
 * Holds one 4-byte ranged special record: a weapon ID stored high byte first, then a range byte
 * and a type byte. Name is kept in step with the weapon ID through the owning ItemPMT.
 */
using ItemPMT_Editor.Common;
using mvvm;
using System;

namespace ItemPMT_Editor.ViewModel.Ranged_Special
{
    public class RangedSpecialPMT : ViewModelBase
    {
        /// <summary>
        /// 2-byte weapon ID + 1 range byte + 1 type byte.
        /// </summary>
        public static readonly int Size = 0x04;

        private ItemPMT ipmt;

        private uint index;
        private string name;
        private ushort weaponID;
        private byte range;
        private byte type;

        public uint Index
        {
            get { return index; }
            set { this.index = value; OnPropertyChanged("Index"); }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; OnPropertyChanged("Name"); }
        }

        public ushort WeaponID
        {
            get { return this.weaponID; }
            set
            {
                this.weaponID = value; OnPropertyChanged("WeaponID");
                // An ID whose low byte is 0xFF is looked up with that byte cleared, so 0x01FF is
                // named as item 0x0100, while 0x0105 is named as itself.
                if ((WeaponID & 0xFF) == 0xFF)
                    Name = ipmt.GetItemName(WeaponID & 0xFF00u);
                else
                    Name = ipmt.GetItemName(WeaponID);
            }
        }

        public byte Range
        {
            get { return this.range; }
            set { this.range = value; OnPropertyChanged("Range"); }
        }

        public byte Type
        {
            get { return this.type; }
            set { this.type = value; OnPropertyChanged("Type"); }
        }

        public RangedSpecialPMT(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            // This assignment runs the name lookup, which is why ipmt is stored first.
            WeaponID = 0;
        }


        public void Set(byte[] data)
        {
            int i = 0;
            ushort id = 0;
            // High byte first, so the bytes 0x01 0x05 give 0x0105.
            id += (ushort)(data[i++] << 8);
            id += (data[i++]);
            WeaponID = id;
            Range = data[i++];
            Type = data[i++];
        }

        public byte[] Get()
        {
            int i = 0;
            byte[] data = new byte[Size];
            
            // Writes the ID high byte first, matching Set.
            data[i++] = (byte)((WeaponID) >> 8);
            data[i++] = (byte)(WeaponID & 0xFF);
            data[i++] = Range;
            data[i++] = Type;

            return data;
        }
    }
}
