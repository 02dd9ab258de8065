/*
 * Shows one Netatmo station's rain readings as a bar chart drawn on a canvas. The constructor
 * stores the station and builds the title from the station's ID and the dates of its first and
 * last readings. Tekenen handles SizeChanged and redraws the whole chart at the new size.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ValneMex
{
    public partial class Netatmo
    {
        /// <summary>
        /// The station whose readings are drawn, set once in the constructor.
        /// </summary>
        private NetatmoStation Station;        

        public Netatmo(NetatmoStation Station)
        {
            this.InitializeComponent();
            this.Station = Station;
            // BronWaarden needs at least one reading when the window opens, because the title
            // reads the dates of the first and last readings.
            Title = "NETATMO - " + Station.ID + " [" + this.Station.BronWaarden.FirstOrDefault().Datum.ToString("yyyyMMdd") + " - " + this.Station.BronWaarden.LastOrDefault().Datum.ToString("yyyyMMdd") + "]";
        }

        /// <summary>
        /// Every resize clears the canvas and rebuilds the label, grid and bars, so nothing carries
        /// over between calls.
        /// </summary>
        private void Tekenen(object sender, SizeChangedEventArgs e)
        {
            // Bar heights scale so that 15 mm spans the full height, and the two dashed lines at
            // one third and two thirds mark 5 and 10 mm; for example, 3 mm on a 300-high canvas
            // gives a bar 60 high.
            var Canvas = sender as Canvas; Canvas.Children.Clear(); var h = Canvas.ActualHeight; var w = Canvas.ActualWidth; double x = 0;

            //Het plakken van het cumulatieve regencijfer
            var LabelN = new Label { Content = Station.Neerslag.ToString("F") + " mm", VerticalContentAlignment = VerticalAlignment.Center, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left }; Canvas.SetLeft(LabelN, 0); Canvas.SetTop(LabelN, 0); Canvas.Children.Add(LabelN);

            //Het plakken van de horizontale lijnen
            for (int i = 0; i < 2; i++) { var lineX = new Line { X1 = 0, X2 = w, Y1 = ((i + 1) / 3.0) * h, Y2 = ((i + 1) / 3.0) * h, Stroke = Brushes.Black, StrokeThickness = 1, StrokeDashArray = { 6, 6 } }; RenderOptions.SetEdgeMode(lineX, EdgeMode.Aliased); Panel.SetZIndex(lineX, -1); Canvas.Children.Add(lineX); }

            //Het plakken van de bronwaarden rectangles
            foreach (var Waarde in Station.BronWaarden) { if (Waarde.Neerslag > 0) { var Rect = new Rectangle { Height = Waarde.Neerslag / 15 * h, Width = w / Station.BronWaarden.Count, Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom, SnapsToDevicePixels = true }; Canvas.SetLeft(Rect, x); Canvas.SetBottom(Rect, 0);
                        // Each bar gets a tooltip with the reading's timestamp and its amount in
                        // fixed-point format.
                        StackPanel Tooltip = new StackPanel { Orientation = Orientation.Vertical }; ;
                        Tooltip.Children.Add(new TextBlock { FontWeight = System.Windows.FontWeights.SemiBold, Text = Waarde.Datum.ToString("yyyyMMdd HH:mm:ss") });
                        Tooltip.Children.Add(new TextBlock { Text = Waarde.Neerslag.ToString("F") + " mm" });
                        Rect.ToolTip = Tooltip;
                        Canvas.Children.Add(Rect);
                    }
                    // x advances one slot even for readings without rain, so reading i keeps slot
                    // i; vertical lines follow every 36th reading and are thick after every 288th.
                    x += w / Station.BronWaarden.Count;
                    //Het plakken van de verticale lijnen, elke 36 waarden en dik na elke 288 waarden
                    if (((Station.BronWaarden.IndexOf(Waarde) + 1) % 36).Equals(0)) { var lineY = new Line { X1 = x, X2 = x, Y1 = 0, Y2 = h, Stroke = Brushes.Black, StrokeThickness = 1, StrokeDashArray = { 4, 4 } }; if (((Station.BronWaarden.IndexOf(Waarde) + 1) % 288).Equals(0)) { lineY.StrokeThickness = 2; } RenderOptions.SetEdgeMode(lineY, EdgeMode.Aliased); Panel.SetZIndex(lineY, -1); Canvas.Children.Add(lineY); }
                }
        }
    }
}
