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

    /// <summary>
    /// Handler shaped for AppDomain.AssemblyResolve: returns the first matching file found on the
    /// search path, or null so the runtime reports the load failure.
    /// </summary>
    public static Assembly ResolveEditorAssembly(Object sender, ResolveEventArgs args)
    {
        string[] pathTab;
        string[] array;
        string[] aPath;
        string dllName = null;
        string currentPath = null;
        string fullDllPath = null;
        byte[] bytes2;
        byte[] bytes;

        pathTab = null;
        aPath = null;
        array = null;
        dllName = null;
        currentPath = null;
        bytes2 = null;
        bytes = null;

        // Throws if the Path variable is unset, since Split is called on the result.
        dllName = Environment.GetEnvironmentVariable("Path");
        pathTab = new string[] { ";" };
        aPath = dllName.Split(pathTab, StringSplitOptions.RemoveEmptyEntries);
        int length = aPath.Length;

        pathTab = new string[] { "," };
        array = args.Name.Split(pathTab, StringSplitOptions.RemoveEmptyEntries);
        if (array == null || array.Length == 0)
        {
            return null;
        }
        dllName = array[0];
        dllName = dllName.Trim();
        Assembly loaded;
        if (LoadedAssemblies.TryGetValue(dllName, out loaded))
        {
            return loaded;
        }
        for (int i = 0; i < length; i++)
        {
            currentPath = aPath[i];
            // Path entries are taken in order, so an earlier folder wins over a later one with the
            // same file name.
            fullDllPath = currentPath + @"\"
                                           + dllName
                                           + ".dll";
            if (File.Exists(fullDllPath))
            {
                // Loading from bytes keeps the file unlocked, but the assembly gets no load
                // location.
                bytes2 = File.ReadAllBytes(fullDllPath);
                return LoadedAssemblies[dllName] = Assembly.Load(bytes2);
            }
            else
            {
                // For a native folder such as "x\code\bin", the managed twin "x\code\clr" is also
                // tried before moving to the next entry.
                if (currentPath.Contains(@"\code\bin"))
                {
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
