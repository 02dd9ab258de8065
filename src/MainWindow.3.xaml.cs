/*
 * Keeps three linked forms of a radar search point in step and starts loading radar data for an
 * area around it. The three forms are oblique stereographic metres (RDX/RDY), WGS84
 * latitude/longitude, and row/column cell indices on a polar stereographic grid in kilometres.
 * When the user edits the metre or cell text boxes, the matching handler reprojects the value into
 * the other two forms, moves the search map and redraws the selected cell. RadarOverride is raised
 * while the handlers write back into the view model, so that the other handler skips its
 * conversion. RadarZoeken checks the date range, builds the square of cells to load plus its map
 * outline and mask, and then loads the cells on a BackgroundWorker.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using Timer = System.Timers.Timer;
using System.Management;
using RestSharp;
using System.Windows.Media;
using Microsoft.Win32;
using DotSpatial.Projections;

namespace ValneMex
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Converts the typed metre coordinates into latitude/longitude and cell indices; it does
        /// nothing while RadarOverride is set by either handler.
        /// </summary>
        private void RadarWijzigenRD(object sender, TextChangedEventArgs e)
        {
            if (!RadarOverride)
            {
                ProjectionInfo Van = new ProjectionInfo();
                Van = KnownCoordinateSystems.Geographic.World.WGS1984;
                // The oblique stereographic grid in metres; here it is the source of both
                // conversions.
                ProjectionInfo Naar = ProjectionInfo.FromProj4String("+proj=sterea +lat_0=52.15616055555555 +lon_0=5.38763888888889 +k=0.9999079 +x_0=155000 +y_0=463000 +ellps=bessel +towgs84=565.4171,50.3319,465.5524,-0.398957,0.343988,-1.87740,4.0725 +units=m +no_defs");
                // Polar stereographic grid whose ellipsoid axes are given in kilometres, so its x
                // and y come out in kilometres and flooring them picks a 1 km cell.
                ProjectionInfo Lambert = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");
                double tmpx = 0;
                double tmpy = 0;
                // A failed parse leaves the value at 0, so the conversion runs on 0 instead of
                // stopping.
                double.TryParse(ViewModel.RadarInstellingen.RDX, NumberStyles.Any, CultureInfo.InvariantCulture, out tmpx);
                double.TryParse(ViewModel.RadarInstellingen.RDY, NumberStyles.Any, CultureInfo.InvariantCulture, out tmpy);

                double[] xyArr = new double[2] { tmpx, tmpy };
                // ReprojectPoints overwrites the array in place with x then y (longitude then
                // latitude for WGS84), so each target projection gets its own copy of the input.
                Reproject.ReprojectPoints(xyArr, new double[] { 0 }, Naar, Van, 0, 1);

                double[] xyTmp = new double[2] { tmpx, tmpy };
                Reproject.ReprojectPoints(xyTmp, new double[] { 0 }, Naar, Lambert, 0, 1);

                // Set before writing Breedtegraad, Lengtegraad, VakX and VakY, so the TextChanged
                // handlers that check this flag do not convert those values back into the fields
                // being edited.
                RadarOverride = true;

                ViewModel.RadarInstellingen.Breedtegraad = xyArr[1].ToString(CultureInfo.InvariantCulture);
                ViewModel.RadarInstellingen.Lengtegraad = xyArr[0].ToString(CultureInfo.InvariantCulture);
                // VakX is the row taken from the grid y and VakY the column from x; for y =
                // -4200.3 km, y + 3650 = -550.3, its absolute value floors to 550, and x = 120.7
                // floors to 120.
                ViewModel.RadarInstellingen.VakX = ((int)Math.Floor(Math.Abs(xyTmp[1] + 3650))).ToString();
                ViewModel.RadarInstellingen.VakY = ((int)Math.Floor(xyTmp[0])).ToString();

                // While RadarActief is true the map is left where it is; otherwise it is centred
                // on the new point.
                if (!RadarActief)
                {
                    RadarZoekKaart.Center = new Location()
                    {
                        Latitude = xyArr[1],
                        Longitude = xyArr[0],
                    };
                }

                RadarOverride = false;
            }
        }

        /// <summary>
        /// Converts typed cell indices back into latitude/longitude and metre coordinates; unlike
        /// RadarWijzigenRD it always redraws the cell outline, even when RadarOverride is set.
        /// </summary>
        private void RadarWijzigenVak(object sender, TextChangedEventArgs e)
        {
            if (RadarZoekLaag != null)
            {
                // MiddenVakTekenen only adds a polyline, so the layer is cleared first to keep a
                // single outline.
                RadarZoekLaag.Children.Clear();
                MiddenVakTekenen();
            }

            if (!RadarOverride)
            {
                ProjectionInfo Van = new ProjectionInfo();
                Van = KnownCoordinateSystems.Geographic.World.WGS1984;
                ProjectionInfo Naar = ProjectionInfo.FromProj4String("+proj=sterea +lat_0=52.15616055555555 +lon_0=5.38763888888889 +k=0.9999079 +x_0=155000 +y_0=463000 +ellps=bessel +towgs84=565.4171,50.3319,465.5524,-0.398957,0.343988,-1.87740,4.0725 +units=m +no_defs");
                ProjectionInfo Lambert = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");
                double tmpx = 0;
                double tmpy = 0;
                double.TryParse(ViewModel.RadarInstellingen.VakX, NumberStyles.Any, CultureInfo.InvariantCulture, out tmpx);
                double.TryParse(ViewModel.RadarInstellingen.VakY, NumberStyles.Any, CultureInfo.InvariantCulture, out tmpy);


                // Y=DataContext.X*-1-3650.5 en X=DataContext.Y+0.5


                tmpx = tmpx * -1 - 3650.5;




                // Uses the cell centre: for VakX = 550 and VakY = 120 the grid point is x = 120.5,
                // y = -550 - 3650.5 = -4200.5.
                double[] xyArr = new double[2] { tmpy + 0.5, tmpx };
                Reproject.ReprojectPoints(xyArr, new double[] { 0 }, Lambert, Van, 0, 1);

                double[] xyTmp = new double[2] { tmpy + 0.5, tmpx };
                Reproject.ReprojectPoints(xyTmp, new double[] { 0 }, Lambert, Naar, 0, 1);

                RadarOverride = true;

                ViewModel.RadarInstellingen.Breedtegraad = xyArr[1].ToString(CultureInfo.InvariantCulture);
                ViewModel.RadarInstellingen.Lengtegraad = xyArr[0].ToString(CultureInfo.InvariantCulture);
                // Metre coordinates are rounded to whole metres, while the cell indices in
                // RadarWijzigenRD are floored.
                ViewModel.RadarInstellingen.RDX = ((int)Math.Round(xyTmp[0])).ToString();
                ViewModel.RadarInstellingen.RDY = ((int)Math.Round(xyTmp[1])).ToString();

                if (!RadarActief)
                {
                    RadarZoekKaart.Center = new Location()
                    {
                        Latitude = xyArr[1],
                        Longitude = xyArr[0],
                    };
                }

                RadarOverride = false;
            }
        }

        /// <summary>
        /// Draws the outline of the cell given by VakX/VakY onto RadarZoekLaag by reprojecting its
        /// four grid corners to WGS84.
        /// </summary>
        private void MiddenVakTekenen()
        {
            if (RadarZoekLaag != null)
            {
                ProjectionInfo Van = new ProjectionInfo();
                Van = KnownCoordinateSystems.Geographic.World.WGS1984;
                ProjectionInfo Naar = ProjectionInfo.FromProj4String("+proj=sterea +lat_0=52.15616055555555 +lon_0=5.38763888888889 +k=0.9999079 +x_0=155000 +y_0=463000 +ellps=bessel +towgs84=565.4171,50.3319,465.5524,-0.398957,0.343988,-1.87740,4.0725 +units=m +no_defs");
                ProjectionInfo Lambert = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");
                double tmpx = 0;
                double tmpy = 0;
                double.TryParse(ViewModel.RadarInstellingen.VakX, NumberStyles.Any, CultureInfo.InvariantCulture, out tmpx);
                double.TryParse(ViewModel.RadarInstellingen.VakY, NumberStyles.Any, CultureInfo.InvariantCulture, out tmpy);

                // The (int) casts truncate the parsed indices, so the corners are x = column or
                // column + 1 and y = -row - 3650 or -(row + 1) - 3650.
                double[] xyArr1 = new double[2] { (int)tmpy, (int)tmpx * -1 - 3650 };
                Reproject.ReprojectPoints(xyArr1, new double[] { 0 }, Lambert, Van, 0, 1);

                double[] xyArr2 = new double[2] { (int)tmpy, ((int)tmpx + 1) * -1 - 3650 };
                Reproject.ReprojectPoints(xyArr2, new double[] { 0 }, Lambert, Van, 0, 1);

                double[] xyArr3 = new double[2] { (int)tmpy + 1, (int)tmpx * -1 - 3650 };
                Reproject.ReprojectPoints(xyArr3, new double[] { 0 }, Lambert, Van, 0, 1);

                double[] xyArr4 = new double[2] { (int)tmpy + 1, ((int)tmpx + 1) * -1 - 3650 };
                Reproject.ReprojectPoints(xyArr4, new double[] { 0 }, Lambert, Van, 0, 1);

                LocationCollection splineLocaties = new LocationCollection();
                splineLocaties.Add(new Location() { Longitude = xyArr1[0], Latitude = xyArr1[1] });
                splineLocaties.Add(new Location() { Longitude = xyArr2[0], Latitude = xyArr2[1] });
                // Corner 4 is added before corner 3 so the line runs around the edge instead of
                // across the diagonal, and corner 1 is repeated to close it.
                splineLocaties.Add(new Location() { Longitude = xyArr4[0], Latitude = xyArr4[1] });
                splineLocaties.Add(new Location() { Longitude = xyArr3[0], Latitude = xyArr3[1] });
                splineLocaties.Add(new Location() { Longitude = xyArr1[0], Latitude = xyArr1[1] });

                MapPolyline circleLoc = new MapPolyline()
                {
                    Locations = splineLocaties,
                    Stroke = Brushes.Black,
                    StrokeThickness = 2,
                };

                RadarZoekLaag.Children.Add(circleLoc);
            }
        }



        /// <summary>
        /// Validates the chosen period, builds the square search area around the selected point,
        /// resets the time display and starts loading the radar cells in the background.
        /// </summary>
        private async void RadarZoeken(object sender, EventArgs e)
        {
            // The selected period must lie inside ViewModel.DatumBegin to ViewModel.DatumEind and
            // end after it begins; each failed check shows a message and stops.
            if (ViewModel.RadarInstellingen.DatumBegin < ViewModel.DatumBegin)
            {
                await ShowMessage("RADARGEGEVENS INLEZEN", "Radargegevens zijn beschikbaar vanaf 1 januari 2008.");
                return;
            }

            if (ViewModel.RadarInstellingen.DatumEind > ViewModel.DatumEind)
            {
                await ShowMessage("RADARGEGEVENS INLEZEN", "Radargegevens zijn beschikbaar tot 1 januari 2018.");
                return;
            }

            if (ViewModel.RadarInstellingen.DatumEind <= ViewModel.RadarInstellingen.DatumBegin)
            {
                await ShowMessage("RADARGEGEVENS INLEZEN", "Ongeldige begin en eind datum.");
                return;
            }

            // Only incremented here; this method does not save the setting.
            Properties.Settings.Default.AantalMetingen += 1;
            int DeltaMinuut = 5;

            ProjectionInfo Van = new ProjectionInfo();
            Van = KnownCoordinateSystems.Geographic.World.WGS1984;
            ProjectionInfo Naar = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");
            double tmpx = 0;
            double tmpy = 0;
            // tmpx holds latitude and tmpy longitude, so the array below is ordered longitude,
            // latitude as WGS84 x, y.
            double.TryParse(ViewModel.RadarInstellingen.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out tmpx);
            double.TryParse(ViewModel.RadarInstellingen.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out tmpy);

            double[] xyArr = new double[2] { tmpy, tmpx };
            Reproject.ReprojectPoints(xyArr, new double[] { 0 }, Van, Naar, 0, 1);

            // One slider step per 5-minute frame: 24 hours gives 1440 / 5 = 288 frames, so
            // positions 0 to 287.
            RadarTijdSlider.Maximum = (ViewModel.RadarInstellingen.DatumEind - ViewModel.RadarInstellingen.DatumBegin).TotalMinutes / DeltaMinuut - 1;
            int i = 0;
            int.TryParse(ViewModel.RadarInstellingen.Raster, out i);
            // Raster is the side length of the square in cells and (i - 1) / 2 is the index of its
            // centre cell; Raster = 5 gives 2, and a non-numeric Raster gives i = 0 and, by
            // integer division, 0.
            ViewModel.RadarInstellingen.SelectieX = (i - 1) / 2;
            ViewModel.RadarInstellingen.SelectieY = (i - 1) / 2;

            // With half-width h = (Raster - 1) / 2, column c and row r, the corners span columns c
            // - h to c + h + 1 and rows r - h to r + h + 1; for Raster = 5 that is a 5 by 5 cell
            // square with the selected cell in the middle.
            double[] Left = new double[2] { Math.Floor(xyArr[0]) - (i - 1) / 2, (Math.Floor(Math.Abs((xyArr[1] + 3650))) - (i - 1) / 2) * -1 - 3650 };
            Reproject.ReprojectPoints(Left, new double[] { 0 }, Naar, Van, 0, 1);

            double[] Right = new double[2] { Math.Floor(xyArr[0]) + (i - 1) / 2 + 1, (Math.Floor(Math.Abs((xyArr[1] + 3650))) - (i - 1) / 2) * -1 - 3650 };
            Reproject.ReprojectPoints(Right, new double[] { 0 }, Naar, Van, 0, 1);

            double[] Top = new double[2] { Math.Floor(xyArr[0]) - (i - 1) / 2, (Math.Floor(Math.Abs((xyArr[1] + 3650))) + (i - 1) / 2 + 1) * -1 - 3650 };
            Reproject.ReprojectPoints(Top, new double[] { 0 }, Naar, Van, 0, 1);

            double[] Bottom = new double[2] { Math.Floor(xyArr[0]) + (i - 1) / 2 + 1, (Math.Floor(Math.Abs((xyArr[1] + 3650))) + (i - 1) / 2 + 1) * -1 - 3650 };
            Reproject.ReprojectPoints(Bottom, new double[] { 0 }, Naar, Van, 0, 1);

            ViewModel.RadarInstellingen.Hoeken.Clear();
            ViewModel.RadarInstellingen.Masker.Clear();

            List<Location> polyLocations = new List<Location>();
            polyLocations.Add(new Location() { Longitude = Left[0], Latitude = Left[1] });
            polyLocations.Add(new Location() { Longitude = Right[0], Latitude = Right[1] });
            polyLocations.Add(new Location() { Longitude = Bottom[0], Latitude = Bottom[1] });
            polyLocations.Add(new Location() { Longitude = Top[0], Latitude = Top[1] });
            // Hoeken is the closed outline of the square in the order Left, Right, Bottom, Top,
            // with Left repeated at the end.
            ViewModel.RadarInstellingen.Hoeken.Add(new Location() { Longitude = Left[0], Latitude = Left[1] });
            ViewModel.RadarInstellingen.Hoeken.Add(new Location() { Longitude = Right[0], Latitude = Right[1] });
            ViewModel.RadarInstellingen.Hoeken.Add(new Location() { Longitude = Bottom[0], Latitude = Bottom[1] });
            ViewModel.RadarInstellingen.Hoeken.Add(new Location() { Longitude = Top[0], Latitude = Top[1] });
            ViewModel.RadarInstellingen.Hoeken.Add(new Location() { Longitude = Left[0], Latitude = Left[1] });
            // The map view is fitted to the four unclosed corners before its BoundingRectangle is
            // read for the mask.
            LocationRect locationRect = new LocationRect(polyLocations);
            RadarZoekKaart.SetView(locationRect);

            // Masker traces the visible map rectangle, then the square in the reverse order of
            // Hoeken, and returns to the Northeast corner, giving one polygon that covers the view
            // outside the square.
            ViewModel.RadarInstellingen.Masker.Add(RadarZoekKaart.BoundingRectangle.Northwest);
            ViewModel.RadarInstellingen.Masker.Add(RadarZoekKaart.BoundingRectangle.Southwest);
            ViewModel.RadarInstellingen.Masker.Add(RadarZoekKaart.BoundingRectangle.Southeast);
            ViewModel.RadarInstellingen.Masker.Add(RadarZoekKaart.BoundingRectangle.Northeast);
            ViewModel.RadarInstellingen.Masker.Add(new Location() { Longitude = Top[0], Latitude = Top[1] });
            ViewModel.RadarInstellingen.Masker.Add(new Location() { Longitude = Bottom[0], Latitude = Bottom[1] });
            ViewModel.RadarInstellingen.Masker.Add(new Location() { Longitude = Right[0], Latitude = Right[1] });
            ViewModel.RadarInstellingen.Masker.Add(new Location() { Longitude = Left[0], Latitude = Left[1] });
            ViewModel.RadarInstellingen.Masker.Add(new Location() { Longitude = Top[0], Latitude = Top[1] });
            ViewModel.RadarInstellingen.Masker.Add(RadarZoekKaart.BoundingRectangle.Northeast);

            // Clears the previous search's drawings, frames and time position before loading
            // starts.
            RadarZoekLaag.Children.Clear();
            ViewModel.RadarInstellingen.Tijdstip = 0;
            RadarTijd.Content = ViewModel.RadarInstellingen.DatumBegin.ToString("yyyy-MM-dd HH:mm");
            ViewModel.RadarInstellingen.RadarVakken.Clear();
            ViewModel.RadarInstellingen.Slot = true;

            // For periods over 12 hours both timeline canvases are widened so 12 hours fill the
            // visible width: 36 hours gives three times the ScrollViewer width.
            if ((ViewModel.RadarInstellingen.DatumEind - ViewModel.RadarInstellingen.DatumBegin).TotalHours > 12)
            {
                RadarVerloopCanvas.Width = (RadarVerloopCanvas.Parent as ScrollViewer).ActualWidth * (ViewModel.RadarInstellingen.DatumEind - ViewModel.RadarInstellingen.DatumBegin).TotalHours / 12;
                RegenmeterVerloopCanvas.Width = (RegenmeterVerloopCanvas.Parent as ScrollViewer).ActualWidth * (ViewModel.RadarInstellingen.DatumEind - ViewModel.RadarInstellingen.DatumBegin).TotalHours / 12;
            }
            else
            {
                RadarVerloopCanvas.Width = (RadarVerloopCanvas.Parent as ScrollViewer).ActualWidth;
                RegenmeterVerloopCanvas.Width = (RegenmeterVerloopCanvas.Parent as ScrollViewer).ActualWidth;
            }

            using (StreamWriter sw = System.IO.File.AppendText(LogPad))
            { sw.WriteLine("radergegevens inlezen gestart"); }

            // The progress dialog is kept in a field so it can still be reached after this method
            // has returned.
            VoortgangsDialoog = await ShowProgressMessage("RADARGEGEVENS INLEZEN", "Bezig met het inlezen van radargegevens.");

            // RadarVakkenLaden runs on a thread-pool thread, and RadarVakkenLadenCompleet runs
            // afterwards on the UI thread that started the worker.
            BackgroundWorker worker = new BackgroundWorker() { WorkerReportsProgress = false };
            worker.DoWork += RadarVakkenLaden;
            worker.RunWorkerCompleted += RadarVakkenLadenCompleet;
            worker.RunWorkerAsync();



        }

    }
}
