/*
 * Holds one attack-animation byte for each slot of a fixed 238-slot table, and lets the UI pick
 * each value from the shared PSOData.AttackAnimationList. AttackAnimationVM.Set turns each input
 * byte into an AttackAnimationPMT, and Get writes them back one byte each in the same order.
 */
using System;
using System.Collections.ObjectModel;
using ItemPMT_Editor.Common;
using mvvm;

namespace ItemPMT_Editor.ViewModel.Attack_Animation
{
    public class AttackAnimationPMT : ViewModelBase
    {
        public static readonly int Size = 1;

        private ItemPMT ipmt;
        private uint index;
        private byte animation;

        public uint Index
        {
            get { return this.index; }
            set { this.index = value; this.OnPropertyChanged("Index"); }
        }
        public string AnimationString
        {
            // The byte indexes the shared name list directly, so a value past the list's end makes
            // this getter throw ArgumentOutOfRangeException.
            get { return PSOData.AttackAnimationList[this.Animation]; }
        }

        public byte Animation
        {
            get { return this.animation; }
            // AnimationString is derived from Animation, so both change notices are raised.
            set { this.animation = value; this.OnPropertyChanged("Animation"); this.OnPropertyChanged("AnimationString"); }
        }

        public AttackAnimationPMT(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
        }
    }

    public class AttackAnimationVM : ViewModelBase
    {
        public static readonly int PMTCount = 238;

        private ItemPMT ipmt;
        private ObservableCollection<AttackAnimationPMT> list;
        public ObservableCollection<string> cbList;

        public ObservableCollection<AttackAnimationPMT> List
        {
            get { return this.list; }
            set { this.list = value; this.OnPropertyChanged("List"); }
        }
        public ObservableCollection<string> CBList
        {
            get { return this.cbList; }
            set { this.cbList = value; this.OnPropertyChanged("CBList"); }
        }

        public AttackAnimationVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            this.List = new ObservableCollection<AttackAnimationPMT>();
            // CBList holds the same collection object as PSOData.AttackAnimationList, not a copy.
            this.CBList = PSOData.AttackAnimationList;
        }

        public void Set(byte[] data)
        {
            this.List.Clear();
            for (int i = 0; i < PMTCount; i++)
            {
                AttackAnimationPMT a = new AttackAnimationPMT(this.ipmt);
                // The slot number sits in the second byte of Index; e.g. slot 3 gets 0x300.
                a.Index = (uint)(i << 8);
                // Only the first 238 bytes are read, and shorter input throws
                // IndexOutOfRangeException.
                a.Animation = data[i];
                this.List.Add(a);
            }
        }
        public byte[] Get()
        {
            int i;
            // Get needs List to hold at least PMTCount entries, as Set leaves it; any entries
            // beyond 238 are not written.
            byte[] data = new byte[PMTCount];

            for (i = 0; i < PMTCount; i++)
            {
                data[i] = this.List[i].Animation;
            }

            return data;
        }
        
    }
}
