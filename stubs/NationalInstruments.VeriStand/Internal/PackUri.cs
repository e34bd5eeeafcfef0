// Stand-in for WPF's pack URIs as NI's helpers use them: "pack://application:,,,/<Assembly>;component/<path>" names the
// resource <path> embedded in the assembly <Assembly>; any other path is a file.
using System;
using System.IO;
using System.Reflection;

namespace NationalInstruments.VeriStand.Internal
{
    internal static class PackUri
    {
        private const string Prefix = "pack://application:,,,/";
        private const string Component = ";component/";

        internal static Stream Open(string path)
        {
            if (!path.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
            {
                return File.OpenRead(path);
            }
            string[] parts = path.Substring(Prefix.Length).Split(new[] { Component }, 2, StringSplitOptions.None);
            return Assembly.Load(new AssemblyName(parts[0])).GetManifestResourceStream(parts[1]) ?? throw new FileNotFoundException("Resource not found.", path);
        }

        internal static string Create(Assembly assembly, string resourceName)
        {
            return Prefix + assembly.GetName().Name + Component + resourceName;
        }
    }
}
