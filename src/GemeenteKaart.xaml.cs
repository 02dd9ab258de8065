/*
 * Shows one municipality's radar cells on a map and saves an image of the window. When the window
 * loads, the view is fitted to the municipality's grid cells plus a one-cell margin, and a 49 by
 * 49 block of cells around the municipality's average position is drawn as polygons. Grid indices
 * are turned into stereographic coordinates and then reprojected to WGS84 longitude and latitude
 * for the map. The municipality's own cells are drawn more transparent, and the non-built-up ones
 * green. Drawing is queued at ContextIdle priority so the screenshot is taken after that work has
 * run. Map input handlers all mark their events handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;
using MahApps.Metro.Controls.Dialogs;
using DotSpatial.Projections;
using Microsoft.Maps.MapControl.WPF;

namespace ValneMex
{
    public partial class GemeenteKaart
    {
        /// <summary>
        /// Taken from DataContext in WindowLoaded; Screenshot reads the projects directory through
        /// it, so it must be set before that call.
        /// </summary>
        private ViewModel ViewModel;
        private Gemeente Gemeente;
        public GemeenteKaart(Gemeente Gemeente)
        {
            this.InitializeComponent();

            this.Gemeente = Gemeente;
            this.Title = "GEMEENTE - " + Gemeente.Omschrijving;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // The DataContext must be a ViewModel by the time the window loads, otherwise this
            // field stays null and Screenshot fails.
            this.ViewModel = this.DataContext as ViewModel;

            //Projecties.
            ProjectionInfo StartProjectie = new ProjectionInfo();
            StartProjectie = KnownCoordinateSystems.Geographic.World.WGS1984;
            // Polar stereographic projection with the ellipsoid axes given in kilometres, so one
            // grid cell is one unit in both projected directions.
            ProjectionInfo EindProjectie = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");
            // The bounding box of the municipality's cells is widened by one cell on each side.
            // RadarVakken must not be empty, because Min and Max throw on an empty sequence.
            int MinX = (int)Gemeente.RadarVakken.Min(Parameter => Parameter.X) - 1;
            int MaxX = (int)Gemeente.RadarVakken.Max(Parameter => Parameter.X) + 1;
            int MinY = (int)Gemeente.RadarVakken.Min(Parameter => Parameter.Y) - 1;
            int MaxY = (int)Gemeente.RadarVakken.Max(Parameter => Parameter.Y) + 1;

            //Kaart laten beginnen op geselecteerd gemeente.
            double A = (MinX * -1) - 3650.5;
            // A grid X index maps to the projected y value minus X minus 3650.5, and a grid Y
            // index maps to the projected x value Y plus 0.5. Each array below is therefore
            // ordered as projected x, then y.
            double B = MinY + 0.5;
            double C = (MaxX * -1) - 3650.5;
            double D = MinY + 0.5;
            double E = (MaxX * -1) - 3650.5;
            double F = MaxY + 0.5;
            double G = (MinX * -1) - 3650.5;
            double H = MaxY + 0.5;
            double[] RadarVakKoordinaatX = { B, A }, RadarVakKoordinaatY = { D, C }, RadarVakKoordinaatZ = { F, E }, RadarVakKoordinaatW = { H, G };
            // Each call converts one point in place from stereographic to WGS84, so afterwards
            // index 0 holds longitude and index 1 latitude.
            Reproject.ReprojectPoints(RadarVakKoordinaatX, new double[1], EindProjectie, StartProjectie, 0, 1);
            Reproject.ReprojectPoints(RadarVakKoordinaatY, new double[1], EindProjectie, StartProjectie, 0, 1);
            Reproject.ReprojectPoints(RadarVakKoordinaatZ, new double[1], EindProjectie, StartProjectie, 0, 1);
            Reproject.ReprojectPoints(RadarVakKoordinaatW, new double[1], EindProjectie, StartProjectie, 0, 1);
            Microsoft.Maps.MapControl.WPF.LocationRect RadarVakGebied = new Microsoft.Maps.MapControl.WPF.LocationRect(new List<Microsoft.Maps.MapControl.WPF.Location>
                {
                    new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatX[0], Latitude = RadarVakKoordinaatX[1] },
                    new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatY[0], Latitude = RadarVakKoordinaatY[1] },
                    new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatZ[0], Latitude = RadarVakKoordinaatZ[1] },
                    new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatW[0], Latitude = RadarVakKoordinaatW[1] }
                });
            // Fits the map view to the four reprojected corners of the widened bounding box.
            RadarKaart.SetView(RadarVakGebied);

            //We zoeken alle vakken bij deze gemeente bij elkaar.
            double TotaalBreedtegraad = 0; ;
            // The average is taken from the cells' stored WGS84 positions, not from the grid
            // indices.
            double TotaalLengtegraad = 0;
            foreach (RadarVak Parameter in Gemeente.RadarVakken)
            {
                TotaalBreedtegraad = TotaalBreedtegraad + Parameter.Breedtegraad;
                TotaalLengtegraad = TotaalLengtegraad + Parameter.Lengtegraad;
            }
            TotaalBreedtegraad = TotaalBreedtegraad / Gemeente.RadarVakken.Count;
            TotaalLengtegraad = TotaalLengtegraad / Gemeente.RadarVakken.Count;
            double[] Positieveranderen = { TotaalLengtegraad, TotaalBreedtegraad };
            // The average position is projected forward into stereographic space; the nested loops
            // then recover grid indices from it.
            Reproject.ReprojectPoints(Positieveranderen, new double[1], StartProjectie, EindProjectie, 0, 1);
            // With integer division, (Limiet - 1) / 2 is 24, so each loop covers the centre index
            // plus or minus 24: 49 values, 2401 cells in total.
            int Limiet = 50;

            //Alle radarvakken in een blok rondom het midden van de gemeente langsgaan en tekenen.
            for(int iteratiex = (int)Math.Floor(Math.Abs(Positieveranderen[1] + 3650)) - ((Limiet - 1) / 2); iteratiex <= Math.Floor(Math.Abs(Positieveranderen[1] + 3650)) + ((Limiet - 1) / 2); iteratiex++)
            {
                // Example: if the projected y of the centre is -4100.3, then -4100.3 + 3650 is
                // -450.3, and its absolute value floors to 450, so iteratiex runs from 426 to 474.
                // The inner loop derives iteratiey directly from the floored projected x.
                for (int iteratiey = (int)Math.Floor(Positieveranderen[0]) - ((Limiet - 1) / 2); iteratiey <= Math.Floor(Positieveranderen[0]) + ((Limiet - 1) / 2); iteratiey++)
                {
                    //Het correcte veld gaan berekenen via reprojectie.
                    double RadarVakX = (iteratiex * -1) - 3650.5;
                    // Cell index n spans projected x from n to n + 1, and projected y from minus n
                    // minus 3651 to minus n minus 3650. The values A to H below are its four
                    // corners, half a cell from the centre.
                    double RadarVakY = iteratiey + 0.5;
                    A = RadarVakX - 0.5;
                    B = RadarVakY - 0.5;
                    C = RadarVakX - 0.5;
                    D = RadarVakY + 0.5;
                    E = RadarVakX + 0.5;
                    F = RadarVakY + 0.5;
                    G = RadarVakX + 0.5;
                    H = RadarVakY - 0.5;
                    double[] Middelpunt = { RadarVakY, RadarVakX }, RadarVakKoordinaatA = { B, A }, RadarVakKoordinaatB = { D, C }, RadarVakKoordinaatC = { F, E }, RadarVakKoordinaatD = { H, G };
                    // The centre is reprojected as well, because the cell label is placed at that
                    // point.
                    Reproject.ReprojectPoints(Middelpunt, new double[1], EindProjectie, StartProjectie, 0, 1);
                    Reproject.ReprojectPoints(RadarVakKoordinaatA, new double[1], EindProjectie, StartProjectie, 0, 1);
                    Reproject.ReprojectPoints(RadarVakKoordinaatB, new double[1], EindProjectie, StartProjectie, 0, 1);
                    Reproject.ReprojectPoints(RadarVakKoordinaatC, new double[1], EindProjectie, StartProjectie, 0, 1);
                    Reproject.ReprojectPoints(RadarVakKoordinaatD, new double[1], EindProjectie, StartProjectie, 0, 1);

                    //Nu gaan we de radarvakken toevoegen aan de kaart en het geselecteerde vak markeren zodat we het kunnen zien.
                    Microsoft.Maps.MapControl.WPF.LocationCollection Locaties = new Microsoft.Maps.MapControl.WPF.LocationCollection();
                    Locaties.Add(new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatA[0], Latitude = RadarVakKoordinaatA[1] });
                    Locaties.Add(new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatB[0], Latitude = RadarVakKoordinaatB[1] });
                    Locaties.Add(new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatC[0], Latitude = RadarVakKoordinaatC[1] });
                    Locaties.Add(new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatD[0], Latitude = RadarVakKoordinaatD[1] });
                    double Dekking = 0.75;
                    SolidColorBrush Kleur = Brushes.Gray;
                    // Looks up whether this grid cell belongs to the municipality by comparing
                    // both indices.
                    RadarVak RadarVakRestul = Gemeente.RadarVakken.Where(Parameter => Parameter.X.Equals(iteratiex) && Parameter.Y.Equals(iteratiey)).FirstOrDefault();
                    // Cells outside the municipality stay gray at opacity 0.75. Its own cells drop
                    // to 0.25, and turn green when not built-up.
                    if (RadarVakRestul != null)
                    {
                        if (RadarVakRestul.Bebouwd.Equals(false))
                        {
                            Kleur = Brushes.Green;
                        }
                        Dekking = 0.25;
                    }
                    MapPolygonExtended RadarVakVierkant = new MapPolygonExtended {
                        Locations = Locaties,
                        Opacity = Dekking,
                        StrokeThickness = 1,
                        Stroke = Brushes.LightGray,
                        Fill = Kleur,
                    };
                    var ToolTipContent = new StackPanel { Orientation = Orientation.Vertical };
                    // The tooltip lists the corners as longitude,latitude, with D labelled NW, C
                    // NE, B SE and A SW.
                    ToolTipContent.Children.Add(new Label { Content = "NW: " + RadarVakKoordinaatD[0] + "," + RadarVakKoordinaatD[1] });
                    ToolTipContent.Children.Add(new Label { Content = "NE: " + RadarVakKoordinaatC[0] + "," + RadarVakKoordinaatC[1] });
                    ToolTipContent.Children.Add(new Label { Content = "SE: " + RadarVakKoordinaatB[0] + "," + RadarVakKoordinaatB[1] });
                    ToolTipContent.Children.Add(new Label { Content = "SW: " + RadarVakKoordinaatA[0] + "," + RadarVakKoordinaatA[1] });
                    var VakInfoBinding = new Binding { Source = ToolTipContent };
                    // Binds the StackPanel as the polygon's ToolTip.
                    RadarVakVierkant.SetBinding(ToolTipProperty, VakInfoBinding);

                    // The polygon is added before its label, so the label sits above it in the
                    // layer.
                    RadarLaag.Children.Add(RadarVakVierkant);
                    Label PlaatsNaam = new Label
                    {
                        Content = iteratiex.ToString() + iteratiey.ToString(),
                        HorizontalAlignment = HorizontalAlignment.Center,
                        HorizontalContentAlignment = HorizontalAlignment.Center,
                    };
                    // The label text joins both indices with no separator, so 450 and 120 show as
                    // 450120.
                    this.RadarLaag.AddChild(PlaatsNaam, new Microsoft.Maps.MapControl.WPF.Location { Longitude = Middelpunt[0], Latitude = Middelpunt[1] });
                }
            }

            //We wachten tot alles echt geladen is en nemen dan een scherm shot.
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => { Screenshot(); }));
        }
        /// <summary>
        /// Marks the event handled so later handlers that skip handled events do not act on it.
        /// RadarScroll, RadarZoom and RadarKey do the same for the wheel, mouse-button and key
        /// events they receive.
        /// </summary>
        private void RadarDrag(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }

        private void RadarScroll(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        private void RadarZoom(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void RadarKey(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void Screenshot()
        {
            //We gaan een screenshot maken van de kaart zoals die nu is.
            int DPI = 1;
            // Screenshots go to a _screenshots folder under the projects directory. The file name
            // has one-second resolution, and File.Create overwrites, so two captures in the same
            // second keep only the last.
            string ScreenshotMap = System.IO.Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_screenshots");
            string ScreenshotNaam = System.IO.Path.Combine(ScreenshotMap, DateTime.Now.ToString("yyyyMMdd HHmmss") + ".png");
            Rect bounds = VisualTreeHelper.GetDescendantBounds(this);
            if (!Directory.Exists(ScreenshotMap))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(ScreenshotMap);
            }

            //Tekenen met de gewenste dpi.
            DrawingVisual drawingVisual = new DrawingVisual();

            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                // The whole window is painted through a VisualBrush into a rectangle of its Width
                // and Height, so those must hold real sizes rather than NaN.
                drawingContext.DrawRectangle(new VisualBrush(this), null, new Rect(new Point(), new Size(this.Width, this.Height)));
            }
            // DPI is a scale factor, not dots per inch: with 1 the transform is identity, and the
            // bitmap itself is always 96 dpi.
            drawingVisual.Transform = new ScaleTransform(DPI, DPI);

            // Width is truncated before scaling, so a width of 800.7 with factor 1 gives 800
            // pixels.
            RenderTargetBitmap Bitmap = new RenderTargetBitmap((int)this.Width * DPI, (int)this.Height * DPI, 96, 96, PixelFormats.Pbgra32);
            Bitmap.Render(drawingVisual);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(Bitmap));
            //Opslaan.
            using (FileStream File = System.IO.File.Create(ScreenshotNaam))
            {
                encoder.Save(File);
            }
        }

        private void Exporteer(object sender, RoutedEventArgs e)
        {
            GemeenteExporteer GemeenteExporteerVenster = new GemeenteExporteer(Gemeente);
            GemeenteExporteerVenster.Owner = this;
            GemeenteExporteerVenster.DataContext = this.DataContext;
            // ShowDialog blocks until the export window closes. That window shares this window's
            // DataContext and stays in front of it as its owner.
            GemeenteExporteerVenster.ShowDialog();
        }
    }
}
