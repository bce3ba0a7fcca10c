using System.Windows.Controls;

namespace ItemPMT_Editor.View.Tabs
{
    /// <summary>
    /// Interaction logic for ViewCombination.xaml
    /// </summary>
    public partial class ViewCombination : UserControl
    {
        public ViewCombination()
        {
            // Loads the markup layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
