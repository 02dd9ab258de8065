/*
 * Checks the data files under the source folder, not any program code: Bron climbs from the test
 * output folder to src, and every path here is built from it. The legend test runs once per
 * default legend folder. The histogram test groups the cells in radarvakken.txt by municipality,
 * then opens one histogram file for each municipality and duration code, and one summary file for
 * each code.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace ValneMex.Tests
{
    /// <summary>
    /// The data the program ships beside itself holds what start-up and the Radartellingen job
    /// read: MainWindow takes the first legend of each default folder, LegendasInlezen splits each
    /// line on ';', the converters let the last exceeded threshold win, and HistogramLaden needs
    /// every X;Y of a histogram file to be a cell of its municipality in radarvakken.txt.
    /// </summary>
    public class GedeeldeDataTests
    {
        /// <summary>
        /// From an output folder three levels below the test project, such as bin/Debug/framework,
        /// five steps up reach the folder that holds tests and src.
        /// </summary>
        internal static readonly string Bron = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "src");

        [Theory]
        [InlineData("overzicht")]
        [InlineData("tijdverloop")]
        [InlineData("cumulatief")]
        [InlineData("bedekking")]
        public void ElkeStandaardLegendaMapHeeftEenOplopendeLegenda(string Map)
        {
            var Bestanden = Directory.GetFiles(Path.Combine(Bron, "legendas", Map));
            Assert.NotEmpty(Bestanden);
            foreach (var Bestand in Bestanden)
            {
                var Grenzen = File.ReadAllLines(Bestand).Select(Regel =>
                {
                    var Delen = Regel.Split(';');
                    Assert.Equal(2, Delen.Length);
                    // The colour must be # plus six or eight hex digits, such as #FF0000 or
                    // #80FF0000; a three-digit shorthand fails.
                    Assert.Matches(new Regex("^#([0-9A-Fa-f]{6}|[0-9A-Fa-f]{8})$"), Delen[1]);
                    return double.Parse(Delen[0], NumberStyles.Float, CultureInfo.InvariantCulture);
                }).ToList();
                Assert.NotEmpty(Grenzen);
                // Sorted order plus the distinct check below means strictly rising thresholds, so
                // 0;1;5 passes while 0;5;1 and 0;1;1 fail.
                Assert.Equal(Grenzen.OrderBy(Parameter => Parameter), Grenzen);
                Assert.Equal(Grenzen.Count, Grenzen.Distinct().Count());
            }
        }

        [Fact]
        public void ElkHistogramVakIsEenVakVanZijnGemeente()
        {
            var Vakken = File.ReadAllLines(Path.Combine(Bron, "radarvakken.txt")).Select(Regel => Regel.Split(';')).ToList();
            // The fields read below are the first four, but every line needs at least eight; the
            // third field must be "1" on some lines and something else on others.
            Assert.All(Vakken, Velden => Assert.True(Velden.Length >= 8));
            Assert.Contains(Vakken, Velden => Velden[2] == "1");
            Assert.Contains(Vakken, Velden => Velden[2] != "1");
            var Codes = new[] { "15min", "30min", "60min", "90min", "120min", "180min", "06h", "12h", "24h" };
            // The fourth field loses its GM prefix to name the histogram file, so GM0363 groups
            // under 0363 and reads 0363.dat.
            foreach (var Gemeente in Vakken.GroupBy(Velden => Velden[3].Replace("GM", "")))
            {
                var Cellen = Gemeente.Select(Velden => (double.Parse(Velden[0], CultureInfo.InvariantCulture), double.Parse(Velden[1], CultureInfo.InvariantCulture))).ToList();
                foreach (var Code in Codes)
                {
                    var Regels = File.ReadAllLines(Path.Combine(Bron, "histogram", Code, Gemeente.Key + ".dat"));
                    Assert.NotEmpty(Regels);
                    foreach (var Velden in Regels.Select(Regel => Regel.Split(';')))
                    {
                        // The first field must be a twelve-digit year, month, day, hour and minute
                        // stamp.
                        Assert.True(DateTime.TryParseExact(Velden[0], "yyyyMMddHHmm", null, DateTimeStyles.None, out _));
                        // X and Y are compared as parsed doubles, so 5.0 in a histogram matches 5
                        // in radarvakken.txt, but 5.00001 does not.
                        Assert.Contains((double.Parse(Velden[1], CultureInfo.InvariantCulture), double.Parse(Velden[2], CultureInfo.InvariantCulture)), Cellen);
                    }
                }
            }
            foreach (var Code in Codes)
            {
                Assert.NotEmpty(File.ReadAllLines(Path.Combine(Bron, "histogram", Code + ".dat")));
            }
        }
    }
}
