/*
 * Holds the unwrap groups and the current group and row selection in the editor. Choosing a group
 * selects its first entry. RefreshNames resolves every group and entry name again from the current
 * item data, and ReIndex renumbers group IDs by position. The add and delete commands for groups
 * and entries are created disabled.
 */
using ItemPMT_Editor.Common;
using ItemPMT_Editor.ViewModel.Weapon;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ItemPMT_Editor.ViewModel.Unwrap
{
    public class UnwrapVM : mvvm.ViewModelBase
    {
        private ItemPMT ipmt;

        private ObservableCollection<UnwrapGroup> group;

        private UnwrapGroup selectedGroup;
        private UnwrapPMT selectedRow;

        public ObservableCollection<UnwrapGroup> Group
        {
            get { return group; }
            set { group = value; OnPropertyChanged("Group"); }
        }

        public UnwrapGroup SelectedGroup
        {
            get { return selectedGroup; }
            set { selectedGroup = value; OnPropertyChanged("SelectedGroup"); SelectedGroupChanged(); }
        }
        public UnwrapPMT SelectedRow
        {
            get { return selectedRow; }
            set { selectedRow = value; OnPropertyChanged("SelectedRow"); SelectedRowChanged(); }
        }

        public UnwrapVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            Group = new ObservableCollection<UnwrapGroup>();

            #region Commands
            this.CAddGroup = new mvvm.Command(FAddGroup, false);
            this.CDeleteGroup = new mvvm.Command(FDeleteGroup, false);
            this.CAddEntry = new mvvm.Command(FAddEntry, false);
            this.CDeleteEntry = new mvvm.Command(FDeleteEntry, false);
            #endregion
        }

        #region Methods

        #region Add Group
        public mvvm.Command CAddGroup { get; set; }
        private void FAddGroup(object o)
        {
        }
        #endregion
        #region Delete Group
        public mvvm.Command CDeleteGroup { get; set; }
        private void FDeleteGroup(object o)
        {
        }
        #endregion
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
            // Reset selected row to 0 (if we have anything in the list)
            if (SelectedGroup != null)
            {
                if (SelectedGroup.List.Count > 0)
                {
                    // When the new group is null or empty, SelectedRow keeps its previous value.
                    SelectedRow = SelectedGroup.List[0];
                }
            }
        }
        private void SelectedRowChanged()
        {

        }

        /// <summary>
        /// Gets the item names from the item ids
        /// </summary>
        public void RefreshNames()
        {
            for (int x = 0; x < Group.Count; x++)
            {
                // Assigning a property its own value still runs its setter, which looks up the
                // name again. This is how names catch up after the item tables change.
                Group[x].ID = Group[x].ID;
                for (int y = 0; y < Group[x].List.Count; y++)
                {
                    Group[x].List[y].ItemID = Group[x].List[y].ItemID;
                }
            }
        }

        /// <summary>
        /// Group IDs are consecutive from 0x031500 in list order, so the second group gets
        /// 0x031501.
        /// </summary>
        public void ReIndex()
        {
            for (int x = 0; x < Group.Count; x++)
            {
                // Each assignment also resolves that group's Name again through the ID setter.
                Group[x].ID = (uint)(0x031500 + x);
            }
        }
        #endregion
    }
}
