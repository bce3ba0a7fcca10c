/*
 * Keeps the photon colour table as a list of PhotonColorPMT rows for binding and converts the
 * whole table to and from one byte block. Set cuts the block into 36-byte records, numbers each
 * row by its position and replaces the list. Get joins the rows' bytes back together in list
 * order.
 */
using ItemPMT_Editor.Common;
using mvvm;
using System;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Photon_Color
{
    public class PhotonColorVM : ViewModelBase
    {
        private ItemPMT ipmt;

        private ObservableCollection<PhotonColorPMT> list;
        private PhotonColorPMT selectedRow;

        public ObservableCollection<PhotonColorPMT> List
        {
            get { return this.list; }
            set { this.list = value; OnPropertyChanged("List"); }
        }

        public PhotonColorPMT SelectedRow
        {
            get { return this.selectedRow; }
            set { this.selectedRow = value; OnPropertyChanged("SelectedRow"); SelectedRowChanged(); }
        }

        public PhotonColorVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            List = new ObservableCollection<PhotonColorPMT>();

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

        /// <summary>
        /// Any trailing bytes short of 36 are ignored; the rows replace the ones already loaded.
        /// </summary>
        public void Set(byte[] data)
        {
            this.List.Clear();
            // Whole records only; for example, a 100-byte block gives 2 rows.
            int groups = data.Length / PhotonColorPMT.Size;
            int offset = 0;
            for (int i = 0; i < groups; i++)
            {
                byte[] buffer = new byte[PhotonColorPMT.Size];
                // Each record is copied into its own buffer because PhotonColorPMT.Set reads from
                // index 0.
                Array.Copy(data, offset, buffer, 0, buffer.Length);
                offset += buffer.Length;

                PhotonColorPMT gr = new PhotonColorPMT();
                // Index is the position in the block, so row 0 came from bytes 0 to 35.
                gr.Index = (uint)i;
                gr.Set(buffer);
                this.List.Add(gr);
            }
        }

        public byte[] Get()
        {
            int offset = 0;
            int groups = List.Count;
            // Output size follows the current row count, so 3 rows give 108 bytes, written in list
            // order.
            byte[] data = new byte[PhotonColorPMT.Size * groups];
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
