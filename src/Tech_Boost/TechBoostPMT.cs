/*
 * Models one 24-byte record made of three eight-byte slots, each holding a technique byte, a
 * pierce byte, two skipped bytes and a float boost. Set shifts each technique byte up by one and
 * scales each float to a whole-number percentage; Get reverses both steps, so the properties hold
 * the edited form and the bytes hold the stored form. The Tech setters keep Tech1String to
 * Tech3String in step with PSOData.TechniquesList, where 0 means no technique.
 */
using System;
using ItemPMT_Editor.Common;
using mvvm;

namespace ItemPMT_Editor.ViewModel.Tech_Boost
{
    public class TechBoostPMT : ViewModelBase
    {
        #region Fields

        #region Private Fields

        private ItemPMT ipmt;

        /// <summary>
        /// Row position assigned by TechBoostVM; it is not part of the record.
        /// </summary>
        private uint index;

        private string tech1String;
        private string tech2String;
        private string tech3String;
        private byte tech1;
        private byte tech2;
        private byte tech3;
        private byte pierce1;
        private byte pierce2;
        private byte pierce3;
        private uint boost1;
        private uint boost2;
        private uint boost3;

        #endregion
        #endregion
        #region Properties

        public uint Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }

        public string Tech1String
        {
            get { return tech1String; }
            set
            {
                tech1String = value;
                OnPropertyChanged("Tech1String");
            }
        }

        public string Tech2String
        {
            get { return tech2String; }
            set
            {
                tech2String = value;
                OnPropertyChanged("Tech2String");
            }
        }

        public string Tech3String
        {
            get { return tech3String; }
            set
            {
                tech3String = value;
                OnPropertyChanged("Tech3String");
            }
        }

        public byte Tech1
        {
            get { return tech1; }
            set
            {
                tech1 = value;
                OnPropertyChanged("Tech1");

                // Tech is one more than the stored byte, so 0 means none and Tech 1 names
                // TechniquesList[0]; values past the end of the list show C.out_of_bounds.
                if (Tech1 == 0)
                {
                    Tech1String = C.None;
                }
                else if (PSOData.TechniquesList.Count > (Tech1 - 1))
                {
                    Tech1String = PSOData.TechniquesList[Tech1 - 1].Trim();
                }
                else
                {
                    Tech1String = C.out_of_bounds;
                }
            }
        }

        public byte Tech2
        {
            get { return tech2; }
            set
            {
                tech2 = value;
                OnPropertyChanged("Tech2");

                // Same mapping as Tech1: a Tech2 of n shows TechniquesList[n - 1], trimmed of
                // surrounding white space.
                if (Tech2 == 0)
                {
                    Tech2String = C.None;
                }
                else if (PSOData.TechniquesList.Count > (Tech2 - 1))

                {
                    Tech2String = PSOData.TechniquesList[Tech2 - 1].Trim();
                }
                else
                {
                    Tech2String = C.out_of_bounds;
                }
            }
        }

        public byte Tech3
        {
            get { return tech3; }
            set
            {
                tech3 = value;
                OnPropertyChanged("Tech3");

                // Same mapping again; for example, a Tech3 of 5 shows TechniquesList[4] when the
                // list has at least five entries.
                if (Tech3 == 0)
                {
                    Tech3String = C.None;
                }
                else if (PSOData.TechniquesList.Count > (Tech3 - 1))
                {
                    Tech3String = PSOData.TechniquesList[Tech3 - 1].Trim();
                }
                else
                {
                    Tech3String = C.out_of_bounds;
                }
            }
        }

        public byte Pierce1
        {
            get { return pierce1; }
            set
            {
                pierce1 = value;
                OnPropertyChanged("Pierce1");
            }
        }

        public byte Pierce2
        {
            get { return pierce2; }
            set
            {
                pierce2 = value;
                OnPropertyChanged("Pierce2");
            }
        }

        public byte Pierce3
        {
            get { return pierce3; }
            set
            {
                pierce3 = value;
                OnPropertyChanged("Pierce3");
            }
        }

