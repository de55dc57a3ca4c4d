/*
 * Checks the command tables, menu resources and package registration by reading the project file,
 * the command-table XML, the pkgdef and the VSIX manifest as plain files. The first test maps
 * every button of every table the project compiles from its (command-set GUID, id) pair to the
 * name DTE would run it by. It then checks the handler ids and four of those names against that
 * map. The second test checks that the help view model finds the readme in the Help folder beside
 * the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.VisualStudio.Shell;
using QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels;
using QuavaNex.VisualStudio.IDE.Package;
using QuavaNex.VisualStudio.Wlm.Package;
using QuavaNex.VisualStudio.WLMProvider;
using Xunit;
using IdeGuids = QuavaNex.VisualStudio.IDE.Package.GuidList;
using WlmGuids = QuavaNex.VisualStudio.WLMProvider.GuidList;

namespace QuavaNex.VisualStudio.Tests
{
    /// <summary>
    /// What Visual Studio reads to reach the three packages (command tables, menu resources, the
    /// registration of WlmPackage), read as source since the SDK's tools do not run here.
    /// </summary>
    public class PackageTests
    {
        /// <summary>
        /// Namespace of every element in the command-table files; each Descendants lookup is
        /// qualified with it, since bare names would match nothing.
        /// </summary>
        private static readonly XNamespace Ct = "http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable";

        [Fact]
        public void EachPackageTableHoldsItsHandlersAndTheNamesTheCodeRuns()
        {
            // Two directory levels above the wlm stub path is taken as the project folder holding
            // the .csproj, the .vsct files, the pkgdef and the manifest.
            var root = Path.GetDirectoryName(Path.GetDirectoryName(TestEnvironment.Stub("wlm")));
            // Each VSCTCompile item becomes a loaded table paired with its ResourceName. The keys
            // are XDocument instances, so every item is a distinct key.
            var tables = XDocument.Load(Path.Combine(root, "QuavaNex.VisualStudio.csproj")).Descendants("VSCTCompile")
                .ToDictionary(item => XDocument.Load(Path.Combine(root, (string)item.Attribute("Include"))), item => (string)item.Attribute("ResourceName"));
            // Keyed by (GUID, id), so two buttons with the same pair in any of the tables make Add
            // throw and fail the test.
            var commands = new Dictionary<Tuple<Guid, int>, string>();
            foreach (var table in tables)
            {
                var guids = table.Key.Descendants(Ct + "GuidSymbol").ToDictionary(g => (string)g.Attribute("name"), g => new Guid((string)g.Attribute("value")));
                // Ids are parsed as hexadecimal, so a value written 0x0100 becomes 256. A symbol
                // name declared twice in one table makes ToDictionary throw.
                var ids = table.Key.Descendants(Ct + "IDSymbol").ToDictionary(i => (string)i.Attribute("name"), i => Convert.ToInt32((string)i.Attribute("value"), 16));
                // The package attribute of Commands names a GuidSymbol. The single package type
                // with that GUID owns the table, and Single fails if none or several match.
                var package = new[] { typeof(BrimeVik.BrimeVik), typeof(IDEPackage), typeof(WLMProviderPackage) }.Single(t => t.GUID == guids[(string)table.Key.Root.Element(Ct + "Commands").Attribute("package")]);
                // The owning package's only ProvideMenuResource attribute must carry the same
                // resource name that the project item gives the compiled table.
                Assert.Equal(table.Value, package.GetCustomAttributes(typeof(ProvideMenuResourceAttribute), false).Cast<ProvideMenuResourceAttribute>().Single().ResourceID);
                foreach (var button in table.Key.Descendants(Ct + "Button"))
                {
                    // The group a button's Parent points at; that group's own Parent decides below
                    // whether the name gets the View. prefix.
                    var group = table.Key.Descendants(Ct + "Group").Single(g => (string)g.Attribute("id") == (string)button.Element(Ct + "Parent").Attribute("id"));
                    // Missing elements read as null, so the three names must all be equal or all
                    // absent. "Foo","Foo","Foo" gives "Foo", but "Foo" with two absent names gives
                    // {"Foo", null}, and Single throws.
                    var name = new[] { "CommandName", "CanonicalName", "LocCanonicalName" }.Select(text => (string)button.Descendants(Ct + text).SingleOrDefault()).Distinct().Single();
                    // Buttons in a group parented to IDM_VS_MENU_VIEW are stored as View.<name>.
                    // Others keep the bare name, and unnamed buttons store null.
                    commands.Add(Tuple.Create(guids[(string)button.Attribute("guid")], ids[(string)button.Attribute("id")]),
                        name == null ? null : (string)group.Element(Ct + "Parent").Attribute("id") == "IDM_VS_MENU_VIEW" ? "View." + name : name);
                }
            }

            // The ids that the packages' Initialize give their handlers, and the names run through DTE.ExecuteCommand.
            var explorer = Tuple.Create(IdeGuids.GuidIDECmdSet, (int)(uint)typeof(BrimeVik.BrimeVik).Assembly.GetType("BrimeVik.PkgCmdIdList").GetField("CmdidSolveTorDevExplorer").GetValue(null));
            // The explorer id is read from a static field by reflection and cast through uint, so
            // an unsigned id keeps its bits as an int. Every handler pair, IDE set and WLM
            // provider set alike, must appear as a button.
            var handlers = new[] { explorer, Tuple.Create(IdeGuids.GuidIDECmdSet, 513), Tuple.Create(IdeGuids.GuidIDECmdSet, 514) }
                .Concat(new[] { 256, 257, 261, 263, 272, CommandId.icmdViewToolWindow, 276, 277, 278, 279, 280, 281, 282 }.Select(id => Tuple.Create(WlmGuids.GuidWlmProviderCmdSet, id)));
            // The tuple itself is the failure message, so a missing pair shows its GUID and id.
            Assert.All(handlers, handler => Assert.True(commands.ContainsKey(handler), handler.ToString()));
            // Each expected name carries the View. prefix, so these buttons must sit in groups
            // parented to the View menu.
            Assert.Equal("View.SolveTorRDExplorer", commands[explorer]);
            Assert.Equal("View.TaskWnd3DS", commands[Tuple.Create(WlmGuids.GuidWlmProviderCmdSet, CommandId.icmdViewToolWindow)]);
            Assert.Equal("View.WorkspaceExplorer3DS", commands[Tuple.Create(WlmGuids.GuidWlmProviderCmdSet, 281)]);
            Assert.Equal("View.Workspacerefresh3DS", commands[Tuple.Create(WlmGuids.GuidWlmProviderCmdSet, 282)]);

            // WlmPackage is registered where the workspace shell looks, by a pkgdef that the manifest lists.
            Assert.Contains("[$RootKey$" + new IDEPackage().RegistryKeyText + "\\{" + WlmPackage.GuidString + "}]", File.ReadAllText(Path.Combine(root, "WlmPackage.pkgdef")));
            // Assets are matched by local name, so the manifest's namespace does not matter. The
            // pkgdef must appear as a VsPackage asset with exactly that path.
            var assets = XDocument.Load(Path.Combine(root, "source.extension.vsixmanifest")).Descendants().Where(e => e.Name.LocalName == "Asset");
            Assert.Contains(assets, asset => (string)asset.Attribute("Type") == "Microsoft.VisualStudio.VsPackage" && (string)asset.Attribute("Path") == "WlmPackage.pkgdef");
        }

        /// <summary>
        /// The view model is built directly on the Help folder beside the IDE package assembly, so
        /// the readme must be copied there by the build.
        /// </summary>
        [Fact]
        public void TheHelpViewerListsTheReadmeShippedBesideTheAssembly()
        {
            // The folder that HelpViewerToolWindow gives the view model (the tool window itself is WPF).
            var helpFolder = Path.Combine(Path.GetDirectoryName(typeof(IDEPackage).Assembly.Location), "Help");
            Assert.Contains(new HelpViewerViewModel(helpFolder).Entries, entry => entry.Name == "README.md");
        }
    }
}
