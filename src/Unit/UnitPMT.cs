/*
 * Models one unit record of 20 bytes, or 21 when a star byte follows, as change-notifying
 * properties. Set decodes the fields with BitConverter and Get writes them back at the same
 * offsets. Both take hasStars, and the two calls must agree on it for a round trip. Setting ID
 * resolves Name from the text table, and setting Stat also announces StatString so bound views
 * refresh the stat label.
 */
using ItemPMT_Editor.Common;
using System;
using System.Text;

namespace ItemPMT_Editor.ViewModel.Unit
{
    public class UnitPMT : mvvm.ViewModelBase
    {
        private ItemPMT ipmt;

        /// <summary>
        /// ItemID, Name and StatString are not part of the encoded record; Stars is encoded only
        /// when hasStars is true.
        /// </summary>
        private uint itemid;
        private string name;
        private byte stars;

        private int id;
        private short model;
        private short texture;
        private int teamPoints;
        private short stat;
        private short statAmount;
        private short mod;
        private UInt16 reserved1;

        public uint ItemID
        {
            get { return itemid; }
            set { itemid = value; OnPropertyChanged("ItemID"); }
        }
        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }
        public byte Stars
        {
            get { return stars; }
            set { stars = value; OnPropertyChanged("Stars"); }
        }

        /// <summary>
        /// Looks up the label for Stat in PSOData.UnitStatList, so Stat must be a valid index into
        /// that list whenever this is read.
        /// </summary>
        public string StatString
        {
            get { return PSOData.UnitStatList[(int)Stat]; }
        }

        public int ID
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("ID");
                // IDs below the second text table's count map to its entry; any other ID shows
                // C.out_of_bounds.
                if (ipmt.pso.Unitxt[1].Count > ID)
                {
                    Name = ipmt.pso.Unitxt[1][ID];
                }
                else
                {
                    Name = C.out_of_bounds;
                }
            }
        }
        public short Model
        {
            get { return model; }
            set { model = value; OnPropertyChanged("Model"); }
        }
        public short Texture
        {
            get { return texture; }
            set { texture = value; OnPropertyChanged("Texture"); }
        }
        public int TeamPoints
        {
            get { return teamPoints; }
            set { teamPoints = value; OnPropertyChanged("TeamPoints"); }
        }
        public short Stat
        {
            get { return stat; }
            // StatString has no setter, so its change notification is raised here whenever Stat
            // changes.
            set { stat = value; OnPropertyChanged("Stat"); OnPropertyChanged("StatString"); }
        }
        public short StatAmount
        {
            get { return statAmount; }
            set { statAmount = value; OnPropertyChanged("StatAmount"); }
        }
        public short Mod
        {
            get { return mod; }
            set { mod = value; OnPropertyChanged("Mod"); }
        }
        public ushort Reserved1
        {
            get { return reserved1; }
            set { reserved1 = value; OnPropertyChanged("Reserved1"); }
        }

        /// <summary>
        /// Field widths in order: ID, Model, Texture, TeamPoints, Stat, StatAmount, Mod, Reserved1.
        /// The optional star byte is not counted.
        /// </summary>
        public static readonly int Size = 4 + 2 + 2 + 4 + 2 + 2 + 2 + 2; // 20

        public UnitPMT(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            // A new entry starts with Model and Texture at -1 and Stat at 39.
            Model = -1;
            Texture = -1;
            Stat = 39;
        }

        /// <summary>
        /// Offsets are ID 0, Model 4, Texture 6, TeamPoints 8, Stat 12, StatAmount 14, Mod 16 and
        /// Reserved1 18. With hasStars the star byte is at 20, so data then needs 21 bytes.
        /// </summary>
        public void Set(byte[] data, bool hasStars = false)
        {
            int i = 0;
            ID = BitConverter.ToInt32(data, i);
            i += 4;

            Model = BitConverter.ToInt16(data, i);
            i += 2;
            Texture = BitConverter.ToInt16(data, i);
            i += 2;
            TeamPoints = BitConverter.ToInt32(data, i);
            i += 4;
            Stat = BitConverter.ToInt16(data, i);
            i += 2;
            StatAmount = BitConverter.ToInt16(data, i);
            i += 2;
            Mod = BitConverter.ToInt16(data, i);
            i += 2;
            Reserved1 = BitConverter.ToUInt16(data, i);
            i += 2;
            if (hasStars)
            {
                Stars = data[i++];
            }
        }
        public byte[] Get(bool hasStars = false)
        {
            int i = 0;

            // With hasStars the array is 21 bytes and Stars goes last.
            byte[] data = new byte[Size + (hasStars ? 1 : 0)];
            Array.Copy(BitConverter.GetBytes(this.ID), 0, data, i, 4);
            i += 4;

            Array.Copy(BitConverter.GetBytes(this.Model), 0, data, i, 2);
            i += 2;
            Array.Copy(BitConverter.GetBytes(this.Texture), 0, data, i, 2);
            i += 2;
            Array.Copy(BitConverter.GetBytes(this.TeamPoints), 0, data, i, 4);
            i += 4;
            Array.Copy(BitConverter.GetBytes(this.Stat), 0, data, i, 2);
            i += 2;
            Array.Copy(BitConverter.GetBytes(this.StatAmount), 0, data, i, 2);
            i += 2;
            Array.Copy(BitConverter.GetBytes(this.Mod), 0, data, i, 2);
            i += 2;
            Array.Copy(BitConverter.GetBytes(this.Reserved1), 0, data, i, 2);
            i += 2;
            if (hasStars)
            {
                data[i++] = Stars;
            }
            return data;
        }
    }
}