        public uint Boost1
        {
            get { return boost1; }
            set
            {
                boost1 = value;
                OnPropertyChanged("Boost1");
            }
        }

        public uint Boost2
        {
            get { return boost2; }
            set
            {
                boost2 = value;
                OnPropertyChanged("Boost2");
            }
        }

        public uint Boost3
        {
            get { return boost3; }
            set
            {
                boost3 = value;
                OnPropertyChanged("Boost3");
            }
        }

        /// <summary>
        /// Three slots of 1 + 1 + 2 + 4 bytes each: 3 * 8 = 24.
        /// </summary>
        public static readonly int Size = 24;

        #endregion
        #region Methods

        #region Public Methods

        public TechBoostPMT(ItemPMT ipmt)
        {
            this.ipmt = ipmt;

            // Assigning 0 fills the three name strings with C.None before any data is read.
            Tech1 = 0;
            Tech2 = 0;
            Tech3 = 0;
        }

        /// <summary>
        /// Expects at least 24 bytes; the offset advances one eight-byte slot at a time from 0.
        /// </summary>
        public void Set(byte[] data)
        {
            int offset = 0;

            // Adding one wraps in byte arithmetic: a stored 0xFF becomes Tech 0 (none), and a
            // stored 0 becomes Tech 1.
            Tech1 = (byte)(data[offset++] + 1);
            Pierce1 = data[offset++];
            // Offsets 2 and 3 of each slot are skipped, and their contents are not kept.
            offset++;
            offset++;
            // The float is multiplied by 100 and rounded half away from zero, so a stored 0.25
            // gives 25 and 1.5 gives 150.
            Boost1 = (uint)Math.Round(BitConverter.ToSingle(data, offset) * 100, MidpointRounding.AwayFromZero);
            offset += sizeof(float);

            // The second slot starts at offset 8 and the third at offset 16.
            Tech2 = (byte)(data[offset++] + 1);
            Pierce2 = data[offset++];
            offset++;
            offset++;
            Boost2 = (uint)Math.Round(BitConverter.ToSingle(data, offset) * 100, MidpointRounding.AwayFromZero);
            offset += sizeof(float);

            Tech3 = (byte)(data[offset++] + 1);
            Pierce3 = data[offset++];
            offset++;
            offset++;
            Boost3 = (uint)Math.Round(BitConverter.ToSingle(data, offset) * 100, MidpointRounding.AwayFromZero);
            offset += sizeof(float);
        }

        /// <summary>
        /// Starts from a zero-filled array, so the skipped bytes of every slot come out as 0.
        /// </summary>
        public byte[] Get()
        {
            int offset = 0;
            byte[] ret = new byte[Size];

            // Subtracting one undoes the shift from Set; a Tech of 0 wraps to 0xFF in the cast.
            ret[offset++] = (byte)(Tech1 - 1);
            ret[offset++] = Pierce1;
            offset++;
            offset++;
            // Divides by 100 and rounds to three decimals before converting back to float, so a
            // Boost of 25 is written as 0.25.
            Array.Copy(BitConverter.GetBytes((float)Math.Round(Boost1 / 100f, 3, MidpointRounding.AwayFromZero)), 0, ret, offset, sizeof(float));
            offset += sizeof(float);

            ret[offset++] = (byte)(Tech2 - 1);
            ret[offset++] = Pierce2;
            offset++;
            offset++;
            Array.Copy(BitConverter.GetBytes((float)Math.Round(Boost2 / 100f, 3, MidpointRounding.AwayFromZero)), 0, ret, offset, sizeof(float));
            offset += sizeof(float);

            // The third slot starts at offset 16 and ends at 24, filling the array exactly.
            ret[offset++] = (byte)(Tech3 - 1);
            ret[offset++] = Pierce3;
            offset++;
            offset++;
            Array.Copy(BitConverter.GetBytes((float)Math.Round(Boost3 / 100f, 3, MidpointRounding.AwayFromZero)), 0, ret, offset, sizeof(float));
            offset += sizeof(float);

            return ret;
        }

        #endregion
        #region Private Methods

        #endregion
        #endregion
    }
}
