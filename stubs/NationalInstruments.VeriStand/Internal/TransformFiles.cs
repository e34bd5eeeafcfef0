// Stand-in for NI's XML upgrade transforms: the XSLT files embedded in an assembly as "<resourcePath>/<Major>.<Minor>.<Fix>.<Build>.xsl",
// each upgrading a file older than its version to that version; listed by ascending version, as pack URIs.
using System;
using System.Linq;
using System.Reflection;

namespace NationalInstruments.VeriStand.Internal
{
    public class TransformFiles
    {
        public TransformFiles(Assembly assembly, string resourcePath)
        {
            string prefix = Uri.UnescapeDataString(resourcePath).TrimEnd('/') + "/";
            var files = assembly.GetManifestResourceNames()
                .Where(name => name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && name.EndsWith(".xsl", StringComparison.OrdinalIgnoreCase))
                .Select(name => new { Version = Version.Parse(name.Substring(prefix.Length, name.Length - prefix.Length - ".xsl".Length)), Name = name })
                .OrderBy(file => file.Version).ToArray();
            Versions = files.Select(file => new VersionType { Major = file.Version.Major, Minor = file.Version.Minor, Fix = file.Version.Build, Build = file.Version.Revision }).ToArray();
            FilePaths = files.Select(file => PackUri.Create(assembly, file.Name)).ToArray();
        }

        public VersionType[] Versions { get; }

        public string[] FilePaths { get; }
    }
}
