/*
 * Holds one group of tool records and converts between a packed byte block and a list of ToolPMT
 * entries. Set slices the block into ToolPMT.Size chunks and numbers each entry's ItemID from
 * Index. Get concatenates each entry's bytes back in list order. Index must be assigned before
 * Set, and ReIndex renumbers the entries after the list changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Tool
{
    public class ToolGroup : mvvm.ViewModelBase
    {
        private ItemPMT ipmt;
        private uint index;

        private ObservableCollection<ToolPMT> list;

        public uint Index
        {
            get { return index; }
            set { index = value; OnPropertyChanged("Index"); }
        }

        public ObservableCollection<ToolPMT> List
        {
            get { return list; }
            set { list = value; OnPropertyChanged("List"); }
        }

        public ToolGroup(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            List = new ObservableCollection<ToolPMT>();
        }

        /// <summary>
        /// Numbering is consecutive from Index in list order: with Index 0x100, the third entry
        /// gets 0x102.
        /// </summary>
        public void ReIndex()
        {
            for (int x = 0; x < List.Count; x++)
            {
                List[x].ItemID = (uint)(Index + x);
            }
        }

        public void Set(byte[] data)
        {
            // Integer division drops a trailing partial record: 50 bytes give two entries. Entries
            // are appended to List without clearing it first.
            int count = data.Length / ToolPMT.Size;
            int i = 0;
            for (int x = 0; x < count; x++)
            {
                byte[] subdata = new byte[ToolPMT.Size];
                Array.Copy(data, i, subdata, 0, subdata.Length);
                i += subdata.Length;

                ToolPMT temp = new ToolPMT(ipmt);
                temp.ItemID = (uint)(Index + x);
                temp.Set(subdata);
                this.List.Add(temp);
            }
        }
        public byte[] Get()
        {
            int i = 0;
            int count = List.Count;
            byte[] data = new byte[ToolPMT.Size * count];
            for (int x = 0; x < count; x++)
            {
                byte[] temp = List[x].Get();
                Array.Copy(temp, 0, data, i, temp.Length);
                i += temp.Length;
            }
            return data;
        }
    }
}
