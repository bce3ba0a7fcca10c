/*
 * One hit sound entry: a 4-byte sound value plus a display name that SFXHitVM.RefreshNames fills
 * from the entry's position in its group.
 */
using mvvm;

namespace ItemPMT_Editor.ViewModel.SFX.Hit
{
    public class SFXHitPMT : ViewModelBase
    {
        /// <summary>
        /// Byte length of one entry; SFXHitGroup and SFXHitVM size their buffers with it.
        /// </summary>
        public static readonly int Size = 0x04;

        private string name;
        private uint sfx;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; OnPropertyChanged("Name"); }
        }

        public uint SFX
        {
            get { return this.sfx; }
            set { this.sfx = value; OnPropertyChanged("SFX"); }
        }

        public SFXHitPMT()
        {

        }
    }
}
