/*
 * Models one six-byte record: two stat bytes followed by two signed 16-bit amounts, read and
 * written in machine byte order. The stat setters fill Stat1String and Stat2String from
 * PSOData.StatBoostList, so bound views show names next to the raw numbers. Set and Get use the
 * same field order, so a record read and written unchanged comes back byte for byte. Index is kept
 * only for display and is not in the bytes.
 */
using System;
using ItemPMT_Editor.Common;
using mvvm;

namespace ItemPMT_Editor.ViewModel.Stat_Boost
{
    public class StatBoostPMT : ViewModelBase
    {
        #region Fields

        #region Private Fields

        private ItemPMT ipmt;

        private uint index;

        private string stat1String;
        private string stat2String;
        private byte stat1;
        private byte stat2;
        private short amount1;
        private short amount2;

        #endregion
        #endregion
        #region Properties

        public uint Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }

        public string Stat1String
        {
            get { return stat1String; }
            set
            {
                stat1String = value;
                OnPropertyChanged("Stat1String");
            }
        }

        public string Stat2String
        {
            get { return stat2String; }
            set
            {
                stat2String = value;
                OnPropertyChanged("Stat2String");
            }
        }

        public byte Stat1
        {
            get { return stat1; }
            set
            {
                stat1 = value;
                OnPropertyChanged("Stat1");

                // The stat byte indexes StatBoostList; a value past its end shows the
                // out-of-bounds text.
                Stat1String = Stat1 < PSOData.StatBoostList.Count ? PSOData.StatBoostList[Stat1] : C.out_of_bounds;
            }
        }

        public byte Stat2
        {
            get { return stat2; }
            set
            {
                stat2 = value;
                OnPropertyChanged("Stat2");

                // Same bounds check as Stat1; a Stat2 of 0 picks the first list entry rather than
                // an empty name.
                Stat2String = Stat2 < PSOData.StatBoostList.Count ? PSOData.StatBoostList[Stat2] : C.out_of_bounds;
            }
        }

        public short Amount1
        {
            get { return amount1; }
            set
            {
                amount1 = value;
                OnPropertyChanged("Amount1");
            }
        }

        public short Amount2
        {
            get { return amount2; }
            set
            {
                amount2 = value;
                OnPropertyChanged("Amount2");
            }
        }

        /// <summary>
        /// Two bytes plus two shorts: 1 + 1 + 2 + 2 = 6.
        /// </summary>
        public static readonly int Size = 6;

        #endregion
        #region Methods

        #region Public Methods

        public StatBoostPMT(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            // Assigning 0 runs both setters, so the name strings are filled before Set is called.
            Stat1 = 0;
            Stat2 = 0;
        }

        public void Set(byte[] data)
        {
            int offset = 0;

            // The stats sit at offsets 0 and 1 and the amounts at offsets 2 and 4; sizeof(ushort)
            // is 2, the same width as the short values read here.
            Stat1 = data[offset++];
            Stat2 = data[offset++];
            Amount1 = BitConverter.ToInt16(data, offset);
            offset += sizeof(ushort);
            Amount2 = BitConverter.ToInt16(data, offset);
            offset += sizeof(ushort);
        }

        public byte[] Get()
        {
            int offset = 0;
            byte[] ret = new byte[Size];

            ret[offset++] = Stat1;
            ret[offset++] = Stat2;
            // Negative amounts keep their two's-complement bytes, so -1 is written as FF FF.
            Array.Copy(BitConverter.GetBytes(Amount1), 0, ret, offset, sizeof(ushort));
            offset += sizeof(ushort);
            Array.Copy(BitConverter.GetBytes(Amount2), 0, ret, offset, sizeof(ushort));
            offset += sizeof(ushort);

            return ret;
        }

        #endregion
        #region Private Methods

        #endregion
        #endregion
    }
}
