using System.Collections.Generic;

namespace MethodManager.Common
{
    /// <summary>
    /// Keeps the record of the folders explicitly searched for component assemblies.
    /// </summary>
    public static class AssemblyResolver
    {
        private static readonly List<string> searchPaths = new List<string>();

        public static void AddSearchPath(string path)
        {
            lock (searchPaths)
            {
                if (!searchPaths.Contains(path))
                {
                    searchPaths.Add(path);
                }
            }
        }
    }
}
