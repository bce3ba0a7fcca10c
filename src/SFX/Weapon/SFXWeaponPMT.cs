/*
 * Holds one 32-byte weapon sound record as bindable properties: four sound-and-pitch pairs, two
 * for attacks and two for hits. Set reads the eight 4-byte values in a fixed order, and Get writes
 * them back in the same order. Both use machine byte order through BitConverter. Index labels the
 * row and is not stored in the record.
 */
using mvvm;
using System;

namespace ItemPMT_Editor.ViewModel.SFX.Weapon
{
    public class SFXWeaponPMT : ViewModelBase
    {
        /// <summary>
        /// Eight 4-byte fields: 8 × 4 = 32 (0x20).
        /// </summary>
        public static readonly int Size = 0x20;

        /// <summary>
        /// Row label set by SFXWeaponVM; Set and Get do not touch it.
        /// </summary>
        private uint index;
        private uint attack1;
        /// <summary>
        /// The pitch fields are signed and the sound fields unsigned, and each pitch follows its
        /// sound in the record.
        /// </summary>
        private int  aPitch1;
        private uint attack2;
        private int  aPitch2;
        private uint hit1;
        private int  hPitch1;
        private uint hit2;
        private int  hPitch2;

        public uint Index
        {
            get { return this.index; }
            set { this.index = value; OnPropertyChanged("Index"); }
        }

        public uint Attack1
        {
            get { return this.attack1; }
            set { this.attack1 = value; OnPropertyChanged("Attack1"); }
        }

        public int APitch1
        {
            get { return this.aPitch1; }
            set { this.aPitch1 = value; OnPropertyChanged("APitch1"); }
        }

        public uint Attack2
        {
            get { return this.attack2; }
            set { this.attack2 = value; OnPropertyChanged("Attack2"); }
        }

        public int APitch2
        {
            get { return this.aPitch2; }
            set { this.aPitch2 = value; OnPropertyChanged("APitch2"); }
        }

        public uint Hit1
        {
            get { return this.hit1; }
            set { this.hit1 = value; OnPropertyChanged("Hit1"); }
        }

        public int HPitch1
        {
            get { return this.hPitch1; }
            set { this.hPitch1 = value; OnPropertyChanged("HPitch1"); }
        }

        public uint Hit2
        {
            get { return this.hit2; }
            set { this.hit2 = value; OnPropertyChanged("Hit2"); }
        }

        public int HPitch2
        {
            get { return this.hPitch2; }
            set { this.hPitch2 = value; OnPropertyChanged("HPitch2"); }
        }

        public SFXWeaponPMT()
        {

        }

        public void Set(byte[] data)
        {
            // Record order is Attack1, APitch1, Attack2, APitch2, Hit1, HPitch1, Hit2, HPitch2 at
            // offsets 0, 4, 8 and so on up to 28; data must hold at least 32 bytes.
            int offset = 0;
            Attack1 = BitConverter.ToUInt32(data, offset);      offset += 4;
            APitch1 = BitConverter.ToInt32(data, offset);       offset += 4;
            Attack2 = BitConverter.ToUInt32(data, offset);      offset += 4;
            APitch2 = BitConverter.ToInt32(data, offset);       offset += 4;
            Hit1 = BitConverter.ToUInt32(data, offset);         offset += 4;
            HPitch1 = BitConverter.ToInt32(data, offset);       offset += 4;
            Hit2 = BitConverter.ToUInt32(data, offset);         offset += 4;
            HPitch2 = BitConverter.ToInt32(data, offset);       offset += 4;
        }

        public byte[] Get()
        {
            int offset = 0;
            // The buffer is filled exactly, and offset ends at 32.
            byte[] data = new byte[Size];

            Array.Copy(BitConverter.GetBytes(Attack1),    0, data, offset, 4);    offset += 4;
            Array.Copy(BitConverter.GetBytes(APitch1),    0, data, offset, 4);    offset += 4;
            Array.Copy(BitConverter.GetBytes(Attack2),    0, data, offset, 4);    offset += 4;
            Array.Copy(BitConverter.GetBytes(APitch2),    0, data, offset, 4);    offset += 4;
            Array.Copy(BitConverter.GetBytes(Hit1),       0, data, offset, 4);    offset += 4;
            Array.Copy(BitConverter.GetBytes(HPitch1),    0, data, offset, 4);    offset += 4;
            Array.Copy(BitConverter.GetBytes(Hit2),       0, data, offset, 4);    offset += 4;
            Array.Copy(BitConverter.GetBytes(HPitch2),    0, data, offset, 4);    offset += 4;

            return data;
        }
    }
}
