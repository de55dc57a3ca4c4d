/*
 * Tests DLGAssemblyLoader.ResolveEditorAssembly, an AssemblyResolve handler that looks for a
 * requested assembly in the folders of the Path variable. WriteAssembly saves an empty dynamic
 * assembly into a folder. ResolveWithPath swaps in a Path value for a single call and restores the
 * old value even if the call throws. One test resolves through Assembly.Load with the handler
 * registered. The other calls the handler directly for an assembly found under the "clr" sibling
 * of a "code\bin" Path entry, for a repeat request, and for a name found nowhere.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Xunit;

namespace QuavaNex.VisualStudio.Tests
{
    public class DialogEditorTests
    {
        // The resolver reads "Path" (PATH on Windows, a variable of its own here) and joins folders
        // with '\', which MONO_IOMAP=all maps here.
        private static Assembly ResolveWithPath(string path, Func<Assembly> load)
        {
            // The saved value may be null if Path was unset. Setting a variable to null removes
            // it, so the earlier absent state is restored too.
            var saved = Environment.GetEnvironmentVariable("Path");
            Environment.SetEnvironmentVariable("Path", path);
            try
            {
                return load();
            }
            finally
            {
                Environment.SetEnvironmentVariable("Path", saved);
            }
        }

        private static void WriteAssembly(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            // With AssemblyBuilderAccess.Save and a directory, Save writes name.dll into that
            // folder. The module's file name matches it, so the assembly is a single file.
            var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, folder);
            builder.DefineDynamicModule(name, name + ".dll");
            builder.Save(name + ".dll");
        }

        [Fact]
        public void TheRegisteredResolverLoadsAnAssemblyThatOnlyAPathFolderHolds()
        {
            var folder = TestEnvironment.NewFolder("path");
            WriteAssembly(folder, "DlgOnPath");
            // The handler is removed in finally so that it does not stay attached to the AppDomain
            // for other tests.
            AppDomain.CurrentDomain.AssemblyResolve += DLGAssemblyLoader.ResolveEditorAssembly;
            try
            {
                // The first Path entry is an empty folder, so the resolver must move past a folder
                // that lacks the file and on to the next ';'-separated entry.
                var loaded = ResolveWithPath(TestEnvironment.NewFolder("empty") + ";" + folder, () => Assembly.Load("DlgOnPath"));
                Assert.Equal("DlgOnPath", loaded.GetName().Name);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= DLGAssemblyLoader.ResolveEditorAssembly;
            }
        }

        [Fact]
        public void TheClrTwinOfACodeBinFolderIsSearchedAndNoFolderHoldingTheAssemblyGivesNull()
        {
            var root = TestEnvironment.NewFolder("twin");
            WriteAssembly(Path.Combine(root, "code", "clr"), "DlgInClr");
            // Path names only code\bin, which is never created. The assembly exists only in the
            // neighbouring code\clr folder.
            var path = root + @"\code\bin";

            // The request carries a full name with a Version, and the resolver must still find the
            // file named by its simple name.
            var twin = ResolveWithPath(path, () => DLGAssemblyLoader.ResolveEditorAssembly(null, new ResolveEventArgs("DlgInClr, Version=1.0.0.0")));
            var none = ResolveWithPath(path, () => DLGAssemblyLoader.ResolveEditorAssembly(null, new ResolveEventArgs("DlgNowhere")));

            Assert.Equal("DlgInClr", twin.GetName().Name);
            // A second resolve of the same assembly hands out the copy already loaded.
            Assert.Same(twin, ResolveWithPath(path, () => DLGAssemblyLoader.ResolveEditorAssembly(null, new ResolveEventArgs("DlgInClr"))));
            // A name held by no folder makes the handler return null, which lets the load fail in
            // the normal way.
            Assert.Null(none);
        }
    }
}
