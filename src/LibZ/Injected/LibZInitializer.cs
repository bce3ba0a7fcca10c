/*
 * Runs the one-time setup once per process. CompareExchange lets only the first caller through;
 * later or concurrent callers return at once, even before that first setup has finished.
 */
using System.Runtime.CompilerServices;
using System.Threading;

#region "LibZInitializer Class"
namespace LibZ.Injected
{
    internal class LibZInitializer
    {
        private static int _initialized;

        public static void Initialize()
        {
            if (Interlocked.CompareExchange(ref _initialized, 1, 0) != 0) return;

            InitializeAsmZ();
            // These last two steps have empty bodies.
            InitializeLibZ();
            InitializeDecoders();
        }

        private static void InitializeAsmZ()
        {
            AsmZResolver.Initialize();
        }

        private static void InitializeLibZ()
        {
        }

        private static void InitializeDecoders()
        {
        }
    }
}
#endregion
