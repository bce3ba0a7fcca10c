/*
 * Keeps the ranged special table as a list of RangedSpecialPMT rows for binding and converts the
 * whole table to and from a block of 4-byte records. Set replaces the list with rows built from
 * the block, and each row shares the owning ItemPMT for name lookups. Get writes the rows back in
 * list order. RefreshNames updates every row's name after item names change.
 */
using ItemPMT_Editor.Common;
using mvvm;
using System;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Ranged_Special
{
    public class RangedSpecialVM : ViewModelBase
    {
        private ItemPMT ipmt;
        
        private ObservableCollection<RangedSpecialPMT> list;
        private RangedSpecialPMT selectedRow;

        public ObservableCollection<RangedSpecialPMT> List
        {
            get { return this.list; }
            set { this.list = value; OnPropertyChanged("List"); }
        }

        public RangedSpecialPMT SelectedRow
        {
            get { return this.selectedRow; }
            set { this.selectedRow = value; OnPropertyChanged("SelectedRow"); SelectedRowChanged(); }
        }

        public RangedSpecialVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            List = new ObservableCollection<RangedSpecialPMT>();

            CAddEntry = new Command(FAddEntry, false);
            CDeleteEntry = new Command(FDeleteEntry, false);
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

        public void RefreshNames()
        {
            for (int i = 0; i < List.Count; i++)
            {
                // Assigning the ID to itself re-runs the setter, which looks the name up again.
                List[i].WeaponID = List[i].WeaponID;
            }
        }

        /// <summary>
        /// A partial record at the end is dropped; the rows replace the ones already loaded.
        /// </summary>
        public void Set(byte[] data)
        {
            this.List.Clear();
            // For example, a 10-byte block gives 2 rows.
            int groups = data.Length / RangedSpecialPMT.Size;
            int offset = 0;
            for (int i = 0; i < groups; i++)
            {
                byte[] buffer = new byte[RangedSpecialPMT.Size];
                Array.Copy(data, offset, buffer, 0, buffer.Length);
                offset += buffer.Length;

                RangedSpecialPMT gr = new RangedSpecialPMT(ipmt);
                // Index is the row's position in the block.
                gr.Index = (uint)i;
                gr.Set(buffer);
                this.List.Add(gr);
            }
        }

        public byte[] Get()
        {
            int offset = 0;
            int groups = List.Count;
            // Output length is 4 bytes per row, so it grows or shrinks with the list.
            byte[] data = new byte[RangedSpecialPMT.Size * groups];
            for (int i = 0; i < groups; i++)
            {
                byte[] buffer = List[i].Get();
                Array.Copy(buffer, 0, data, offset, buffer.Length);
                offset += buffer.Length;
            }
            return data;
        }
    }
}
