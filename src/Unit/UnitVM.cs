/*
 * Holds the flat list of unit records and converts it to and from one packed byte block. Set
 * replaces the list by slicing 20-byte records with no star bytes, giving each entry an ItemID
 * that counts up from 0x010300. Get writes the records back in list order. ShiftIDs and ReIndex
 * keep text IDs and item IDs in step after edits.
 */
using ItemPMT_Editor.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Unit
{
    public class UnitVM : mvvm.ViewModelBase
    {
        private ItemPMT ipmt;
        private ObservableCollection<UnitPMT> list;
        private ObservableCollection<string> unitStats;

        private UnitPMT selectedRow;

        public ObservableCollection<UnitPMT> List
        {
            get { return list; }
            set { list = value; OnPropertyChanged("List"); }
        }
        public ObservableCollection<string> UnitStats
        {
            get { return unitStats; }
            set { unitStats = value; OnPropertyChanged("UnitStats"); }
        }

        public UnitPMT SelectedRow
        {
            get { return selectedRow; }
            set { selectedRow = value; OnPropertyChanged("SelectedRow"); SelectedRowChanged(); }
        }

        public UnitVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            this.List = new ObservableCollection<UnitPMT>();
            // UnitStats refers to the same collection that StatString reads its labels from.
            this.UnitStats = PSOData.UnitStatList;

            this.CAddEntry = new mvvm.Command(FAddEntry, false);
            this.CDeleteEntry = new mvvm.Command(FDeleteEntry, false);
        }

        #region Methods

        #region AddEntryM
        public mvvm.Command CAddEntry { get; set; }
        private void FAddEntry(object o)
        {
        }
        #endregion
        #region DeleteEntryM
        public mvvm.Command CDeleteEntry { get; set; }
        private void FDeleteEntry(object o)
        {
        }
        #endregion

        private void SelectedRowChanged()
        {

        }

        /// <summary>
        /// Adds offset to every ID at or above id. With id 5 and offset -1, ID 7 becomes 6 and its
        /// Name is looked up again.
        /// </summary>
        public void ShiftIDs(int id, int offset)
        {
            for (int x = 0; x < List.Count; x++)
            {
                if (List[x].ID >= id)
                {
                    List[x].ID += offset;
                }
            }
        }

        public void ReIndex()
        {
            for (int x = 0; x < List.Count; x++)
            {
                // Item IDs follow list position, so the fourth entry gets 0x010303.
                List[x].ItemID = (uint)(0x010300 + x);
            }
        }

        public void Set(byte[] data)
        {
            this.List.Clear();
            // A trailing partial record is dropped: 45 bytes give two entries.
            int count = data.Length / UnitPMT.Size;
            int i = 0;
            for (int x = 0; x < count; x++)
            {
                byte[] subdata = new byte[UnitPMT.Size];
                Array.Copy(data, i, subdata, 0, subdata.Length);
                i += subdata.Length;

                UnitPMT temp = new UnitPMT(ipmt);
                temp.ItemID = (uint)(0x010300 + x);
                temp.Set(subdata, false);
                this.List.Add(temp);
            }
        }
        public byte[] Get()
        {
            int i = 0;
            int count = List.Count;
            byte[] data = new byte[UnitPMT.Size * count];
            for (int x = 0; x < count; x++)
            {
                // hasStars is false on both read and write, so every record stays 20 bytes.
                byte[] temp = List[x].Get(false);
                Array.Copy(temp, 0, data, i, temp.Length);
                i += temp.Length;
            }
            return data;
        }
        #endregion
    }
}
