/*
 * Holds one 28-byte mag record as bindable properties and converts it to and from its binary form.
 * Set reads the fields in a fixed order through the property setters, so each one raises change
 * notifications. The ID setter also fills Name from a text list held by the owning ItemPMT. Get
 * writes the same fields back in the same order. PB, Model and Texture are stored shifted, and Set
 * and Get apply the shifts in opposite directions, so a read followed by a write restores the
 * input bytes. ItemID is not part of that record.
 */
using ItemPMT_Editor.Common;
using mvvm;
using System;
using ItemPMT_Editor.ViewModel.Extra;

namespace ItemPMT_Editor.ViewModel.Mag
{
    public class MagPMT : ViewModelBase
    {
        /// <summary>
        /// Record length in bytes: 4 ID + 2 model + 2 texture + 4 team points + 2 feed table + 1 PB
        /// + 1 activation + 8 trigger and boost bytes + 2 class flags + 2 reserved = 28 (0x1C).
        /// </summary>
        public static readonly int Size = 0x1C;
        /// <summary>
        /// Owning table that the ID setter reads names through, so it must be set before ID is
        /// assigned.
        /// </summary>
        private ItemPMT ipmt;

        private uint itemid;
        private string name;
        private int id;
        private short model;
        private short texture;
        private int teamPoints;
        private short feedTable;
        private sbyte pb;
        private byte activation;
        private byte pbFull;
        private byte lowHP;
        private byte death;
        private byte boss;
        private byte pbFullBoost;
        private byte lowHPBoost;
        private byte deathBoost;
        private byte bossBoost;
        private BitFlags _class;
        private ushort reserved;

        public uint ItemID
        {
            get { return this.itemid; }
            set
            {
                this.itemid = value;
                OnPropertyChanged("ItemID");
            }
        }
        public string Name
        {
            get { return this.name; }
            set { this.name = value; OnPropertyChanged("Name"); }
        }
        /// <summary>
        /// Each of these text properties indexes a PSOData list with the raw field value, and the
        /// matching setter raises a notification for it so bound text follows the number. PB uses
        /// its own list, while the eight trigger and boost bytes share one list.
        /// </summary>
        public string PBString { get { return PSOData.PBList[PB]; } }
        public string PBFullString { get { return PSOData.PBTriggerBoostList[PBFull]; } }
        public string LowHPString { get { return PSOData.PBTriggerBoostList[LowHP]; } }
        public string DeathString { get { return PSOData.PBTriggerBoostList[Death]; } }
        public string BossString { get { return PSOData.PBTriggerBoostList[Boss]; } }
        public string PBFullBoostString { get { return PSOData.PBTriggerBoostList[PBFullBoost]; } }
        public string LowHPBoostString { get { return PSOData.PBTriggerBoostList[LowHPBoost]; } }
        public string DeathBoostString { get { return PSOData.PBTriggerBoostList[DeathBoost]; } }
        public string BossBoostString { get { return PSOData.PBTriggerBoostList[BossBoost]; } }

        public int ID
        {
            get { return this.id; }
            set
            {
                this.id = value;
                OnPropertyChanged("ID");

                // Name comes from text list 1 at position id; an id at or past the list's end gets
                // the out_of_bounds text instead.
                if (ipmt.pso.Unitxt[1].Count > id)
                    Name = ipmt.pso.Unitxt[1][id];
                else
                    Name = Common.C.out_of_bounds;
            }
        }

        public short Model
        {
            get { return this.model; }
            set { this.model = value; OnPropertyChanged("Model"); }
        }

        public short Texture
        {
            get { return this.texture; }
            set { this.texture = value; OnPropertyChanged("Texture"); }
        }

        public int TeamPoints
        {
            get { return this.teamPoints; }
            set { this.teamPoints = value; OnPropertyChanged("TeamPoints"); }
        }


        public short FeedTable
        {
            get { return this.feedTable; }
            set { this.feedTable = value; OnPropertyChanged("FeedTable"); }
        }

        public sbyte PB
        {
            get { return this.pb; }
            // Held one above the stored byte (see Set), so 0 here stands for a stored 0xFF.
            set { this.pb = value; OnPropertyChanged("PB"); OnPropertyChanged("PBString"); }
        }

        public byte Activation
        {
            get { return this.activation; }
            set { this.activation = value; OnPropertyChanged("Activation"); }
        }

        public byte PBFull
        {
            get { return this.pbFull; }
            set { this.pbFull = value; OnPropertyChanged("PBFull"); OnPropertyChanged("PBFullString"); }
        }

        public byte LowHP
        {
            get { return this.lowHP; }
            set { this.lowHP = value; OnPropertyChanged("LowHP"); OnPropertyChanged("LowHPString"); }
        }

        public byte Death
        {
            get { return this.death; }
            set { this.death = value; OnPropertyChanged("Death"); OnPropertyChanged("DeathString"); }
        }

        public byte Boss
        {
            get { return this.boss; }
            set { this.boss = value; OnPropertyChanged("Boss"); OnPropertyChanged("BossString"); }
        }

        public byte PBFullBoost
        {
            get { return this.pbFullBoost; }
            set { this.pbFullBoost = value; OnPropertyChanged("PBFullBoost"); OnPropertyChanged("PBFullBoostString"); }
        }

