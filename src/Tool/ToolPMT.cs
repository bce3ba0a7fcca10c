/*
 * Models one 24-byte tool record and keeps it editable through change-notifying properties. Set
 * decodes the fields from a byte array with BitConverter, and Get encodes them back in the same
 * order and widths, so a Set followed by Get yields the same 24 bytes. Setting ID also fills Name
 * from the text table reached through ipmt. The usage bit flags take their names from PSOData.
 */
using System;
using System.Text;
using ItemPMT_Editor.Common;

namespace ItemPMT_Editor.ViewModel.Tool
{
    public class ToolPMT : mvvm.ViewModelBase
    {
        private ItemPMT ipmt;

        /// <summary>
        /// ItemID and Name are editor-side values; Get writes neither of them.
        /// </summary>
        private uint itemid;
        private string name;

        private int id;
        private short model;
        private short texture;
        private int teamPoints;
        private short amount;
        private short tech;
        private int cost;
        private Extra.BitFlags use;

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

        public int ID
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("ID");
                // IDs below the length of the second text table take their name from it; larger
                // IDs show C.out_of_bounds. Set assigns ID, so every loaded record runs this
                // lookup, and ipmt.pso must already hold its text tables.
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
        public short Amount
        {
            get { return amount; }
            set { amount = value; OnPropertyChanged("Amount"); }
        }
        public short Tech
        {
            get { return tech; }
            set { tech = value; OnPropertyChanged("Tech"); }
        }
        public int Cost
        {
            get { return cost; }
            set { cost = value; OnPropertyChanged("Cost"); }
        }
        public Extra.BitFlags Use
        {
            get { return use; }
            set { use = value; OnPropertyChanged("Use"); }
        }

        public ToolPMT(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            // Use is created here, before any Set call, because Set writes into Use.Value rather
            // than replacing the object.
            Use = new Extra.BitFlags(Extra.BitFlags.DataType.UINT);
            Use.SetNames(PSOData.usageNames);

            // New entries start with Model and Texture at -1 until Set overwrites them.
            Model = -1;
            Texture = -1;
        }

        /// <summary>
        /// Field widths in record order: ID, Model, Texture, TeamPoints, Amount, Tech, Cost, Use.
        /// </summary>
        public static readonly int Size = 4 + 2 + 2 + 4 + 2 + 2 + 4 + 4; // 24

        /// <summary>
        /// Offsets are ID 0, Model 4, Texture 6, TeamPoints 8, Amount 12, Tech 14, Cost 16 and Use
        /// 20. Data needs at least 24 bytes, or BitConverter throws. Values are read in the
        /// machine's byte order.
        /// </summary>
        public void Set(byte[] data)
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
            Amount = BitConverter.ToInt16(data, i);
            i += 2;
            Tech = BitConverter.ToInt16(data, i);
            i += 2;
            Cost = BitConverter.ToInt32(data, i);
            i += 4;
            Use.Value = BitConverter.ToUInt32(data, i);
            i += 4;
        }
        /// <summary>
        /// Writes the fields at the same offsets Set reads them from, into a fresh Size-byte array.
        /// </summary>
        public byte[] Get()
        {
            int i = 0;

            byte[] data = new byte[Size];
            Array.Copy(BitConverter.GetBytes(ID), 0, data, i, 4);
            i += 4;

            Array.Copy(BitConverter.GetBytes(Model), 0, data, i, 2);
            i += 2;
            Array.Copy(BitConverter.GetBytes(Texture), 0, data, i, 2);
            i += 2;
            Array.Copy(BitConverter.GetBytes(TeamPoints), 0, data, i, 4);
            i += 4;
            Array.Copy(BitConverter.GetBytes(Amount), 0, data, i, 2);
            i += 2;
            Array.Copy(BitConverter.GetBytes(Tech), 0, data, i, 2);
            i += 2;
            Array.Copy(BitConverter.GetBytes(Cost), 0, data, i, 4);
            i += 4;
            Array.Copy(BitConverter.GetBytes(Use.GetUInt32()), 0, data, i, 4);
            i += 4;

            return data;
        }
    }
}
