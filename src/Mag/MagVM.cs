/*
 * Loads the mag table as fixed-size MagPMT records, gives each an item ID from its position, and
 * writes the records back in list order. ReIndex repeats the same numbering after the list
 * changes. ShiftIDs moves every ID field at or above a threshold by an offset.
 */
using System;
using mvvm;
using System.Collections.ObjectModel;
using ItemPMT_Editor.Common;

namespace ItemPMT_Editor.ViewModel.Mag
{
    public class MagVM : ViewModelBase
    {
        private ItemPMT ipmt;
        private ObservableCollection<MagPMT> list;
        private ObservableCollection<string> pbList;
        private ObservableCollection<string> pbTriggerBoostFullList;
        private MagPMT selectedRow;

        public ObservableCollection<MagPMT> List
        {
            get { return this.list; }
            set { this.list = value; this.OnPropertyChanged("List"); }
        }
        public ObservableCollection<string> PBList
        {
            get { return this.pbList; }
            set { this.pbList = value; this.OnPropertyChanged("PBList"); }
        }
        public ObservableCollection<string> PBTriggerBoostFullList
        {
            get { return this.pbTriggerBoostFullList; }
            set { this.pbTriggerBoostFullList = value; this.OnPropertyChanged("PBTriggerBoostFullList"); }
        }
        public MagPMT SelectedRow
        {
            get { return this.selectedRow; }
            set { this.selectedRow = value; this.OnPropertyChanged("SelectedRow"); this.SelectedRowChanged(); }
        }

        public MagVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            this.List = new ObservableCollection<MagPMT>();
            // Both option lists are the same collection objects as in PSOData, not copies.
            this.PBList = PSOData.PBList;
            this.PBTriggerBoostFullList = PSOData.PBTriggerBoostList;

            this.CAddEntry = new Command(this.FAddEntry, false);
            this.CDeleteEntry = new Command(this.FDeleteEntry, false);
        }
        public Command CAddEntry { get; set; }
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
        /// <summary>
        /// Adds offset to each mag's ID that is at least id, so a negative offset shifts IDs down;
        /// e.g. id 5 and offset 1 turn IDs 5 and 6 into 6 and 7, while 4 stays.
        /// </summary>
        public void ShiftIDs(int id, int offset)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                if (this.List[i].ID >= id) this.List[i].ID += offset;
            }
        }
        public void ReIndex()
        {
            // All mags (as with weapons) need to start at 0x020000
            for (int i = 0; i < this.List.Count; i++)
            {
                // The position goes in the second byte, so index 3 gives 0x020300.
                this.List[i].ItemID = 0x020000 + ((uint)i << 8);
            }
        }

        public void Set(byte[] data)
        {
            this.List.Clear();
            int offset = 0;
            // Any trailing bytes short of a full MagPMT.Size record are ignored.
            int magCount = data.Length / MagPMT.Size;

            for (int i = 0; i < magCount; i++)
            {
                byte[] magData = new byte[MagPMT.Size];
                Array.Copy(data, offset, magData, 0, magData.Length);
                offset += magData.Length;

                MagPMT mag = new MagPMT(this.ipmt);
                // ItemID is set from the position before the record bytes are loaded, using the
                // same numbering as ReIndex.
                mag.ItemID = 0x020000 + ((uint)i << 8);
                mag.Set(magData);
                this.List.Add(mag);
            }
        }
        public byte[] Get()
        {
            int offset = 0;
            int count = this.List.Count;
            // The output is MagPMT.Size bytes per mag in current list order.
            byte[] magData = new byte[MagPMT.Size * count];

            for (int i = 0; i < count; i++)
            {
                byte[] dat = this.List[i].Get();
                Array.Copy(dat, 0, magData, offset, dat.Length);
                offset += dat.Length;
            }

            return magData;
        }
    }
}
