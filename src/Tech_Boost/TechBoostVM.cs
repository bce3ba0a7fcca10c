/*
 * Converts a block of 24-byte records into TechBoostPMT rows in List and back, and builds CBList
 * as the list of technique choices. Set clears List, cuts the input into whole records and numbers
 * each row by its position; Get joins the rows in list order. CBList is laid out so that a
 * choice's position equals the Tech value it stands for, matching the Tech setters of
 * TechBoostPMT.
 */
using System;
using ItemPMT_Editor.Common;
using mvvm;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Tech_Boost
{
    public class TechBoostVM : ViewModelBase
    {
        #region Fields

        #region Private Fields

        private ItemPMT ipmt;

        private ObservableCollection<TechBoostPMT> list;

        private TechBoostPMT selectedRow;

        private ObservableCollection<string> cbList;

        #endregion
        #endregion
        #region Properties

        public ObservableCollection<TechBoostPMT> List
        {
            get { return list; }
            set
            {
                list = value;
                OnPropertyChanged("List");
            }
        }

        public TechBoostPMT SelectedRow
        {
            get { return selectedRow; }
            set
            {
                selectedRow = value;
                OnPropertyChanged("SelectedRow");
                SelectedRowChanged();
            }
        }

        public ObservableCollection<string> CBList
        {
            get { return cbList; }
            set
            {
                cbList = value;
                OnPropertyChanged("CBList");
            }
        }

        #region Commands

        public Command CAddEntry { get; set; }

        #endregion

        #endregion
        #region Methods

        #region Public Methods

        public TechBoostVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            List = new ObservableCollection<TechBoostPMT>();
            // A new collection, so adding entries here leaves PSOData.TechniquesList unchanged.
            CBList = new ObservableCollection<string>();

            // C.None goes first so that position 0 lines up with Tech 0; position k then names
            // TechniquesList[k - 1], as in TechBoostPMT.
            CBList.Add(C.None);
            // The number of choices comes from Unitxt[5]. Names are taken from TechniquesList and
            // filled in as out of bounds where that list is shorter.
            for (int i = 0; i < ipmt.pso.Unitxt[5].Count; i++)
            {
                if (PSOData.TechniquesList.Count > i)
                {
                    CBList.Add(PSOData.TechniquesList[i]);
                }
                else
                {
                    CBList.Add(C.out_of_bounds);
                }
            }

            CAddEntry = new Command(FAddEntry, false);
            CDeleteEntry = new Command(FDeleteEntry, false);
        }

        public void Set(byte[] data)
        {
            // Clearing first makes a repeated Set replace the rows instead of appending to them.
            List.Clear();
            // Only whole records count: 50 bytes give 2 rows, and the 2 leftover bytes are
            // dropped.
            int size = data.Length / TechBoostPMT.Size;
            int offset = 0;

            for (int i = 0; i < size; i++)
            {
                byte[] pmt = new byte[TechBoostPMT.Size];
                Array.Copy(data, offset, pmt, 0, pmt.Length);
                offset += pmt.Length;
                TechBoostPMT obj = new TechBoostPMT(ipmt);

                // Index is the 0-based position of the record in the input, and Get does not write
                // it back.
                obj.Index = (uint)i;
                obj.Set(pmt);

                List.Add(obj);
            }
        }

        public byte[] Get()
        {
            int offset = 0;
            int count = List.Count;
            // 24 bytes per row, so 2 rows give 48; an empty List yields an empty array.
            byte[] ret = new byte[TechBoostPMT.Size * count];

            for (int i = 0; i < count; i++)
            {
                byte[] pmt = List[i].Get();
                Array.Copy(pmt, 0, ret, offset, pmt.Length);
                offset += pmt.Length;
            }

            return ret;
        }

        #endregion
        #region Private Methods

        private void FAddEntry(object o)
        {
        }

        public Command CDeleteEntry { get; set; }

        private void FDeleteEntry(object o)
        {
        }

        private void SelectedRowChanged()
        {
        }

        #endregion

        #endregion
    }
}
