/*
 * Converts a block of six-byte records into StatBoostPMT rows held in List, and back again. Set
 * clears List, cuts the input into whole records and numbers each row by its position; Get joins
 * the rows in list order into one array. CBList is the same collection object as
 * PSOData.StatBoostList, the list the rows use to look up their stat names.
 */
using System;
using ItemPMT_Editor.Common;
using mvvm;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Stat_Boost
{
    public class StatBoostVM : ViewModelBase
    {
        #region Fields

        #region Private Fields

        private ItemPMT ipmt;

        private ObservableCollection<StatBoostPMT> list;

        private StatBoostPMT selectedRow;

        private ObservableCollection<string> cbList;

        #endregion
        #endregion
        #region Properties

        public ObservableCollection<StatBoostPMT> List
        {
            get { return list; }
            set
            {
                list = value;
                OnPropertyChanged("List");
            }
        }

        public StatBoostPMT SelectedRow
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

        public StatBoostVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            List = new ObservableCollection<StatBoostPMT>();
            CBList = PSOData.StatBoostList;
            CAddEntry = new Command(FAddEntry, false);
            CDeleteEntry = new Command(FDeleteEntry, false);
        }

        public void Set(byte[] data)
        {
            // Clearing first makes a second Set replace the rows instead of appending to them.
            List.Clear();
            // Trailing bytes short of a full record are ignored: 20 bytes give 3 rows and 2
            // leftover bytes.
            int size = data.Length / StatBoostPMT.Size;
            int offset = 0;

            for (int i = 0; i < size; i++)
            {
                byte[] pmt = new byte[StatBoostPMT.Size];
                Array.Copy(data, offset, pmt, 0, pmt.Length);
                offset += pmt.Length;
                StatBoostPMT obj = new StatBoostPMT(ipmt);

                // Index is the row's 0-based position in the input, and Get does not write it
                // back.
                obj.Index = (uint)i;
                obj.Set(pmt);

                List.Add(obj);
            }
        }

        public byte[] Get()
        {
            int offset = 0;
            int count = List.Count;
            // Six bytes per row, so 3 rows give 18 bytes; an empty List gives an empty array.
            byte[] ret = new byte[StatBoostPMT.Size * count];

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
