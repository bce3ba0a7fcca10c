/*
 * Edits a table of item-combination records, each a 16-byte row that pairs a used item and an
 * equipped item with a result item, plus mag level, grind, level and class fields.
 * CombinationVM.Set cuts the raw bytes into CombinationPMT rows, and Get concatenates them back in
 * list order. Each row keeps its list position in Index, which the move commands use as the
 * position, so Index has to be renumbered after every reorder. Assigning an item ID resolves it to
 * a display name through the shared ItemPMT, and RefreshNames forces that lookup again for every
 * row.
 */
using System;
using System.Linq;
using System.Windows;
using mvvm;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using ItemPMT_Editor.Common;
using ItemPMT_Editor.ViewModel.Extra;

namespace ItemPMT_Editor.ViewModel.Combination
{
    /// <summary>
    /// One 16-byte record: three big-endian 24-bit item IDs in bytes 0-8, then MagLevel, Grind,
    /// Level and the class byte, then three reserved bytes.
    /// </summary>
    public class CombinationPMT : ViewModelBase
    {
        public static readonly int Size = 16;

        private ItemPMT ipmt;
        private int index;
        private string useItemString;
        private string equipItemString;
        private string resultItemString;
        private uint useItem;
        private uint equipItem;
        private uint resultItem;
        private byte magLevel;
        private byte grind;
        private byte level;
        private BitFlags _class;
        private byte reserved1;
        private byte reserved2;
        private byte reserved3;

        public int Index
        {
            get { return this.index; }
            set { this.index = value; this.OnPropertyChanged("Index"); }
        }

        public string UseItemString
        {
            get { return this.useItemString; }
            set { this.useItemString = value; this.OnPropertyChanged("UseItemString"); }
        }
        public string EquipItemString
        {
            get { return this.equipItemString; }
            set { this.equipItemString = value; this.OnPropertyChanged("EquipItemString"); }
        }
        public string ResultItemString
        {
            get { return this.resultItemString; }
            set { this.resultItemString = value; this.OnPropertyChanged("ResultItemString"); }
        }

        public uint UseItem
        {
            get { return this.useItem; }
            // Each ID setter refreshes its matching name string through ipmt.GetItemName, so ipmt
            // must be set before any ID is assigned; the constructor stores it before setting the
            // IDs to 0 because GetItemName runs there too.
            set { this.useItem = value; this.OnPropertyChanged("UseItem"); this.UseItemString = this.ipmt.GetItemName(this.UseItem); }
        }
        public uint EquipItem
        {
            get { return this.equipItem; }
            set { this.equipItem = value; this.OnPropertyChanged("EquipItem"); this.EquipItemString = this.ipmt.GetItemName(this.EquipItem); }
        }
        public uint ResultItem
        {
            get { return this.resultItem; }
            set { this.resultItem = value; this.OnPropertyChanged("ResultItem"); this.ResultItemString = this.ipmt.GetItemName(this.ResultItem); }
        }

        public byte MagLevel
        {
            get { return this.magLevel; }
            set { this.magLevel = value; this.OnPropertyChanged("MagLevel"); }
        }
        public byte Grind
        {
            get { return this.grind; }
            set { this.grind = value; this.OnPropertyChanged("Grind"); }
        }
        public byte Level
        {
            get { return this.level; }
            set { this.level = value; this.OnPropertyChanged("Level"); }
        }

        public BitFlags Class
        {
            get { return this._class; }
            set { this._class = value; this.OnPropertyChanged("Class"); }
        }

        public byte Reserved1
        {
            get { return this.reserved1; }
            set { this.reserved1 = value; this.OnPropertyChanged("Reserved1"); }
        }
        public byte Reserved2
        {
            get { return this.reserved2; }
            set { this.reserved2 = value; this.OnPropertyChanged("Reserved2"); }
        }
        public byte Reserved3
        {
            get { return this.reserved3; }
            set { this.reserved3 = value; this.OnPropertyChanged("Reserved3"); }
        }

        public CombinationPMT(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            // Class is a byte-wide flag set whose bit names come from PSOData.classNames.
            this.Class = new BitFlags(BitFlags.DataType.BYTE);
            this.Class.SetNames(PSOData.classNames);

            this.UseItem = 0;
            this.EquipItem = 0;
            this.ResultItem = 0;
            // A new row starts with zero item IDs and 0xFF in MagLevel, Grind, Level and the class
            // byte.
            this.MagLevel = 0xFF;
            this.Grind = 0xFF;
            this.Level = 0xFF;
            this.Class.Value = 0xFF;
        }

