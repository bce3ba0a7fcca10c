/*
 * Loads an item parameter file, decompressing it when the name ends in .prs, and parses it into a
 * new ItemPMT. Only after parsing succeeds does it record the folder and name, retitle the window
 * and enable the save, export and patch commands. Saving writes ItemPMT.Get() back to that
 * location or to one chosen in a dialog. A 21-entry byte list, restored from a Base64 application
 * setting, marks which tabs are on. The tab commands rewrite that list, and SelectTab then moves
 * SelectedTab to the nearest nonzero entry.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Controls;
using System.IO;
using mvvm;
using ItemPMT_Editor.View;
using ItemPMT_Editor.Common;

namespace ItemPMT_Editor.ViewModel
{
    public class MainVM : ViewModelBase
    {
        /// <summary>
        /// Owner window for the dialogs, and the window that the exit and maximize commands act on.
        /// </summary>
        public Window w;
        private String windowTitle;
        private ObservableCollection<byte> tab;
        private int selectedTab;
        private ItemPMT itemPMT;

        /// <summary>
        /// Folder of the opened file, kept with a trailing separator so that path + file rebuilds
        /// the full name for a plain save and seeds the save-as dialog.
        /// </summary>
        private String path;
        private String file;

        public PSOData psod;

        public String WindowTitle
        {
            get { return windowTitle; }
            set
            {
                if (value != windowTitle)
                {
                    windowTitle = value;
                    OnPropertyChanged("WindowTitle");
                }
            }
        }

        public ObservableCollection<byte> Tab
        {
            get { return tab; }
            set { tab = value; OnPropertyChanged("Tab"); }
        }

        public int SelectedTab
        {
            get { return selectedTab; }
            set { selectedTab = value; OnPropertyChanged("SelectedTab"); }
        }

        public ItemPMT ItemPMT
        {
            get { return itemPMT; }
            set { itemPMT = value; OnPropertyChanged("ItemPMT"); }
        }

        public MainVM(Window w)
        {
            this.w = w;

            WindowTitle = ((AssemblyTitleAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0]).Title;

            COpen = new Command(FOpen);
            // Save, export and patch start disabled and are enabled only by a successful open,
            // because all of them need ItemPMT.
            CSave = new Command(FSave, false);
            CLive = new Command(FLive);
            CExit = new Command(FExit);
            CExport = new Command(FExport, false);
            CPatch = new Command(FPatch, false);
            CWindow = new Command(FWindow);
            CTab = new Command(FTab);
            CAbout = new Command(FAbout);
            CDonate = new Command(FDonate);

            psod = new PSOData();

            InitTabs();
        }
        
        public Command COpen { get; set; }
        private void FOpen(Object o)
        {
            String file = F.LoadFile(w, C.filter_bin_prs_all);
            if (file == null) return;

            // The .prs test decides whether LoadData decompresses; a null result here, or a failed
            // Set below, leaves the previous file, title and commands as they were.
            Byte[] data = F.LoadData(file, file.EndsWith(".prs"));
            if (data == null) return;

            ItemPMT ipmt = new ItemPMT(this);
            if (!ipmt.Set(data)) return;

            path = Path.GetDirectoryName(file) + Path.DirectorySeparatorChar;
            this.file = Path.GetFileName(file);
            WindowTitle = ((AssemblyTitleAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0]).Title + " - [" + file + "]";
            CSave.SetCanExecute(true);
            CPatch.SetCanExecute(true);
            CExport.SetCanExecute(true);
            CLive.SetCanExecute(true);

            // Unitxt is loaded from the new file's folder before ItemPMT is replaced, and
            // ReparseUnitxt runs after the assignment, so it acts on the newly parsed object.
            psod.LoadUnitxt(path, false);
            ItemPMT = ipmt;
            ItemPMT.ReparseUnitxt();
        }

        public Command CSave { get; set; }
        private void FSave(Object o)
        {
            // 0 writes back to the opened file and 1 asks through a save dialog that starts at
            // that file; any other value leaves file null, so nothing is written.
            int index = Convert.ToInt32(o);
            String file = null;
            switch (index)
            {
                case 0: file = path + this.file; break;
                case 1: file = F.SaveFile(w, C.filter_bin_prs_all, true, true, path, this.file); break;
            }

            if (String.IsNullOrWhiteSpace(file)) return;

            // After a save-as only the title changes; path and this.file still name the opened
            // file, so a later plain save writes there.
            Byte[] data = ItemPMT.Get();
            if (data != null)
                if (F.SaveData(file, data, file.EndsWith(".prs")))
                    WindowTitle = ((AssemblyTitleAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0]).Title + " - [" + file + "]";
        }

        public Command CLive { get; set; }
        private void FLive(Object o)
        {
            MessageBox.Show("You are not allowed to use this feature.", "Live Editing", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public Command CExit { get; set; }
        private void FExit(Object o)
        {
            w.Close();
        }

        public Command CPatch { get; set; }
        private void FPatch(Object o)
        {
            MessageBox.Show("This feature is no longer used.\nThe DLL automatically updates any required values", "Patch", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public Command CWindow { get; set; }
        private void FWindow(Object o)
        {
            // Only parameter 0 has an effect: it toggles between maximized and normal.
            int index = Convert.ToInt32(o);
            if (index == 0)
            {
                if (w.WindowState == WindowState.Maximized)
                    w.WindowState = WindowState.Normal;
                else w.WindowState = WindowState.Maximized;
            }
        }

        public Command CTab { get; set; }
        private void FTab(Object o)
        {
            // -1 turns every entry on, -2 turns off all but the selected one, and -3 keeps a fixed
            // set of eight indices on; other values change nothing but still re-run SelectTab.
            int index = Convert.ToInt32(o);
            switch (index)
            {
                case -1: for (int i = 0; i < Tab.Count; ++i) Tab[i] = 1; break;
                case -2: for (int i = 0; i < Tab.Count; ++i) if (i != SelectedTab) Tab[i] = 0; break;
                case -3:
                    for (int i = 0; i < Tab.Count; ++i)
                    {
                        if (i == 0 || i == 1 || i == 2 || i == 3 || i == 4 || i == 16 || i == 19 || i == 20) Tab[i] = 1;
                        else Tab[i] = 0;
                    }
                    break;
                default: break;
            }
            // Turning entries off can leave SelectedTab on a zero entry, so the selection is moved
            // to a nonzero one.
            SelectTab();
            return;
        }

        public Command CExport { get; set; }
        private void FExport(Object o)
        {
            // 1 prompts for a target file before GeneratePHPItemList, 2 calls GenerateSQLItemList
            // with no prompt, and other values do nothing.
            int index = Convert.ToInt32(o);
            switch (index)
            {
                case 1:
                    {
                        String file = F.SaveFile(w, C.filter_php_all);
                        if (file == null) return;
                        ItemPMT.GeneratePHPItemList(file);
                    }
                    return;
                case 2:
                    ItemPMT.GenerateSQLItemList();
                    return;
            }
        }

        public Command CAbout { get; set; }
        private void FAbout(Object o)
        {
            new About { Owner = w }.ShowDialog();
        }

        public Command CDonate { get; set; }
        private void FDonate(Object o)
        {
            F.StartProcess(@"https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID");
        }

        private void InitTabs()
        {
            try
            {
                // Any failure here, such as bad Base64 or fewer than 21 decoded bytes, lands in
                // the catch, which turns every entry on; bytes past the 21st are ignored.
                Byte[] data = Convert.FromBase64String(Properties.Settings.Default.Tabs);
                Tab = new ObservableCollection<Byte>(new Byte[21]);
                for (int i = 0; i < Tab.Count; ++i) Tab[i] = data[i];
            }
            catch
            {
                Tab = new ObservableCollection<Byte>(new Byte[21]);
                for (int i = 0; i < Tab.Count; ++i) Tab[i] = 1;
            }
        }

        /// <summary>
        /// Searches down from SelectedTab inclusive, then up from the entry after it, and picks the
        /// first nonzero entry, or -1 if there is none. Example: if only Tab[5] is nonzero and
        /// SelectedTab is 3, it checks 3, 2, 1, 0, then 4 and 5, and selects 5.
        /// </summary>
        private void SelectTab()
        {
            for (int i = SelectedTab; i > -1; --i)
                if (Tab[i] != 0)
                {
                    SelectedTab = i;
                    return;
                }
            for (int i = SelectedTab + 1; i < Tab.Count; ++i)
                if (Tab[i] != 0)
                {
                    SelectedTab = i;
                    return;
                }
            SelectedTab = -1;
        }
    }
}
