/*
 * Lets assemblies that default probing cannot find be loaded from extra folders. AddSearchPath
 * keeps each distinct folder in insertion order, and the AssemblyResolve handler looks in each
 * one, in that order, for the requested simple name plus ".dll".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace MethodManager.Common
{
    /// <summary>
    /// Keeps the record of the folders searched for assemblies that the default probing does not
    /// find.
    /// </summary>
    public static class AssemblyResolver
    {
        private static readonly List<string> searchPaths = new List<string>();

        public static void AddSearchPath(string path)
        {
            lock (searchPaths)
            {
                // The handler is attached only while the list is still empty, so it is subscribed
                // once no matter how many paths are added.
                if (searchPaths.Count == 0)
                {
                    AppDomain.CurrentDomain.AssemblyResolve += ResolveFromSearchPaths;
                }
                if (!searchPaths.Contains(path))
                {
                    searchPaths.Add(path);
                }
            }
        }

        private static Assembly ResolveFromSearchPaths(object sender, ResolveEventArgs args)
        {
            // Version, culture and key token in the requested name are dropped, so only the simple
            // name picks the file.
            string fileName = new AssemblyName(args.Name).Name + ".dll";
            lock (searchPaths)
            {
                foreach (var path in searchPaths)
                {
                    string assemblyPath = Path.Combine(path, fileName);
                    if (File.Exists(assemblyPath))
                    {
                        return Assembly.LoadFrom(assemblyPath);
                    }
                }
            }
            // Returning null tells the runtime this handler could not resolve the assembly.
            return null;
        }
    }
}
