/*
 * Edits two blocks of floats: a table of GroupCount four-byte records kept as SalePMT rows in
 * List, and a separate 16-byte block of four floats held in Armor, Shield, Unit and Mag. SetWeapon
 * and GetWeapon convert the table, while Set and Get convert the four-float block, and the two
 * pairs share no state. Each Get call rebuilds its bytes from the current property values, so
 * edits made through bindings are written out with no further step.
 */
using System;
using ItemPMT_Editor.Common;
using mvvm;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Sale
{
    public class SaleVM : ViewModelBase
    {
        #region Fields

        #region Private Fields

        private ItemPMT ipmt;

        private ObservableCollection<SalePMT> list;
        private float armor;
        private float shield;
        private float unit;
        private float mag;

        #endregion
        #endregion
        #region Properties

        public ObservableCollection<SalePMT> List
        {
            get { return list; }
            set
            {
                list = value;
                OnPropertyChanged("List");
            }
        }

        public float Armor
        {
            get { return armor; }
            set
            {
                armor = value;
                OnPropertyChanged("Armor");
            }
        }

        public float Shield
        {
            get { return shield; }
            set
            {
                shield = value;
                OnPropertyChanged("Shield");
            }
        }

        public float Unit
        {
            get { return unit; }
            set
            {
                unit = value;
                OnPropertyChanged("Unit");
            }
        }

        public float Mag
        {
            get { return mag; }
            set
            {
                mag = value;
                OnPropertyChanged("Mag");
            }
        }

        /// <summary>
        /// Fixed number of records in the table; SetWeapon and GetWeapon both loop exactly this
        /// many times.
        /// </summary>
        public static readonly int GroupCount = 165;

        #endregion
        #region Methods

        #region Public Methods

        public SaleVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            List = new ObservableCollection<SalePMT>();
        }

        /// <summary>
        /// Expects at least GroupCount * 4 bytes, which is 165 * 4 = 660. A second call replaces the
        /// rows.
        /// </summary>
        public void SetWeapon(byte[] data)
        {
            List.Clear();
            int offset = 0;

            for (int i = 0; i < GroupCount; i++)
            {
                byte[] pmt = new byte[SalePMT.Size];
                Array.Copy(data, offset, pmt, 0, pmt.Length);
                offset += pmt.Length;
                SalePMT obj = new SalePMT();
                // Index is i shifted left eight bits, so row 3 gets 768 and row 164 gets 41984;
                // GetWeapon does not write this value back.
                obj.Index = (uint)(i << 8);
                obj.Set(pmt);
                List.Add(obj);
            }
        }

        /// <summary>
        /// Reads four floats from offsets 0, 4, 8 and 12, so data needs at least 16 bytes; anything
        /// after that is ignored.
        /// </summary>
        public void Set(byte[] data)
        {
            int offset = 0;

            Armor = BitConverter.ToSingle(data, offset);
            offset += sizeof(float);
            Shield = BitConverter.ToSingle(data, offset);
            offset += sizeof(float);
            Unit = BitConverter.ToSingle(data, offset);
            offset += sizeof(float);
            Mag = BitConverter.ToSingle(data, offset);
            offset += sizeof(float);
        }

        /// <summary>
        /// Writes the Divisor of the first GroupCount rows back to back, 660 bytes in all; List
        /// must hold at least that many rows, as it does after SetWeapon.
        /// </summary>
        public byte[] GetWeapon()
        {
            int offset = 0;
            byte[] ret = new byte[GroupCount * SalePMT.Size];

            for (int i = 0; i < GroupCount; i++)
            {
                byte[] pmt = List[i].Get();
                Array.Copy(pmt, 0, ret, offset, pmt.Length);
                offset += pmt.Length;
            }

            return ret;
        }

        public byte[] Get()
        {
            int offset = 0;
            // SalePMT.Size * 4 gives 16 bytes, which is room for the four floats and equals 4 *
            // sizeof(float).
            byte[] ret = new byte[SalePMT.Size * 4];

            Array.Copy(BitConverter.GetBytes(Armor), 0, ret, offset, sizeof(float));
            offset += sizeof(float);
            Array.Copy(BitConverter.GetBytes(Shield), 0, ret, offset, sizeof(float));
            offset += sizeof(float);
            Array.Copy(BitConverter.GetBytes(Unit), 0, ret, offset, sizeof(float));
            offset += sizeof(float);
            Array.Copy(BitConverter.GetBytes(Mag), 0, ret, offset, sizeof(float));
            offset += sizeof(float);

            return ret;
        }

        #endregion
        #region Private Methods

        #endregion
        #endregion
    }
}
