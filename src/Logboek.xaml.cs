using System;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace ValneMex
{
    /// <summary>
    /// Shows what was opened: the fields of a .valnemex file, a shower or a radar event, and the
    /// rain values where the file holds them.
    /// </summary>
    public partial class Logboek
    {
        /// <summary>
        /// A .valnemex file: the attributes of its root element (bui or radar) and, for a shower,
        /// its neerslag elements, whose values are stored ×10000 and shown in mm.
        /// </summary>
        public Logboek(string Pad)
        {
            this.InitializeComponent();
            XmlDocument Document = new XmlDocument();
            Document.Load(Pad);
            Title = "LOGBOEK - " + System.IO.Path.GetFileName(Pad);
            Velden.Text = string.Join(Environment.NewLine, Document.DocumentElement.Attributes.Cast<XmlAttribute>().Select(Parameter => Parameter.Name + ": " + Parameter.Value));
            Waarden.ItemsSource = Document.SelectNodes("//bui//neerslag").Cast<XmlNode>().Select(Parameter => new
            {
                Datum = Parameter.Attributes["datum"].Value,
                Neerslag = double.Parse(Parameter.Attributes["waarde"].Value, NumberStyles.Any, CultureInfo.InvariantCulture) / 10000
            }).ToList();
        }

        public Logboek(Bui Bui)
        {
            this.InitializeComponent();
            Title = "LOGBOEK - " + Bui.Gemeente + " " + Bui.Locatie;
            Velden.Text = "gemeente: " + Bui.Gemeente + Environment.NewLine + "locatie: " + Bui.Locatie + Environment.NewLine + "datum: " + Bui.Datum + Environment.NewLine +
                "module: " + Bui.ModuleNaam + " (" + Bui.ModuleType + ")" + Environment.NewLine + "breedtegraad: " + Bui.Breedtegraad + Environment.NewLine + "lengtegraad: " + Bui.Lengtegraad + Environment.NewLine +
                "begin: " + Bui.DatumBegin.ToString("yyyyMMdd HH:mm") + Environment.NewLine + "eind: " + Bui.DatumEind.ToString("yyyyMMdd HH:mm") + Environment.NewLine +
                "duur: " + Bui.Duur + " uur" + Environment.NewLine + "neerslag: " + Bui.Neerslag.ToString("F") + " mm";
            Waarden.Visibility = System.Windows.Visibility.Collapsed;
        }

        public Logboek(RadarGebeurtenis RadarGebeurtenis)
        {
            this.InitializeComponent();
            Title = "LOGBOEK - " + RadarGebeurtenis.DatumBegin.ToString("yyyyMMdd HH:mm");
            Velden.Text = "breedtegraad: " + RadarGebeurtenis.Breedtegraad + Environment.NewLine + "lengtegraad: " + RadarGebeurtenis.Lengtegraad + Environment.NewLine +
                "begin: " + RadarGebeurtenis.DatumBegin.ToString("yyyyMMdd HH:mm") + Environment.NewLine + "eind: " + RadarGebeurtenis.DatumEind.ToString("yyyyMMdd HH:mm") + Environment.NewLine +
                "duur: " + RadarGebeurtenis.Duur + Environment.NewLine + "neerslag: " + RadarGebeurtenis.Neerslag.ToString("F") + " mm";
            Waarden.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
