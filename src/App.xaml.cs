using System.Windows;
using LibZ.Injected;

namespace ItemPMT_Editor
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Assemblies carried inside the program must resolve before any window needs them.
            LibZInitializer.Initialize();
            base.OnStartup(e);
        }
    }
}
