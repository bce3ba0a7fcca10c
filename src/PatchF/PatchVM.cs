/*
 * Holds the table limits and counts read from an ItemPMT for editing. The maximum setters silently
 * ignore values below their floors of 177, 599 and 993.
 */
using System.Windows;
using ItemPMT_Editor.Common;
using mvvm;
using Microsoft.Win32;


namespace ItemPMT_Editor.ViewModel.PatchF {
	public class PatchVM : ViewModelBase {
		private Window w;
		private int maxtool, maxWeapon, maxDescription,
					model, texture,
					unitFormat;
		public int MaxTool {
			get { return maxtool; }
			set {
				if (value >= 177) {
					maxtool = value;
					OnPropertyChanged("MaxTool");
					// Raising MaxTool adds its excess over 177 to the other two limits; for
					// example, 180 adds 3 to each. A sum that stays under its floor is ignored.
					MaxWeapon += value - 177;
					MaxDescription += value - 177;
				}
			}
		}
		public int MaxWeapon {
			get { return maxWeapon; }
			set {
				if (value >= 599) {
					maxWeapon = value;
					OnPropertyChanged("MaxWeapon");
				}
			}
		}
		public int MaxDescription {
			get { return maxDescription; }
			set {
				if (value >= 993) {
					maxDescription = value;
					OnPropertyChanged("MaxDescription");
				}
			}
		}
		public int Model {
			get { return model; }
			set {
				model = value;
				OnPropertyChanged("Model");
			}
		}
		public int Texture {
			get { return texture; }
			set {
				texture = value;
				OnPropertyChanged("Texture");
			}
		}
		public int UnitFormat {
			get { return unitFormat; }
			set {
				unitFormat = value;
				OnPropertyChanged("UnitFormat");
			}
		}

		public PatchVM(Window w) {
			this.w = w;
		}
		public void LoadPMT(ItemPMT ipmt) {
			// MaxTool is assigned first and shifts the current weapon and description limits. The
			// next two lines then overwrite those limits with the loaded values.
			MaxTool = ipmt.MaxTool;
			MaxWeapon = ipmt.MaxWeapon;
			MaxDescription = ipmt.MaxDesc;
			Model = ipmt.GetMaxModel();
			Texture = ipmt.GetMaxTexture();
			UnitFormat = ipmt.GetUnitFormat();
		}
	}
}
