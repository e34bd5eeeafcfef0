// Stand-in for NI's XML upgrade transforms: the versions and transform files found under a resource path of an assembly.
using System;
using System.Reflection;

namespace NationalInstruments.VeriStand.Internal
{
    public class TransformFiles
    {
        public TransformFiles(Assembly assembly, string resourcePath)
        {
            throw new NotImplementedException();
        }

        public VersionType[] Versions { get; }

        public string[] FilePaths { get; }
    }
}
