/*
 * Models one 20-byte weapon range record: two float distances, two angles and a target count. Set
 * converts the stored angles to whole degrees and Get converts them back, so an angle survives a
 * round trip only to the nearest degree. Index is a display key assigned by the owning list and is
 * not encoded.
 */
using System;
using System.Text;

namespace ItemPMT_Editor.ViewModel.Weapon_Range
{
    public class WeaponRangePMT : mvvm.ViewModelBase
    {
        private uint index;
        private float hDistance;
        private float vDistance;
        private uint hAngle;
        private uint vAngle;
        private uint targets;

        public uint Index
        {
            get { return index; }
            set { index = value; OnPropertyChanged("Index"); }
        }
        public float HDistance
        {
            get { return hDistance; }
            set { hDistance = value; OnPropertyChanged("HDistance"); }
        }
        public float VDistance
        {
            get { return vDistance; }
            set { vDistance = value; OnPropertyChanged("VDistance"); }
        }
        public uint HAngle
        {
            get { return hAngle; }
            set { hAngle = value; OnPropertyChanged("HAngle"); }
        }
        public uint VAngle
        {
            get { return vAngle; }
            set { vAngle = value; OnPropertyChanged("VAngle"); }
        }
        public uint Targets
        {
            get { return targets; }
            set { targets = value; OnPropertyChanged("Targets"); }
        }

        /// <summary>
        /// Two float distances, two angles and Targets, each four bytes wide.
        /// </summary>
        public static readonly int Size = 4 * 2 + 4 * 2 + 4; // 20

        public WeaponRangePMT()
        {

        }

        public void Set(byte[] data)
        {
            int i = 0;
            HDistance = BitConverter.ToSingle(data, i);
            i += 4;
            VDistance = BitConverter.ToSingle(data, i);
            i += 4;

            // Stored angles use 65536 units for 360 degrees, so this converts them to degrees
            float angle = BitConverter.ToInt32(data, i);
            i += 4;
            // The product is computed in float. 16384 units give 16384 * 360 / 65536 = 90 degrees,
            // while 100 units give about 0.549, which rounds to 1.
            angle = (angle * 360) / 65536;
            // Midpoints such as 0.5 round away from zero, giving 1.
            HAngle = (uint)Math.Round(angle, MidpointRounding.AwayFromZero);

            angle = BitConverter.ToInt32(data, i);
            i += 4;
            angle = (angle * 360) / 65536;
            VAngle = (uint)Math.Round(angle, MidpointRounding.AwayFromZero);

            // Offsets are the distances at 0 and 4, the angles at 8 and 12, and Targets at 16.
            Targets = BitConverter.ToUInt32(data, i);
            i += 4;
        }

        public byte[] Get()
        {
            int i = 0;

            byte[] data = new byte[Size];

            Array.Copy(BitConverter.GetBytes(HDistance), 0, data, i, 4);
            i += 4;
            Array.Copy(BitConverter.GetBytes(VDistance), 0, data, i, 4);
            i += 4;
            // Converts degrees back to 65536 units per turn, dividing in float so that Math.Round
            // sees the fraction: 1 degree becomes 182.
            Array.Copy(BitConverter.GetBytes((uint)Math.Round((float)(HAngle * 65536u) / 360u, MidpointRounding.AwayFromZero)), 0, data, i, 4);
            i += 4;
            // The vertical angle uses the same conversion, so 90 degrees gives 16384.
            Array.Copy(BitConverter.GetBytes((uint)Math.Round((float)(VAngle * 65536u) / 360u, MidpointRounding.AwayFromZero)), 0, data, i, 4);
            i += 4;
            Array.Copy(BitConverter.GetBytes(Targets), 0, data, i, 4);
            i += 4;

            return data;
        }
    }
}
