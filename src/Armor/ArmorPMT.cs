/*
 * Holds one armor record as bindable properties and converts it to and from a fixed byte layout.
 * Set reads the fields from a buffer in file order, and Get writes them back in the same order.
 * Both can include one extra trailing star byte. While a record is in the editor, Model and
 * Texture are held with fixed offsets added and ReqLevel is held one higher than stored. Get
 * reverses these adjustments, so a Set followed by Get reproduces the bytes. The ID setter looks
 * the name up through the ItemPMT passed to the constructor, so that instance must be non-null
 * before ID is assigned.
 */
using System;
using System.Text;
using mvvm;
using ItemPMT_Editor.Common;
using ItemPMT_Editor.ViewModel.Extra;

namespace ItemPMT_Editor.ViewModel.Armor {
	public class ArmorPMT : ViewModelBase {
		/// <summary>
		/// Source of the Unitxt name table that the ID setter reads.
		/// </summary>
		private ItemPMT ipmt;
		private uint itemid;
		private string name;
		private byte stars;
		private int id;
		private short model;
		private short texture;
		private int teamPoints;
		private short dfp;
		private short evp;
		private byte blockParticle;
		private byte blockEffect;
		private BitFlags _class;
		private byte reqLevel;
		private sbyte  efr, eth, eic, edk, elt;
		private byte dfpRange, evpRange, statBoost, techBoost;
		private byte unknown1;
		private byte unknown2;
		/// <summary>
		/// Record length without stars: 4+2+2+4+2+2+1+1+2+1+5+6 = 32 bytes; Get allocates one more
		/// byte when hasStars is true.
		/// </summary>
		public static readonly int Size = 32;

		public uint ItemID {
			get { return itemid; }
			set {
				itemid = value;
				OnPropertyChanged("ItemID");
			}
		}
		public string Name {
			get { return name; }
			set {
				name = value;
				OnPropertyChanged("Name");
			}
		}
		public byte Stars {
			get { return stars; }
			set {
				stars = value;
				OnPropertyChanged("Stars");
			}
		}
		public int ID {
			get { return id; }
			set {
				id = value;
				OnPropertyChanged("ID");
				// Name follows ID from the second Unitxt table; an id at or beyond that table's
				// count shows C.out_of_bounds instead.
				if(ipmt.pso.Unitxt[1].Count > id)
					Name = ipmt.pso.Unitxt[1][id];
				else
					Name = C.out_of_bounds;
			}
		}
		public short Model {
			get { return model; }
			set {
				model = value;
				OnPropertyChanged("Model");
			}
		}
		public short Texture {
			get { return texture; }
			set {
				texture = value;
				OnPropertyChanged("Texture");
			}
		}
		public int TeamPoints {
			get { return teamPoints; }
			set {
				teamPoints = value;
				OnPropertyChanged("TeamPoints");
			}
		}
		public short DFP {
			get { return dfp; }
			set {
				dfp = value;
				OnPropertyChanged("DFP");
			}
		}
		public short EVP {
			get { return evp; }
			set {
				evp = value;
				OnPropertyChanged("EVP");
			}
		}
		public byte BlockParticle {
			get { return blockParticle; }
			set {
				blockParticle = value;
				OnPropertyChanged("BlockParticle");
			}
		}
		public byte BlockEffect {
			get { return blockEffect; }
			set {
				blockEffect = value;
				OnPropertyChanged("BlockEffect");
			}
		}
		public BitFlags Class {
			get { return _class; }
			set {
				_class = value;
				OnPropertyChanged("Class");
			}
		}
		public byte ReqLevel {
			get { return reqLevel; }
			set {
				reqLevel = value;
				OnPropertyChanged("ReqLevel");
			}
		}
		public sbyte EFR {
				get { return efr; }
				set {
					efr = value;
					OnPropertyChanged("EFR");
				}
		}
		public sbyte ETH {
				get { return eth; }
				set {
					eth = value;
					OnPropertyChanged("ETH");
				}
		}
		public sbyte EIC {
				get { return eic; }
				set {
					eic = value;
					OnPropertyChanged("EIC");
				}
		}
		public sbyte EDK {
				get { return edk; }
				set {
					edk = value;
					OnPropertyChanged("EDK");
				}
		}
		public sbyte ELT {
				get { return elt; }
				set {
					elt = value;
					OnPropertyChanged("ELT");
				}
		}
		public byte DFPRange {
			get { return dfpRange; }
			set {
				dfpRange = value;
				OnPropertyChanged("DFPRange");
			}
		}
		public byte EVPRange {
			get { return evpRange; }
			set {
				evpRange = value;
				OnPropertyChanged("EVPRange");
			}
		}
		public byte StatBoost {
			get { return statBoost; }
			set {
				statBoost = value;
				OnPropertyChanged("StatBoost");
			}
		}
		public byte TechBoost {
			get { return techBoost; }
			set {
				techBoost = value;
				OnPropertyChanged("TechBoost");
			}
		}
		public byte Unknown1 {
			get { return unknown1; }
			set {
				unknown1 = value;
				OnPropertyChanged("Unknown1");
			}
		}
		public byte Unknown2 {
			get { return unknown2; }
			set {
				unknown2 = value;
				OnPropertyChanged("Unknown2");
			}
		}

