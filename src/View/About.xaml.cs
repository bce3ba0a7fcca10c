/*
 * Fills the about window's title and version texts from the running assembly's title attribute and
 * version when built, and closes on its button.
 */
using System.Reflection;
using System.Windows;

namespace ItemPMT_Editor.View
{
    /// <summary>
    /// Shows the program's title and version.
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            Assembly assembly = Assembly.GetExecutingAssembly();
            TitleText.Text = assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title;
            VersionText.Text = "Version " + assembly.GetName().Version;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
