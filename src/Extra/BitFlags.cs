/*
 * Presents an integer as a list of named boolean flags for binding. Value packs Flags[x] into bit
 * x when read and unpacks into each flag when set. Any single flag change raises a Value
 * notification. Has16 and Has32 record the width chosen in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using mvvm;

namespace ItemPMT_Editor.ViewModel.Extra {
	public class BitFlags : ViewModelBase {
		private ObservableCollection<string> names;
		private BindingList<bool> flags;
		private byte has16, has32;

		public enum DataType { BYTE = 8, USHORT = 16, UINT = 32 };

		public uint Value {
			get {
				uint u = 0;
				for (int x = 0; x < Flags.Count; x++)
					u |= (uint)(Flags[x] ? 1 : 0) << x;
				return u;
			}
			set {
				for (int x = 0; x < Flags.Count; x++)
					Flags[x] = ((value & (1 << x)) != 0);
				OnPropertyChanged("Value");
				OnPropertyChanged("Flags");
			}
		}
		public ObservableCollection<string> Names {
			get { return names; }
			set {
				names = value;
				OnPropertyChanged("Names");
			}
		}
		public BindingList<bool> Flags {
			get { return flags; }
			set {
				flags = value;
				OnPropertyChanged("Flags");
			}
		}
		public byte Has16 {
			get { return has16; }
			set {
				has16 = value;
				OnPropertyChanged("Has16");
			}
		}
		public byte Has32 {
			get { return has32; }
			set {
				has32 = value;
				OnPropertyChanged("Has32");
			}
		}

		public BitFlags() {
			Names = new ObservableCollection<string>();
			Flags = new BindingList<bool>();
		}
		public BitFlags(DataType dataType)
			: this() {

			// Always 32 flags whatever the width. The parameterless constructor creates none, so
			// there Value reads 0 and setting it changes nothing.
			for (int x = 0; x < 32; x++) {
				Names.Add("Bit " + x);
				Flags.Add(false);
			}
			Flags.ListChanged += Flags_ListChanged;

			if (dataType == DataType.USHORT)
				Has16 = 1;
			if (dataType == DataType.UINT) {
				Has16 = 1;
				Has32 = 1;
			}
		}
		public void SetNames(List<string> flagNames) {
			// Copies names only up to the shorter list; flags without a supplied name keep "Bit
			// x".
			for (int x = 0; x < Names.Count && x < flagNames.Count; x++)
				Names[x] = flagNames[x];
		}

		private void Flags_ListChanged(object sender, ListChangedEventArgs e) {
			OnPropertyChanged("Value");
		}
		public byte GetByte() {
			// Truncates the value: 0x1FF gives 0xFF.
			return (byte)this.Value;
		}
		public ushort GetUInt16() {
			return (ushort)this.Value;
		}
		public uint GetUInt32() {
			return this.Value;
		}
	}
}
