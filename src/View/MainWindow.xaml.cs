using System;
using System.Linq;
using System.Windows;
using ItemPMT_Editor.Properties;
using ItemPMT_Editor.ViewModel;

namespace ItemPMT_Editor.View
{
    /// <summary>
    /// The editor window: a menu over MainVM's commands and a tab for each table.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainVM(this);
        }

        /// <summary>
        /// Keeps the tabs' visibility for the next start, as MainVM.InitTabs reads it.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Settings.Default.Tabs = Convert.ToBase64String(((MainVM)DataContext).Tab.ToArray());
            Settings.Default.Save();
        }
    }
}
