/*
 * Exposes two armor groups for selection and handles copying or pasting the selected row through
 * the clipboard as base64 text. Choosing a group selects its first row, and selecting a row
 * enables or disables the copy/paste command. ShiftIDs renumbers rows across both groups.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using mvvm;
using Microsoft.Win32;
using ItemPMT_Editor.Common;
using ItemPMT_Editor.ViewModel.Extra;

namespace ItemPMT_Editor.ViewModel.Armor {
	public class ArmorVM : ViewModelBase {
		private ItemPMT ipmt;
		private ObservableCollection<ArmorGroup> group;
		private ArmorGroup selectedGroup;
		private ArmorPMT selectedRow;

		public enum Type { frame, barrier };

		public ObservableCollection<ArmorGroup> Group {
			get { return group; }
			set {
				group = value;
				OnPropertyChanged("Group");
			}
		}
		public ArmorGroup SelectedGroup {
			get { return selectedGroup; }
			set {
				selectedGroup = value;
				OnPropertyChanged("SelectedGroup");
				SelectedGroupChanged();
			}
		}
		public ArmorPMT SelectedRow {
			get { return selectedRow; }
			set {
				selectedRow = value;
				OnPropertyChanged("SelectedRow");
				SelectedRowChanged();
			}
		}

		public ArmorVM(ItemPMT ipmt) {
			this.ipmt = ipmt;
			Group = new ObservableCollection<ArmorGroup>();
			Group.Add(new ArmorGroup(ipmt) { Index = 0x010100 });
			Group.Add(new ArmorGroup(ipmt) { Index = 0x010200 });
			// The add and delete handlers are empty; only the copy/paste command is switched by
			// SelectedRowChanged.
			CAddEntry = new Command(FAddEntry, false);
			CDeleteEntry = new Command(FDeleteEntry, false);
			CCopyPaste = new Command(FCopyPaste, false);
		}
		public Command CAddEntry { get; set; }
		private void FAddEntry(object o) {
		}
		public Command CDeleteEntry { get; set; }
		private void FDeleteEntry(object o) {
		}
		public Command CCopyPaste { get; set; }
		private void FCopyPaste(object o) {
			// The parameter selects the action: 1 copies, 2 pastes, and any other value does
			// nothing.
			int i = Convert.ToInt32(o);
			switch (i) {
				case 1:
					try {
						// Copies the star-inclusive form, 33 bytes, which is the length the paste
						// branch accepts.
						Clipboard.SetText(Convert.ToBase64String(SelectedRow.Get(true)));
					}
					catch {
						MessageBox.Show("Error copying row data", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
					}
					break;
				case 2:
					try {
						// Text that is not valid base64 throws, and so does a failure inside Set;
						// both go to the catch below.
						byte[] data = Convert.FromBase64String(Clipboard.GetText());
						// Buffers without the star byte are rejected before Set reads anything.
						if (data != null && data.Length > ArmorPMT.Size)
							SelectedRow.Set(data, true);
						else
							MessageBox.Show("Row data size doesn't match ArmorPMT data size", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
					}
					catch {
						MessageBox.Show("Error pasting row data", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
					}
					break;
			}
		}

		private void SelectedGroupChanged() {
			// An empty or null group leaves the previous row selected.
			if (SelectedGroup != null && SelectedGroup.List.Count > 0)
				SelectedRow = SelectedGroup.List[0];
		}
		private void SelectedRowChanged() {
			CCopyPaste.SetCanExecute(SelectedRow != null);
		}

		/// <summary>
		/// Adds offset to every row ID at or above id in both groups, and each changed ID
		/// re-resolves its Name. For example, id 50 and offset 2 turn IDs 50 and 60 into 52 and 62,
		/// while 49 is unchanged.
		/// </summary>
		public void ShiftIDs(int id, int offset) {
			for (int g = 0; g < Group.Count; g++)
				for (int l = 0; l < Group[g].List.Count; l++)
					if (Group[g].List[l].ID >= id)
						Group[g].List[l].ID += offset;
		}
	}
}