        public void Set(byte[] data)
        {
            // Reads exactly 16 bytes and throws IndexOutOfRangeException on shorter input.
            int offset = 0;

            // The ID is built over three setter calls, so the name lookup runs three times and
            // only the last call sees the whole ID; e.g. bytes 01 02 03 give 0x010203.
            this.UseItem = ((uint)data[offset++] << 16);
            this.UseItem += ((uint)data[offset++] << 8);
            this.UseItem += ((uint)data[offset++]);
            this.EquipItem = ((uint)data[offset++] << 16);
            this.EquipItem += ((uint)data[offset++] << 8);
            this.EquipItem += ((uint)data[offset++]);
            this.ResultItem = ((uint)data[offset++] << 16);
            this.ResultItem += ((uint)data[offset++] << 8);
            this.ResultItem += ((uint)data[offset++]);

            this.MagLevel = data[offset++];
            this.Grind = data[offset++];
            this.Level = data[offset++];
            this.Class.Value = data[offset++];

            this.Reserved1 = data[offset++];
            this.Reserved2 = data[offset++];
            this.Reserved3 = data[offset++];
        }
        public byte[] Get()
        {
            int offset = 0;
            byte[] data = new byte[Size];

            // Only the low 24 bits of each ID are written, most significant byte first, and higher
            // bits are dropped; e.g. 0x01ABCDEF is written as AB CD EF.
            data[offset++] = (byte)((this.UseItem >> 16) & 0xFF);
            data[offset++] = (byte)((this.UseItem >> 8) & 0xFF);
            data[offset++] = (byte)((this.UseItem >> 0) & 0xFF);
            data[offset++] = (byte)((this.EquipItem >> 16) & 0xFF);
            data[offset++] = (byte)((this.EquipItem >> 8) & 0xFF);
            data[offset++] = (byte)((this.EquipItem >> 0) & 0xFF);
            data[offset++] = (byte)((this.ResultItem >> 16) & 0xFF);
            data[offset++] = (byte)((this.ResultItem >> 8) & 0xFF);
            data[offset++] = (byte)((this.ResultItem >> 0) & 0xFF);

            data[offset++] = this.MagLevel;
            data[offset++] = this.Grind;
            data[offset++] = this.Level;
            data[offset++] = this.Class.GetByte();

            data[offset++] = this.Reserved1;
            data[offset++] = this.Reserved2;
            data[offset++] = this.Reserved3;

            return data;
        }

        public override string ToString()
        {
            // Gives one comma-separated line with each ID as six-digit hex followed by its name;
            // of the reserved bytes only Reserved1 is included.
            return string.Empty
                + "0x" + this.UseItem.ToString("X6") + C.Comma + this.UseItemString + C.Comma
                + "0x" + this.EquipItem.ToString("X6") + C.Comma + this.EquipItemString + C.Comma
                + "0x" + this.ResultItem.ToString("X6") + C.Comma + this.ResultItemString + C.Comma
                + this.MagLevel + C.Comma
                + this.Grind + C.Comma
                + this.Level + C.Comma
                + this.Class.Value + C.Comma
                + this.Reserved1;
        }
    }

    public class CombinationVM : ViewModelBase
    {
        private ItemPMT ipmt;
        private ObservableCollection<CombinationPMT> list;
        private CombinationPMT selectedRow;
        
        public ObservableCollection<CombinationPMT> List
        {
            get { return this.list; }
            set { this.list = value; this.OnPropertyChanged("List"); }
        }
        public CombinationPMT SelectedRow
        {
            get { return this.selectedRow; }
            // Every selection change recomputes which commands are enabled.
            set { this.selectedRow = value; this.OnPropertyChanged("SelectedRow"); this.SelectedRowChanged(); }
        }

        public CombinationVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            this.List = new ObservableCollection<CombinationPMT>();

            // COrder is created with true and the others with false. SelectedRowChanged later
            // updates the move and copy/paste commands through SetCanExecute, while nothing here
            // changes CAddEntry or CDeleteEntry afterwards.
            this.CMoveUp = new Command(this.FMoveUp, false);
            this.CMoveDown = new Command(this.FMoveDown, false);
            this.COrder = new Command(this.FOrder, true);

