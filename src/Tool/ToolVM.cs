/*
 * Holds the tool groups and tracks which group and which row are selected in the editor. Choosing
 * a group moves the row selection to that group's first entry. ShiftIDs renumbers text IDs across
 * every group. The add and delete commands are created disabled in the constructor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.Tool
{
    public class ToolVM : mvvm.ViewModelBase
    {
        private ItemPMT ipmt;

        private ObservableCollection<ToolGroup> group;

        private ToolGroup selectedGroup;
        private ToolPMT selectedRow;

        public static readonly int GroupCount = 27;

        public ObservableCollection<ToolGroup> Group
        {
            get { return group; }
            set { group = value; OnPropertyChanged("Group"); }
        }

        public ToolGroup SelectedGroup
        {
            get { return selectedGroup; }
            set { selectedGroup = value; OnPropertyChanged("SelectedGroup"); SelectedGroupChanged(); }
        }
        public ToolPMT SelectedRow
        {
            get { return selectedRow; }
            set { selectedRow = value; OnPropertyChanged("SelectedRow"); SelectedRowChanged(); }
        }

        public ToolVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            Group = new ObservableCollection<ToolGroup>();

            #region Commands
            this.CAddEntry = new mvvm.Command(FAddEntry, false);
            this.CDeleteEntry = new mvvm.Command(FDeleteEntry, false);
            #endregion
        }

        #region Methods

        #region Add Entry
        public mvvm.Command CAddEntry { get; set; }
        private void FAddEntry(object o)
        {
        }
        #endregion
        #region Delete Entry
        public mvvm.Command CDeleteEntry { get; set; }
        private void FDeleteEntry(object o)
        {
        }
        #endregion

        private void SelectedGroupChanged()
        {
            // Reset selected row to 0
            if (SelectedGroup != null && SelectedGroup.List.Count > 0)
            {
                SelectedRow = SelectedGroup.List[0];
            }
        }
        private void SelectedRowChanged()
        {

        }

        /// <summary>
        /// Adds offset to every ID at or above id in all groups. With id 10 and offset 2, ID 10
        /// becomes 12 while ID 9 is untouched. Each change also refreshes that entry's Name through
        /// its ID setter, and a negative offset shifts IDs down instead.
        /// </summary>
        public void ShiftIDs(int id, int offset)
        {
            for (int x = 0; x < Group.Count; x++)
            {
                for (int y = 0; y < Group[x].List.Count; y++)
                {
                    if (Group[x].List[y].ID >= id)
                    {
                        Group[x].List[y].ID += offset;
                    }
                }
            }
        }
        #endregion
    }
}
