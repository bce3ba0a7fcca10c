/*
 * Converts a fixed table of GroupCount twelve-byte records into TechUsePMT rows in List, and back
 * again. Set names each row by its position from PSOData.TechniquesList; Get joins the rows in
 * list order and leaves the names out.
 */
using System;
using ItemPMT_Editor.Common;
using mvvm;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Tech_Use
{
    public class TechUseVM : ViewModelBase
    {
        #region Fields

        #region Private Fields

        private ItemPMT ipmt;

        private ObservableCollection<TechUsePMT> list;

        #endregion
        #endregion
        #region Properties

        public ObservableCollection<TechUsePMT> List
        {
            get { return list; }
            set
            {
                list = value;
                OnPropertyChanged("List");
            }
        }

        /// <summary>
        /// The number of rows Set reads every time; Get instead writes however many rows List
        /// holds.
        /// </summary>
        public static readonly int GroupCount = 19;

        #endregion
        #region Methods

        #region Public Methods

        public TechUseVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            List = new ObservableCollection<TechUsePMT>();
        }

        /// <summary>
        /// Expects at least GroupCount * TechUsePMT.Size bytes, which is 19 * 12 = 228. Shorter
        /// input makes Array.Copy throw. The rows replace the ones already in
        /// List.
        /// </summary>
        public void Set(byte[] data)
        {
            List.Clear();
            int offset = 0;

            for (int i = 0; i < GroupCount; i++)
            {
                byte[] pmt = new byte[TechUsePMT.Size];
                Array.Copy(data, offset, pmt, 0, pmt.Length);
                // Bytes after the first 228 are never read.
                offset += pmt.Length;
                TechUsePMT obj = new TechUsePMT();
                // Set runs before the row is added, so List never holds a half-filled row.
                obj.Set(pmt);
                List.Add(obj);

                // Set the name
                if (PSOData.TechniquesList.Count > i)
                {
                    // Row i takes the i-th technique name; if there are fewer than 19 names, the
                    // later rows show C.out_of_bounds.
                    List[i].Name = PSOData.TechniquesList[i];
                }
                else
                {
                    List[i].Name = C.out_of_bounds;
                }
            }
        }

        public byte[] Get()
        {
            int offset = 0;
            int count = List.Count;
            // Twelve bytes per row, so the 19 rows from Set give 228 bytes, the length Set
            // expects.
            byte[] ret = new byte[TechUsePMT.Size * count];

            for (int i = 0; i < count; i++)
            {
                byte[] pmt = List[i].Get();
                Array.Copy(pmt, 0, ret, offset, pmt.Length);
                offset += pmt.Length;
            }

            return ret;
        }

        #endregion
        #endregion
    }
}
