/*
 * Turns a block of four-byte records into a list of SpecialPMT rows and back again. Set slices the
 * input, numbers each row by its position and gives it an ID that starts just below
 * ipmt.MaxWeapon; Get concatenates the rows in list order. ShiftIDs moves a range of IDs, and each
 * change re-runs the ID setter, which looks the name up again. CBList is the same collection
 * object as PSOData.SpecialTypeList.
 */
using ItemPMT_Editor.Common;
using mvvm;
using System.Collections.ObjectModel;
using System;

namespace ItemPMT_Editor.ViewModel.Special
{
    public class SpecialVM : ViewModelBase
    {
        #region Fields

        #region Private Fields

        private ItemPMT ipmt;

        private ObservableCollection<SpecialPMT> list;

        private SpecialPMT selectedRow;

        private ObservableCollection<string> cbList;

        #endregion
        #endregion
        #region Properties

        public ObservableCollection<SpecialPMT> List
        {
            get { return list; }
            set
            {
                list = value;
                OnPropertyChanged("List");
            }
        }

        public SpecialPMT SelectedRow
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

        #endregion
        #region Methods

        #region Public Methods

        public SpecialVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            List = new ObservableCollection<SpecialPMT>();
            CBList = PSOData.SpecialTypeList;
            CAddEntry = new Command(FAddEntry, false);
            CDeleteEntry = new Command(FDeleteEntry, false);
        }

        #region Commands

        public Command CAddEntry { get; set; }

        public Command CDeleteEntry { get; set; }

        #endregion

        /// <summary>
        /// Adds offset to each ID at or above id. For example, ShiftIDs(120, 2) turns 120 into 122
        /// and leaves 119 alone; a negative offset moves IDs down.
        /// </summary>
        public void ShiftIDs(int id, int offset)
        {
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].ID >= id)
                {
                    List[i].ID += offset;
                }
            }
        }

        public void Set(byte[] data)
        {
            List.Clear();
            // Row i gets ID MaxWeapon - 1 + i. With MaxWeapon 100, row 0 gets 99 and row 1 gets
            // 100, though row 0 still shows C.None because its Index is 0.
            int id = ipmt.MaxWeapon - 1;
            // Only whole records count: 10 bytes give 2 rows, and the last 2 bytes are dropped.
            int size = data.Length / SpecialPMT.Size;
            int offset = 0;

            for (int i = 0; i < size; i++)
            {
                byte[] pmt = new byte[SpecialPMT.Size];
                Array.Copy(data, offset, pmt, 0, pmt.Length);
                offset += pmt.Length;
                SpecialPMT obj = new SpecialPMT(ipmt)
                {
                    Index = i,
                    ID = id + i
                };

                obj.Set(pmt);

                List.Add(obj);
            }
        }

        public byte[] Get()
        {
            int offset = 0;
            int count = List.Count;
            // The output is exactly four bytes per row, so Set followed by Get returns the input
            // minus any trailing partial record.
            byte[] ret = new byte[SpecialPMT.Size * count];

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
