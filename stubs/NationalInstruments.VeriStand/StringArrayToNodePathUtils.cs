// Stand-in for NI VeriStand's node path utilities: node paths are names joined with '/'.
using System;

namespace NationalInstruments.VeriStand
{
    public static class StringArrayToNodePathUtils
    {
        public static string[] NodePathToStringArray(string nodePath)
        {
            return nodePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string PathArrayToString(string[] pathArray)
        {
            return string.Join("/", pathArray);
        }
    }
}
