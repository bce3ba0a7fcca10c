/*
 * Models one twelve-byte record holding twelve named sbyte values, Humar through Ramarl, plus a
 * Name that is not part of the bytes. Set reads the bytes in a fixed order and adds one to each;
 * Get subtracts one and writes them in the same order, so a record read and written unchanged
 * comes back byte for byte. ToString turns Name and the same twelve values into one
 * comma-separated line.
 */
using ItemPMT_Editor.Common;
using mvvm;

namespace ItemPMT_Editor.ViewModel.Tech_Use
{
    public class TechUsePMT : ViewModelBase
    {
        #region Fields

        #region Private Fields

        /// <summary>
        /// Filled by TechUseVM.Set from PSOData.TechniquesList; ToString uses it, but Get does not.
        /// </summary>
        private string name;

        /// <summary>
        /// Each of the twelve fields holds one record byte plus one, so a 0 here stands for a
        /// stored 0xFF.
        /// </summary>
        private sbyte humar = 0;
        private sbyte hunerwearl = 0;
        private sbyte hucast = 0;
        private sbyte ramar = 0;
        private sbyte racast = 0;
        private sbyte racaseal = 0;
        private sbyte fomarl = 0;
        private sbyte fonewm = 0;
        private sbyte fonewearl = 0;
        private sbyte hucaseal = 0;
        private sbyte fomar = 0;
        private sbyte ramarl = 0;

        #endregion
        #endregion
        #region Properties

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public sbyte Humar
        {
            get { return humar; }
            set
            {
                humar = value;
                OnPropertyChanged("Humar");
            }
        }

        /// <summary>
        /// Backed by the field hunerwearl; the property name is what change notifications report.
        /// </summary>
        public sbyte Hunewearl
        {
            get { return hunerwearl; }
            set
            {
                hunerwearl = value;
                OnPropertyChanged("Hunewearl");
            }
        }

        public sbyte Hucast
        {
            get { return hucast; }
            set
            {
                hucast = value;
                OnPropertyChanged("Hucast");
            }
        }

        public sbyte Ramar
        {
            get { return ramar; }
            set
            {
                ramar = value;
                OnPropertyChanged("Ramar");
            }
        }

        public sbyte Racast
        {
            get { return racast; }
            set
            {
                racast = value;
                OnPropertyChanged("Racast");
            }
        }

        public sbyte Racaseal
        {
            get { return racaseal; }
            set
            {
                racaseal = value;
                OnPropertyChanged("Racaseal");
            }
        }

        public sbyte Fomarl
        {
            get { return fomarl; }
            set
            {
                fomarl = value;
                OnPropertyChanged("Fomarl");
            }
        }

        public sbyte Fonewm
        {
            get { return fonewm; }
            set
            {
                fonewm = value;
                OnPropertyChanged("Fonewm");
            }
        }

        public sbyte Fonewearl
        {
            get { return fonewearl; }
            set
            {
                fonewearl = value;
                OnPropertyChanged("Fonewearl");
            }
        }

        /// <summary>
        /// Tenth byte of the record, after Fonewearl; its place in Set and Get, not its place among
        /// the properties, decides where it goes.
        /// </summary>
        public sbyte Hucaseal
        {
            get { return hucaseal; }
            set
            {
                hucaseal = value;
                OnPropertyChanged("Hucaseal");
            }
        }

        public sbyte Fomar
        {
            get { return fomar; }
            set
            {
                fomar = value;
                OnPropertyChanged("Fomar");
            }
        }

        public sbyte Ramarl
        {
            get { return ramarl; }
            set
            {
                ramarl = value;
                OnPropertyChanged("Ramarl");
            }
        }

        /// <summary>
        /// One byte per value: twelve values, twelve bytes.
        /// </summary>
        public static readonly int Size = 12;

        #endregion
        #region Methods

        #region Public Methods

        /// <summary>
        /// Reads the first twelve bytes of data, so the array must hold at least that many.
        /// </summary>
        public void Set(byte[] data)
        {
            int offset = 0;

            // Byte i goes to the i-th property in this order. The sum wraps in the cast under
            // default unchecked arithmetic, so a stored 0xFF gives 0, a 0 gives 1 and a 127 gives
            // -128.
            Humar = (sbyte)(data[offset++] + 1);
            Hunewearl = (sbyte)(data[offset++] + 1);
            Hucast = (sbyte)(data[offset++] + 1);
            Ramar = (sbyte)(data[offset++] + 1);
            Racast = (sbyte)(data[offset++] + 1);
            Racaseal = (sbyte)(data[offset++] + 1);
            Fomarl = (sbyte)(data[offset++] + 1);
            Fonewm = (sbyte)(data[offset++] + 1);
            Fonewearl = (sbyte)(data[offset++] + 1);
            Hucaseal = (sbyte)(data[offset++] + 1);
            Fomar = (sbyte)(data[offset++] + 1);
            Ramarl = (sbyte)(data[offset++] + 1);
        }

        /// <summary>
        /// The order here must match Set exactly, since the bytes carry no labels.
        /// </summary>
        public byte[] Get()
        {
            int offset = 0;
            byte[] ret = new byte[Size];

            // Subtracting one reverses Set: 0 becomes 0xFF and -128 becomes 127, so every stored
            // byte round-trips.
            ret[offset++] = (byte)(Humar - 1);
            ret[offset++] = (byte)(Hunewearl - 1);
            ret[offset++] = (byte)(Hucast - 1);
            ret[offset++] = (byte)(Ramar - 1);
            ret[offset++] = (byte)(Racast - 1);
            ret[offset++] = (byte)(Racaseal - 1);
            ret[offset++] = (byte)(Fomarl - 1);
            ret[offset++] = (byte)(Fonewm - 1);
            ret[offset++] = (byte)(Fonewearl - 1);
            ret[offset++] = (byte)(Hucaseal - 1);
            ret[offset++] = (byte)(Fomar - 1);
            ret[offset++] = (byte)(Ramarl - 1);

            return ret;
        }

        public override string ToString()
        {
            // Name comes first, then the twelve values in the same order as the bytes, each shown
            // as a signed number; a null Name adds nothing to the text.
            return string.Empty +
                Name + C.Comma +
                Humar + C.Comma +
                Hunewearl + C.Comma +
                Hucast + C.Comma +
                Ramar + C.Comma +
                Racast + C.Comma +
                Racaseal + C.Comma +
                Fomarl + C.Comma +
                Fonewm + C.Comma +
                Fonewearl + C.Comma +
                Hucaseal + C.Comma +
                Fomar + C.Comma +
                Ramarl;
        }

        #endregion
        #region Private Methods


        #endregion
        #endregion
    }
}