            this.CAddEntry = new Command(this.FAddEntry, false);
            this.CDeleteEntry = new Command(this.FDeleteEntry, false);
            this.CCopyPaste = new Command(this.FCopyPaste, false);
        }
        public Command CMoveUp { get; set; }
        private void FMoveUp(object o)
        {
            // Uses the row's Index as its list position, so Index must match the position, and
            // RefreshNames renumbers every row afterwards so it does again. SelectedRowChanged
            // turns this command off for the first row, the case where Index - 1 would be -1.
            this.List.Move(this.SelectedRow.Index, this.SelectedRow.Index - 1);
            this.RefreshNames();
            this.SelectedRowChanged();
        }
        public Command CMoveDown { get; set; }
        private void FMoveDown(object o)
        {
            // Mirrors FMoveUp; the last row disables this command, the case where Index + 1 would
            // run past the end.
            this.List.Move(this.SelectedRow.Index, this.SelectedRow.Index + 1);
            this.RefreshNames();
            this.SelectedRowChanged();
        }
        public Command COrder { get; set; }
        private void FOrder(object o)
        {
            // Sorts by UseItem, then EquipItem, then ResultItem; LINQ's OrderBy is stable, so
            // fully equal rows keep their relative order.
            List<CombinationPMT> list =  this.List.OrderBy(a => a.UseItem).ThenBy(a => a.EquipItem).ThenBy(a => a.ResultItem).ToList();
            // A new collection replaces List, which raises the List change notice so bound views
            // pick up the new order; Index is then renumbered to match.
            this.List = new ObservableCollection<CombinationPMT>(list);
            for (int i = 0; i < this.List.Count; i++) this.List[i].Index = i;
            // The selected row may now be first or last.
            this.SelectedRowChanged();
        }

        public Command CAddEntry { get; set; }
        private void FAddEntry(object o)
        {
        }
        public Command CDeleteEntry { get; set; }
        private void FDeleteEntry(object o)
        {
        }
        public Command CCopyPaste { get; set; }
        private void FCopyPaste(object o)
        {
            // The command parameter picks the action: 1 copies and 2 pastes. Any other value does
            // nothing, including a null parameter, which Convert.ToInt32 turns into 0.
            switch (Convert.ToInt32(o))
            {
                case 1: // Copy Selected Row
                    try
                    {
                        // The row's 16 bytes travel as Base64 text 24 characters long.
                        Clipboard.SetText(Convert.ToBase64String(this.SelectedRow.Get()));
                    }
                    catch
                    {
                        MessageBox.Show("Error copying row data", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    break;
                case 2: // Paste Selected Row
                    try
                    {
                        // Text that is not valid Base64 throws FormatException and lands in the
                        // catch below; a valid string of the wrong length gets the size message
                        // instead.
                        byte[] data = Convert.FromBase64String(Clipboard.GetText());
                        if (data != null && data.Length == CombinationPMT.Size)
                        {
                            // Overwrites the selected row in place; its Index and list position
                            // stay the same, and the setters refresh its names.
                            this.SelectedRow.Set(data);
                        }
                        else
                        {
                            MessageBox.Show(
                                "Row data size doesn't match CombinationPMT data size",
                                "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    catch
                    {
                        MessageBox.Show("Error pasting row data", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    break;
            }
        }

        private void SelectedRowChanged()
        {
            // The move commands need a selection that is not already at the matching end, while
            // copy/paste only needs a selection.
            this.CMoveUp.SetCanExecute(this.List.Count > 0 && this.SelectedRow != null && this.SelectedRow != this.List[0]);
            this.CMoveDown.SetCanExecute(this.List.Count > 0 && this.SelectedRow != null && this.SelectedRow != this.List[this.List.Count - 1]);
            this.CCopyPaste.SetCanExecute(this.SelectedRow != null);
        }
        /// <summary>
        /// Renumbers Index to each row's position and reassigns every ID to itself, which reruns
        /// the setters so the names are looked up again through ipmt.
        /// </summary>
        public void RefreshNames()
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                this.List[i].Index = i;
                this.List[i].UseItem = this.List[i].UseItem;
                this.List[i].EquipItem = this.List[i].EquipItem;
                this.List[i].ResultItem = this.List[i].ResultItem;
            }
        }

        public void Set(byte[] data)
        {
            this.List.Clear();
            int offset = 0;
            // Integer division drops a trailing partial record; e.g. 40 bytes give two rows and
            // the last 8 bytes are ignored.
            int count = data.Length / CombinationPMT.Size;

            for (int i = 0; i < count; i++)
            {
                byte[] entryData = new byte[CombinationPMT.Size];
                Array.Copy(data, offset, entryData, 0, entryData.Length);
                offset += entryData.Length;

                CombinationPMT entry = new CombinationPMT(this.ipmt);
                entry.Index = i;
                entry.Set(entryData);
                this.List.Add(entry);
            }
        }
        public byte[] Get()
        {
            int offset = 0;
            int count = this.List.Count;
            // The output is 16 bytes per row in current list order, so moves and sorting change
            // the written order.
            byte[] combinationData = new byte[CombinationPMT.Size * count];

            for (int i = 0; i < count; i++)
            {
                byte[] dat = this.List[i].Get();
                Array.Copy(dat, 0, combinationData, offset, dat.Length);
                offset += dat.Length;
            }

            return combinationData;
        }
    }
}
