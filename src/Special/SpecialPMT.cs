/*
 * Models one four-byte record as a ushort Special followed by a ushort Amount, read and written in
 * machine byte order. Setting Special refreshes SpecialString from PSOData.SpecialTypeList, and
 * setting ID refreshes Name from ipmt.pso.Unitxt[1], so the display text follows the raw values.
 * Index is not stored in the bytes; it only decides whether ID gets a looked-up name.
 */
using System;
using ItemPMT_Editor.Common;
using mvvm;

namespace ItemPMT_Editor.ViewModel.Special
{
    public class SpecialPMT : ViewModelBase
    {
        #region Fields

        #region Private Fields

        private ItemPMT ipmt;

        private int index;

        private int id;
        private string name;
        private string specialString;
        private byte stars;
        private ushort special;
        private ushort amount;

        #endregion
        #endregion
        #region Properties

        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }

        public int ID
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("ID");
                // A row with Index 0 shows C.None whatever its ID, so Index must be assigned
                // before ID for the name to come out right; SpecialVM.Set does this in its object
                // initializer.
                if (Index == 0)
                {
                    Name = C.None;
                }
                else if (ipmt.pso.Unitxt[1].Count > id)
                {
                    Name = ipmt.pso.Unitxt[1][id];
                }
                else
                {
                    // Reached when ID is at or past the end of Unitxt[1].
                    Name = C.out_of_bounds;
                }
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public string SpecialString
        {
            get { return specialString; }
            set
            {
                specialString = value;
                OnPropertyChanged("SpecialString");
            }
        }

        public byte Stars
        {
            get { return stars; }
            set
            {
                stars = value;
                OnPropertyChanged("Stars");
            }
        }

        public ushort Special
        {
            get { return special; }
            set
            {
                special = value;
                OnPropertyChanged("Special");

                // Special is used directly as a position in SpecialTypeList, so it must lie inside
                // that list.
                SpecialString = PSOData.SpecialTypeList[this.Special];
            }
        }

        public ushort Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                OnPropertyChanged("Amount");
            }
        }

        public static readonly int Size = 4;

        #endregion
        #region Methods

        #region Public Methods

        public SpecialPMT(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            // Assigning 0 runs the setter once, so SpecialString holds entry 0 before any data is
            // read.
            this.Special = 0;
        }

        public void Set(byte[] data)
        {
            int offset = 0;

            // Bytes 0-1 are Special and bytes 2-3 are Amount; Get writes them back in the same
            // order.
            this.Special = BitConverter.ToUInt16(data, offset);
            offset += sizeof(ushort);
            Amount = BitConverter.ToUInt16(data, offset);
            offset += sizeof(ushort);
        }

        public byte[] Get()
        {
            int offset = 0;
            byte[] ret = new byte[Size];

            Array.Copy(BitConverter.GetBytes(this.Special), 0, ret, offset, sizeof(ushort));
            offset += sizeof(ushort);
            Array.Copy(BitConverter.GetBytes(Amount), 0, ret, offset, sizeof(ushort));
            offset += sizeof(ushort);

            return ret;
        }

        #endregion
        #region Private Methods

        #endregion
        #endregion
    }
}
