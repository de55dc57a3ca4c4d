/*
 * Resolves assemblies the runtime cannot find by searching each directory on the Path environment
 * variable for a DLL named after the requested assembly's simple name. A Path entry containing
 * "\code\bin" also gets a second try with that segment changed to "\code\clr". A found file is
 * read into memory and loaded from its bytes. The result is stored in a shared static cache keyed
 * by simple name, so repeat requests get the same Assembly. The method matches the
 * ResolveEventHandler signature; returning null reports that resolution failed.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.IO;

public class DLGAssemblyLoader
{
    // The runtime raises the resolve event again for an assembly loaded from bytes, so each one is
    // loaded once and handed out again.
    private static readonly ConcurrentDictionary<string, Assembly> LoadedAssemblies = new ConcurrentDictionary<string, Assembly>();

    public static Assembly ResolveEditorAssembly(object sender, ResolveEventArgs args)
    {
        string[] separators;
        string[] nameParts;
        string[] pathEntries;
        string dllName = null;
        string currentPath = null;
        string fullDllPath = null;
        byte[] bytes;

        string searchPath = Environment.GetEnvironmentVariable("Path");
        separators = new string[] { ";" };
        pathEntries = searchPath.Split(separators, StringSplitOptions.RemoveEmptyEntries);

        separators = new string[] { "," };
        nameParts = args.Name.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        if (nameParts == null || nameParts.Length == 0)
        {
            return null;
        }
        dllName = nameParts[0];
        dllName = dllName.Trim();
        Assembly loaded;
        // The cache key is the simple name only, so a request for another version of the same name
        // gets the cached assembly.
        if (LoadedAssemblies.TryGetValue(dllName, out loaded))
        {
            return loaded;
        }
        // Path entries are tried in order and the first match wins; within one entry the original
        // directory is checked before its "\code\clr" variant.
        for (int i = 0; i < pathEntries.Length; i++)
        {
            currentPath = pathEntries[i];
            // For entry "C:\app\code\bin" and name "Foo" this gives "C:\app\code\bin\Foo.dll".
            fullDllPath = currentPath + @"\"
                                           + dllName
                                           + ".dll";
            if (File.Exists(fullDllPath))
            {
                bytes = File.ReadAllBytes(fullDllPath);
                return LoadedAssemblies[dllName] = Assembly.Load(bytes);
            }
            else
            {
                if (currentPath.Contains(@"\code\bin"))
                {
                    // Replace changes every occurrence, so "C:\app\code\bin" becomes
                    // "C:\app\code\clr".
                    currentPath = currentPath.Replace(@"\code\bin", @"\code\clr");
                    fullDllPath = currentPath + @"\"
                                               + dllName
                                               + ".dll";
                    if (File.Exists(fullDllPath))
                    {
                        bytes = File.ReadAllBytes(fullDllPath);
                        return LoadedAssemblies[dllName] = Assembly.Load(bytes);
                    }
                }
            }

        }
        return null;
    }
}
