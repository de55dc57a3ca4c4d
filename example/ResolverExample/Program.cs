using System;
using System.IO;
using System.Runtime.CompilerServices;
using ResolverExample.Plugin;

/// <summary>
/// What the program that loads the dialog editor does: it registers the dialog editor's resolver, so that an
/// assembly missing from the program's folder is loaded from a folder of the search path.
/// </summary>
static class Program
{
    static void Main()
    {
        // The resolver reads "Path" and splits it on ';': PATH on Windows; a variable of its own on
        // Linux, where names are case-sensitive (and MONO_IOMAP=all maps its '\' separators).
        var editor = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "editor");
        Environment.SetEnvironmentVariable("Path", editor + ";" + Environment.GetEnvironmentVariable("Path"));
        AppDomain.CurrentDomain.AssemblyResolve += DLGAssemblyLoader.ResolveEditorAssembly;
        Show();
    }

    // Compiled only when called, after the registration: its use of Greeting asks for the plugin.
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void Show()
    {
        var assembly = typeof(Greeting).Assembly;
        Console.WriteLine(Greeting.Say());
        Console.WriteLine("{0} loaded by DLGAssemblyLoader from bytes (location: \"{1}\")", assembly.GetName().Name, assembly.Location);
    }
}
