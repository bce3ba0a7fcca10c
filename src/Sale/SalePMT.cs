/*
 * Holds one four-byte record as a single float, Divisor, read by Set and written by Get in machine
 * byte order. SaleVM creates one of these per record and fills Index itself, since Index is not
 * part of the bytes.
 */
using ItemPMT_Editor.Common;
using mvvm;
using System;

namespace ItemPMT_Editor.ViewModel.Sale
{
    public class SalePMT : ViewModelBase
    {
        #region Fields

        #region Private Fields

        private uint index;

        private float divisor;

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

        public float Divisor
        {
            get { return divisor; }
            set
            {
                divisor = value;
                OnPropertyChanged("Divisor");
            }
        }

        /// <summary>
        /// Record length in bytes; SaleVM uses it both to step through its input and to size its
        /// output buffers.
        /// </summary>
        public static readonly int Size = 4;

        #endregion
        #region Methods

        #region Public Methods

        public SalePMT()
        {
        }

        public void Set(byte[] data)
        {
            Divisor = BitConverter.ToSingle(data, 0);
        }

        public byte[] Get()
        {
            return BitConverter.GetBytes(Divisor);
        }

        #endregion
        #region Private Methods

        #endregion
        #endregion
    }
}
