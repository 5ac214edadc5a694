/*
 * For each WPF program, this turns the StartupUri in its App.xaml source into the lower-case .baml
 * resource key that WPF looks up. It then checks that key among the resources compiled into the
 * program's built assembly.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using Xunit;

namespace PIDLinker.Tests
{
    public class StartupTests
    {
        [Theory]
        // Each program's folder bears the name of its project and assembly.
        [InlineData("RALROVO.PIDLinker.PIDAndXML")]
        [InlineData("RALROVO.PidLinker.Viewer")]
        public void StartupUri_NamesAPageThatTheProgramCompiled(string assemblyName)
        {
            // tests/PIDLinker.Tests/bin/<configuration>/<framework>/
            var outDir = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // Five levels up from bin/<configuration>/<framework> under the test project is the
            // folder holding every project.
            string root = outDir.Parent.Parent.Parent.Parent.Parent.FullName;
            string projectDir = Path.Combine(root, assemblyName);

            string startupUri = XDocument.Load(Path.Combine(projectDir, "src", "App.xaml")).Root.Attribute("StartupUri").Value;
            // App has no BAML of its own, so WPF resolves the relative StartupUri against the application root.
            string key = new Uri(new Uri("http://application/"), startupUri).AbsolutePath.TrimStart('/').ToLowerInvariant();
            // For example, a StartupUri of Views/Main.xaml becomes the key views/main.baml.
            key = Path.ChangeExtension(key, ".baml");

            // Loads the program's build from the same configuration and framework folder names
            // that the tests were built with.
            var assembly = Assembly.LoadFile(Path.Combine(projectDir, "bin", outDir.Parent.Name, outDir.Name, assemblyName + ".dll"));
            using var resources = new ResourceReader(assembly.GetManifestResourceStream(assemblyName + ".g.resources"));
            bool found = false;
            // Scans every entry without stopping early; found stays true once any key matches.
            foreach (DictionaryEntry entry in resources)
                found |= (string)entry.Key == key;
            Assert.True(found, $"{key} is not compiled into {assemblyName}");
        }
    }
}