        public byte LowHPBoost
        {
            get { return this.lowHPBoost; }
            set { this.lowHPBoost = value; OnPropertyChanged("LowHPBoost"); OnPropertyChanged("LowHPBoostString"); }
        }

        public byte DeathBoost
        {
            get { return this.deathBoost; }
            set { this.deathBoost = value; OnPropertyChanged("DeathBoost"); OnPropertyChanged("DeathBoostString"); }
        }

        public byte BossBoost
        {
            get { return this.bossBoost; }
            set { this.bossBoost = value; OnPropertyChanged("BossBoost"); OnPropertyChanged("BossBoostString"); }
        }

        public BitFlags Class
        {
            get { return this._class; }
            set { this._class = value; OnPropertyChanged("Class"); }
        }

        public ushort Reserved
        {
            get { return this.reserved; }
            set { this.reserved = value; OnPropertyChanged("Reserved"); }
        }

        /// <summary>
        /// The table is stored first because the setters that follow may depend on it. Class is a
        /// 16-bit flag set labelled with the class names. Model and Texture start at -1, the value
        /// that Set and Get leave unshifted.
        /// </summary>
        public MagPMT(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            Class = new BitFlags(BitFlags.DataType.USHORT);
            Class.SetNames(PSOData.classNames);

            Model = -1;
            Texture = -1;
        }

        /// <summary>
        /// Loads values from a byte array.
        /// </summary>
        /// <param name="data"></param>
        public void Set(byte[] data)
        {
            // Fields are read at running offsets in machine byte order through BitConverter
            // (little-endian on x86 and x64); data must hold at least 28 bytes from index 0.
            int offset = 0;

            // Assigning ID here also looks up Name through ipmt.
            ID = BitConverter.ToInt32(data, offset);            offset += 4;
            Model = BitConverter.ToInt16(data, offset);         offset += 2;
            Texture = BitConverter.ToInt16(data, offset);       offset += 2;
            TeamPoints = BitConverter.ToInt32(data, offset);    offset += 4;

            FeedTable = BitConverter.ToInt16(data, offset);     offset += 2;
            // Adds one and wraps without a check: a stored 0xFF becomes 256, which casts to 0, and
            // a stored 0 becomes 1; Get subtracts the one again.
            PB = (sbyte)(data[offset++] + 1);
            Activation = data[offset++];
            PBFull = data[offset++];
            LowHP = data[offset++];
            Death = data[offset++];
            Boss = data[offset++];
            PBFullBoost = data[offset++];
            LowHPBoost = data[offset++];
            DeathBoost = data[offset++];
            BossBoost = data[offset++];
            Class.Value = BitConverter.ToUInt16(data, offset); offset += 2;
            Reserved = BitConverter.ToUInt16(data, offset); offset += 2;

            // Applied after both are read; -1 is kept as is and any other value is raised, so a
            // stored model 0 becomes 0x10F (271) and a stored texture 2 becomes 0x129.
            if (Model != -1)
                Model += 0x10F;
            if (Texture != -1)
                Texture += 0x127;
        }

        /// <summary>
        /// Gets current values from the VM and writes them to a byte array.
        /// </summary>
        /// <returns>Mag data</returns>
        public byte[] Get()
        {
            // Working copies, so undoing the offsets does not change the bound Model and Texture
            // values.
            short curmodel;
            short curtexture;
            int offset = 0;

            byte[] data = new byte[Size];

            curmodel = this.Model;
            curtexture = this.Texture;

            // Reverses the shift from Set: a model of 271 is written as 0, and -1 stays -1.
            if (curmodel != -1)
                curmodel -= 0x10F;
            if (curtexture != -1)
                curtexture -= 0x127;

            Array.Copy(BitConverter.GetBytes(ID),           0, data, offset, 4);    offset += 4;
            Array.Copy(BitConverter.GetBytes(curmodel),     0, data, offset, 2);    offset += 2;
            Array.Copy(BitConverter.GetBytes(curtexture),   0, data, offset, 2);    offset += 2;
            Array.Copy(BitConverter.GetBytes(TeamPoints),   0, data, offset, 4);    offset += 4;
            Array.Copy(BitConverter.GetBytes(FeedTable),    0, data, offset, 2);    offset += 2;
            // A PB of 0 gives -1, which casts to 0xFF, so the round trip with Set restores the
            // stored byte.
            data[offset++] = (byte)(PB - 1);
            data[offset++] = Activation;
            data[offset++] = PBFull;
            data[offset++] = LowHP;
            data[offset++] = Death;
            data[offset++] = Boss;
            data[offset++] = PBFullBoost;
            data[offset++] = LowHPBoost;
            data[offset++] = DeathBoost;
            data[offset++] = BossBoost;
            // The flags are written as 16 bits taken from the BitFlags object; offset ends at 28,
            // filling the buffer exactly.
            Array.Copy(BitConverter.GetBytes(Class.GetUInt16()), 0, data, offset, 2); offset += 2;
            Array.Copy(BitConverter.GetBytes(Reserved), 0, data, offset, 2); offset += 2;

            return data;
        }
    }
}