		public ArmorPMT(ItemPMT ipmt) {
			this.ipmt = ipmt;
			// The flag object holds 32 bits, but Set and Get move only two bytes of it.
			Class = new BitFlags(BitFlags.DataType.USHORT);
			Class.SetNames(PSOData.classNames);
			// ReqLevel 1 is written back as byte 0. Model and Texture at -1 are skipped by the
			// offset adjustment in both Set and Get.
			ReqLevel = 1;
			BlockEffect = 26;
			Model = Texture = -1;
		}
		public void Set(byte[] data, bool hasStars = false) {
			int i = 0;
			// Offsets: ID 0, Model 4, Texture 6, TeamPoints 8, DFP 12, EVP 14, BlockParticle 16,
			// BlockEffect 17, Class 18, ReqLevel 20, EFR to ELT 21–25, DFPRange to Unknown2 26–31,
			// Stars 32. A buffer shorter than this layout throws. Assigning ID here also refreshes
			// Name.
			ID = BitConverter.ToInt32(data, i); i += 4;
			Model = BitConverter.ToInt16(data, i); i += 2;
			Texture = BitConverter.ToInt16(data, i); i += 2;
			TeamPoints = BitConverter.ToInt32(data, i); i += 4;
			DFP = BitConverter.ToInt16(data, i); i += 2;
			EVP = BitConverter.ToInt16(data, i); i += 2;
			BlockParticle = data[i++];
			BlockEffect = data[i++];
			// Assigning a ushort clears flags 16–31 left over from a previous value.
			Class.Value = BitConverter.ToUInt16(data, i); i += 2;
			// The stored level is zero-based: byte 0 becomes 1, and byte 255 wraps to 0, which
			// Get's ReqLevel - 1 turns back into 255.
			ReqLevel = (byte)(data[i++] + 1);
			EFR = (sbyte)data[i++];
			ETH = (sbyte)data[i++];
			EIC = (sbyte)data[i++];
			EDK = (sbyte)data[i++];
			ELT = (sbyte)data[i++];
			DFPRange = data[i++];
			EVPRange = data[i++];
			StatBoost = data[i++];
			TechBoost = data[i++];
			Unknown1 = data[i++];
			Unknown2 = data[i++];
			if (hasStars)
				Stars = data[i++];
			//At editor load, normalize model/texture
			if (Model != -1) Model += 354;
			if (Texture != -1) Texture += 378;
		}
		public byte[] Get(bool hasStars = false) {
			// These locals shadow the fields, so the offsets are removed only in the output bytes
			// and the properties keep their editor values.
			short model, texture;
			int i = 0;
			byte[] data = new byte[Size + (hasStars ? 1 : 0)];

			model = Model;
			texture = Texture;
			if (model != -1)
				model -= 354;
			if (texture != -1)
				texture -= 378;

			// Offsets and widths must match Set exactly, or a Get/Set round trip shifts every
			// later field.
			Array.Copy(BitConverter.GetBytes(ID), 0, data, i, 4); i += 4;
			Array.Copy(BitConverter.GetBytes(model), 0, data, i, 2); i += 2;
			Array.Copy(BitConverter.GetBytes(texture), 0, data, i, 2); i += 2;
			Array.Copy(BitConverter.GetBytes(TeamPoints), 0, data, i, 4); i += 4;
			Array.Copy(BitConverter.GetBytes(DFP), 0, data, i, 2); i += 2;
			Array.Copy(BitConverter.GetBytes(EVP), 0, data, i, 2); i += 2;
			data[i++] = BlockParticle;
			data[i++] = BlockEffect;
			// Only the low 16 flags are written, matching the two bytes Set reads.
			Array.Copy(BitConverter.GetBytes(Class.GetUInt16()), 0, data, i, 2); i += 2;
			data[i++] = (byte)(ReqLevel - 1);
			data[i++] = (byte)EFR;
			data[i++] = (byte)ETH;
			data[i++] = (byte)EIC;
			data[i++] = (byte)EDK;
			data[i++] = (byte)ELT;
			data[i++] = DFPRange;
			data[i++] = EVPRange;
			data[i++] = StatBoost;
			data[i++] = TechBoost;
			data[i++] = Unknown1;
			data[i++] = Unknown2;
			if(hasStars)
				data[i++] = Stars;
			return data;
		}
		public override string ToString() {
			// One comma-separated row: ItemID as six hex digits, then Model and Texture with the
			// editor offsets still added, and the level in its zero-based stored form. Stars is
			// not included.
			return string.Empty +
				"0x" + ItemID.ToString("X6") + C.Comma +
				Name + C.Comma +
				ID + C.Comma +
				Model + C.Comma +
				Texture + C.Comma +
				TeamPoints + C.Comma +
				DFP + C.Comma +
				EVP + C.Comma +
				BlockParticle + C.Comma +
				BlockEffect + C.Comma +
				Class.Value + C.Comma +
				(ReqLevel - 1) + C.Comma +
				EFR + C.Comma +
				ETH + C.Comma +
				EIC + C.Comma +
				EDK + C.Comma +
				ELT + C.Comma +
				DFPRange + C.Comma +
				EVPRange + C.Comma +
				StatBoost + C.Comma +
				TechBoost + C.Comma +
				Unknown1 + C.Comma +
				Unknown2 +
				"";
		}
	}
}
