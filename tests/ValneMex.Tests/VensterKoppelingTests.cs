using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace ValneMex.Tests
{
    /// <summary>
    /// MainWindow is compiled with src/MainWindow.g.cs and src/MainWindow.11.xaml.cs as the code of
    /// MainWindow.xaml, while the BAML comes from MainWindow.xaml itself. The XAML compiler's own
    /// connection code (left in obj/) must therefore connect every id to the same element type,
    /// name, events, handlers and style event setters; otherwise the window fails when it opens.
    /// </summary>
    public class VensterKoppelingTests
    {
        private static readonly Regex Geval = new Regex(@"case (\d+):");
        private static readonly Regex Veld = new Regex(@"this\.(\w+) = \(\(([\w\.]+)\)\(target\)\);");
        private static readonly Regex Type = new Regex(@"\(\(([\w\.]+)\)\(target\)\)");
        private static readonly Regex Gebeurtenis = new Regex(@"\.(\w+) \+= new [\w\.<>]+\(this\.(\w+)\)");
        private static readonly Regex Setter = new Regex(@"\.Event = ([\w\.]+);\s*\w+\.Handler = new [\w\.<>]+\((?:this\.)?(\w+)\)");

        /// <summary>
        /// Per connection id: its casts of target, named fields, event hook-ups and style setters.
        /// </summary>
        private static Dictionary<int, string> Koppelingen(params string[] Bestanden)
        {
            var Resultaat = new Dictionary<int, string>();
            // #line directives are dropped; types are compared by name, as the kept style code
            // writes them without namespace.
            foreach (var Tekst in Bestanden.Select(Bestand => string.Join("\n", File.ReadAllLines(Bestand).Where(Regel => !Regel.TrimStart().StartsWith("#line")))))
            {
                var Gevallen = Geval.Matches(Tekst).Cast<Match>().ToList();
                for (int i = 0; i < Gevallen.Count; i++)
                {
                    int Einde = i + 1 < Gevallen.Count ? Gevallen[i + 1].Index : Tekst.Length;
                    string Deel = Tekst.Substring(Gevallen[i].Index, Einde - Gevallen[i].Index);
                    // The root is "this" in the kept code and a cast of target in the generated code.
                    var Regels = Type.Matches(Deel).Cast<Match>().Where(Parameter => Parameter.Groups[1].Value != "ValneMex.MainWindow").Select(Parameter => "type " + Parameter.Groups[1].Value.Split('.').Last())
                        .Concat(Veld.Matches(Deel).Cast<Match>().Select(Parameter => "veld " + Parameter.Groups[1].Value))
                        .Concat(Gebeurtenis.Matches(Deel).Cast<Match>().Select(Parameter => "event " + Parameter.Groups[1].Value + " " + Parameter.Groups[2].Value))
                        .Concat(Setter.Matches(Deel).Cast<Match>().Select(Parameter => "setter " + Parameter.Groups[1].Value + " " + Parameter.Groups[2].Value))
                        .Distinct().OrderBy(Parameter => Parameter);
                    int Id = int.Parse(Gevallen[i].Groups[1].Value);
                    Assert.False(Resultaat.ContainsKey(Id), "id " + Id + " is connected twice");
                    Resultaat[Id] = string.Join("; ", Regels);
                }
            }
            return Resultaat;
        }

        [Fact]
        public void XamlGeeftDezelfdeKoppelingenAlsDeGecompileerdeCode()
        {
            var Gegenereerd = new DirectoryInfo(Path.Combine(GedeeldeDataTests.Bron, "obj")).GetFiles("MainWindow.g.cs", SearchOption.AllDirectories)
                .OrderByDescending(Parameter => Parameter.LastWriteTimeUtc).FirstOrDefault();
            Assert.NotNull(Gegenereerd);

            var Verwacht = Koppelingen(Path.Combine(GedeeldeDataTests.Bron, "MainWindow.g.cs"), Path.Combine(GedeeldeDataTests.Bron, "MainWindow.11.xaml.cs"));
            var Werkelijk = Koppelingen(Gegenereerd.FullName);

            Assert.Equal(Enumerable.Range(1, 154), Verwacht.Keys.OrderBy(Parameter => Parameter));
            foreach (var Id in Verwacht.Keys.Union(Werkelijk.Keys).OrderBy(Parameter => Parameter))
            {
                Assert.True(Werkelijk.ContainsKey(Id), "id " + Id + " is missing from MainWindow.xaml");
                Assert.True(Verwacht.ContainsKey(Id), "id " + Id + " is not in the compiled code");
                Assert.Equal("id " + Id + ": " + Verwacht[Id], "id " + Id + ": " + Werkelijk[Id]);
            }
        }

        /// <summary>
        /// The radar window's filter tabs select the series by index (Neerslagen, N10, N60, N180,
        /// N360, N720, N1440): a missing tab leaves a mode unreachable, an extra one indexes past
        /// the converters' values.
        /// </summary>
        [Fact]
        public void RadarVensterHeeftEenTabPerModus()
        {
            XNamespace Wpf = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
            var Tabs = XDocument.Load(Path.Combine(GedeeldeDataTests.Bron, "Radar.xaml")).Descendants(Wpf + "TabControl")
                .Single(Parameter => (string)Parameter.Attribute("SelectionChanged") == "FilterAanpassen");
            Assert.Equal(7, Tabs.Elements(Wpf + "TabItem").Count());
            Assert.Contains("Binding Filter", (string)Tabs.Attribute("SelectedIndex"));
        }
    }
}
