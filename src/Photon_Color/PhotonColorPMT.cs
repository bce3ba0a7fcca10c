/*
 * Holds one 36-byte photon colour record: a transition value followed by two colours, each stored
 * as four floats in A, R, G, B order. Set converts each float in the range 0 to 1 to a byte by
 * scaling with 255. Get divides back and rounds to three decimals, so values survive a read and
 * write. Whenever Transition or either colour changes, SetResult rebuilds Result, a brush the view
 * can show. Index is not part of the record.
 */
using ItemPMT_Editor.Common;
using mvvm;
using System;
using System.Windows.Media;

namespace ItemPMT_Editor.ViewModel.Photon_Color
{
    public class PhotonColorPMT : ViewModelBase
    {
        /// <summary>
        /// A 4-byte transition plus eight 4-byte floats = 36 (0x24).
        /// </summary>
        public static readonly int Size = 0x24;

        /// <summary>
        /// Row position, set by PhotonColorVM; it is not stored in the record.
        /// </summary>
        private uint index;

        private int transition;
        private Color color1;
        private Color color2;
        private LinearGradientBrush result;

        public uint Index
        {
            get { return this.index; }
            set { this.index = value; OnPropertyChanged("Index"); }
        }

        public int Transition
        {
            get { return this.transition; }
            set { this.transition = value; OnPropertyChanged("Transition"); SetResult(); }
        }

        public Color Color1
        {
            get { return this.color1; }
            set { this.color1 = value; OnPropertyChanged("Color1"); SetResult(); }
        }

        public Color Color2
        {
            get { return this.color2; }
            set { this.color2 = value; OnPropertyChanged("Color2"); SetResult(); }
        }

        public LinearGradientBrush Result
        {
            get { return this.result; }
            set { this.result = value; OnPropertyChanged("Result"); }
        }

        /// <summary>
        /// Assigning the colours here also runs SetResult, so Result is not null after
        /// construction.
        /// </summary>
        public PhotonColorPMT()
        {
            Color1 = Colors.Black;
            Color2 = Colors.Black;
        }

        /// <summary>
        /// A Transition of 0 gives a single-colour brush of Color1; any other value gives a
        /// horizontal gradient (angle 0) from Color1 to Color2.
        /// </summary>
        private void SetResult()
        {
            if (Transition == 0)
            {
                Result = new LinearGradientBrush(Color1, Color1, 0);
            }
            else
            {
                Result = new LinearGradientBrush(Color1, Color2, 0);
            }
        }

        public void Set(byte[] data)
        {
            int offset = 0;

            // Arguments are evaluated left to right, so the offset += 4 inside each later argument
            // walks through the 32 float bytes in order, starting at offset 4.
            Transition = BitConverter.ToInt32(data, offset); offset += 4;
            // Each float is scaled by 255 and rounded to the nearest integer with ties to even, so
            // 0.5 gives 127.5, which rounds to 128.
            Color1 = Color.FromArgb(
                (byte)(Math.Round(BitConverter.ToSingle(data, offset) * 0xFF)), //A
                (byte)(Math.Round(BitConverter.ToSingle(data, offset += 4) * 0xFF)), //R
                (byte)(Math.Round(BitConverter.ToSingle(data, offset += 4) * 0xFF)), //G
                (byte)(Math.Round(BitConverter.ToSingle(data, offset += 4) * 0xFF))  //B
                );
            Color2 = Color.FromArgb(
                (byte)(Math.Round(BitConverter.ToSingle(data, offset += 4) * 0xFF)), //A
                (byte)(Math.Round(BitConverter.ToSingle(data, offset += 4) * 0xFF)), //R
                (byte)(Math.Round(BitConverter.ToSingle(data, offset += 4) * 0xFF)), //G
                (byte)(Math.Round(BitConverter.ToSingle(data, offset += 4) * 0xFF))  //B
                );
            // Rebuilds the brush once more, after both colours are in place.
            SetResult();
        }

        public byte[] Get()
        {
            int offset = 0;
            byte[] data = new byte[Size];

            Array.Copy(BitConverter.GetBytes(Transition), 0, data, offset, 4); offset += 4;
            // Each byte is divided by 255 and rounded to three places through decimal with ties
            // away from zero. For example, 128 gives 0.50196, which is written as 0.502 and which
            // Set reads back as 128.01, rounded to 128.
            Array.Copy(BitConverter.GetBytes((float)(Math.Round((decimal)(Color1.A / (float)0xFF), 3, MidpointRounding.AwayFromZero))), 0, data, offset, 4); offset += 4;
            Array.Copy(BitConverter.GetBytes((float)(Math.Round((decimal)(Color1.R / (float)0xFF), 3, MidpointRounding.AwayFromZero))), 0, data, offset, 4); offset += 4;
            Array.Copy(BitConverter.GetBytes((float)(Math.Round((decimal)(Color1.G / (float)0xFF), 3, MidpointRounding.AwayFromZero))), 0, data, offset, 4); offset += 4;
            Array.Copy(BitConverter.GetBytes((float)(Math.Round((decimal)(Color1.B / (float)0xFF), 3, MidpointRounding.AwayFromZero))), 0, data, offset, 4); offset += 4;

            Array.Copy(BitConverter.GetBytes((float)(Math.Round((decimal)(Color2.A / (float)0xFF), 3, MidpointRounding.AwayFromZero))), 0, data, offset, 4); offset += 4;
            Array.Copy(BitConverter.GetBytes((float)(Math.Round((decimal)(Color2.R / (float)0xFF), 3, MidpointRounding.AwayFromZero))), 0, data, offset, 4); offset += 4;
            Array.Copy(BitConverter.GetBytes((float)(Math.Round((decimal)(Color2.G / (float)0xFF), 3, MidpointRounding.AwayFromZero))), 0, data, offset, 4); offset += 4;
            Array.Copy(BitConverter.GetBytes((float)(Math.Round((decimal)(Color2.B / (float)0xFF), 3, MidpointRounding.AwayFromZero))), 0, data, offset, 4); offset += 4;
            return data;
        }
    }
}
