// Stand-in for the resolver that the LibZ bundling tool injects, which no package registry
// serves. It loads an assembly that the program carries as an embedded resource named after it,
// as plain bytes; nothing is decoded.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace LibZ.Injected
{
    internal static class AsmZResolver
    {
        private static int _initialized;

        public static void Initialize()
        {
            if (Interlocked.CompareExchange(ref _initialized, 1, 0) != 0) return;
            AppDomain.CurrentDomain.AssemblyResolve += Resolve;
        }

        private static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            Assembly self = typeof(AsmZResolver).Assembly;
            string file = new AssemblyName(args.Name).Name + ".dll";
            string resource = self.GetManifestResourceNames()
                .FirstOrDefault(n => n.Equals(file, StringComparison.OrdinalIgnoreCase) || n.EndsWith("." + file, StringComparison.OrdinalIgnoreCase));
            if (resource == null) return null;

            using (Stream stream = self.GetManifestResourceStream(resource))
            using (MemoryStream bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return Assembly.Load(bytes.ToArray());
            }
        }
    }
}
