/*
 * Holds the hit sound table as three named groups of 118 entries and converts it to and from one
 * block of 3 × 472 = 1416 bytes. Set slices the block into one buffer per group, names each group
 * from PSOData.HitSFXGroupList and then names every entry. Get joins the groups back together in
 * order. Hunter, Ranger and Force are bindable values that Set and Get neither read nor write.
 */
using mvvm;
using System;
using System.Collections.ObjectModel;

namespace ItemPMT_Editor.ViewModel.SFX.Hit
{
    public class SFXHitVM : ViewModelBase
    {
        /// <summary>
        /// Fixed number of groups; Set and Get both use it rather than the data length.
        /// </summary>
        public static readonly int GroupCount = 3;

        private ItemPMT ipmt;
        private ObservableCollection<SFXHitGroup> group;
        private SFXHitGroup selectedGroup;

        private uint hunter;
        private uint ranger;
        private uint force;

        public ObservableCollection<SFXHitGroup> Group
        {
            get { return this.group; }
            set { this.group = value; OnPropertyChanged("Group"); }
        }

        public SFXHitGroup SelectedGroup
        {
            get { return this.selectedGroup; }
            set { this.selectedGroup = value; OnPropertyChanged("SelectedGroup"); }
        }

        public uint Hunter
        {
            get { return this.hunter; }
            set { this.hunter = value; OnPropertyChanged("Hunter"); }
        }

        public uint Ranger
        {
            get { return this.ranger; }
            set { this.ranger = value; OnPropertyChanged("Ranger"); }
        }

        public uint Force
        {
            get { return this.force; }
            set { this.force = value; OnPropertyChanged("Force"); }
        }

        public SFXHitVM(ItemPMT ipmt)
        {
            this.ipmt = ipmt;
            this.Group = new ObservableCollection<SFXHitGroup>();
        }

        public void Set(byte[] data)
        {
            // data must hold at least 1416 bytes, or the copy for the last group fails.
            this.Group.Clear();
            int offset = 0;
            for (int i = 0; i < GroupCount; ++i)
            {
                // 118 entries × 4 bytes = 472 bytes per group.
                byte[] buffer = new byte[(SFXHitGroup.Size1 + SFXHitGroup.Size2) * SFXHitPMT.Size];
                Array.Copy(data, offset, buffer, 0, buffer.Length);
                offset += buffer.Length;

                SFXHitGroup gr = new SFXHitGroup();
                gr.Name = Common.PSOData.HitSFXGroupList[i];
                gr.Set(buffer);
                this.Group.Add(gr);
            }
            RefreshNames();
        }

        public byte[] Get()
        {
            int offset = 0;
            // Group must contain at least three groups, as it does after Set.
            byte[] data = new byte[GroupCount * (SFXHitGroup.Size1 + SFXHitGroup.Size2) * SFXHitPMT.Size];
            for (int i = 0; i < GroupCount; ++i)
            {
                byte[] buffer = Group[i].Get();
                Array.Copy(buffer, 0, data, offset, buffer.Length);
                offset += buffer.Length;
            }

            return data;
        }

        public void RefreshNames()
        {
            for (int i = 0; i < this.Group.Count; ++i)
            {
                for (int j = 0; j < this.Group[i].List.Count; ++j)
                {
                    // Entry j is named from text list 2 at position j in every group, so the same
                    // position gets the same name across groups; positions past the list's end get
                    // the out_of_bounds text.
                    if (this.ipmt.pso.Unitxt[2].Count > j)
                        this.Group[i].List[j].Name = this.ipmt.pso.Unitxt[2][j];
                    else
                        this.Group[i].List[j].Name = Common.C.out_of_bounds;
                }
            }
        }
    }
}
