/*
 * Builds precipitation series for a square block of radar grid cells around a point taken from the
 * radar settings. The point's longitude and latitude are projected to polar stereographic
 * coordinates, and these pick a block of integer cell indices. For each cell, one text file per
 * month is read from the project's data folder or downloaded. Its space-separated values are
 * walked in five-minute steps from the start of the begin month to the end date, storing the steps
 * inside the period and keeping running sums over six trailing windows. Each cell yields one
 * RadarVak in RadarVakken, an empty one when its data can't be got, and the progress dialog is
 * updated once per cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Itenso.TimePeriod;
using MahApps.Metro.Controls;
using System.Linq;

namespace ValneMex
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Has the DoWorkEventArgs signature but never reads or sets e. Its only output is the
        /// entries appended to RadarInstellingen.RadarVakken.
        /// </summary>
        private void RadarVakkenLaden(object sender, DoWorkEventArgs e)
        {
            // Values in a data file are separated by spaces. RemoveEmptyEntries drops the empty
            // strings that repeated spaces would give, so indexes count only real values.
            char[] split = { ' ' };
            DotSpatial.Projections.ProjectionInfo source = new DotSpatial.Projections.ProjectionInfo();
            // Input is geographic WGS 1984, so the point goes in as longitude and latitude in
            // degrees.
            source = DotSpatial.Projections.KnownCoordinateSystems.Geographic.World.WGS1984;
            // North polar stereographic projection with true scale at 60 degrees north. The
            // semi-axes are the Earth's written in kilometres, so projected x and y come out in
            // kilometres, and each grid cell below spans one unit of each.
            DotSpatial.Projections.ProjectionInfo dest = DotSpatial.Projections.ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");
            double breedtegraad = 0;
            double lengtegraad = 0;
            // A setting that fails to parse leaves 0. Parsing uses the invariant culture, so a
            // decimal point must be written as '.'.
            double.TryParse(this.ViewModel.RadarInstellingen.Breedtegraad, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out breedtegraad);
            double.TryParse(this.ViewModel.RadarInstellingen.Lengtegraad, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out lengtegraad);
            // ReprojectPoints reads each pair as x then y, so longitude goes first.
            double[] xycoords = { lengtegraad, breedtegraad };
            // Projects the single point in place, so xycoords then holds projected x and y. The
            // one-element array supplies the height, which is not read again.
            DotSpatial.Projections.Reproject.ReprojectPoints(xycoords, new double[1], source, dest, 0, 1);
            int raster = 0;
            // An unparsable raster leaves 0, and (0 - 1) / 2 truncates toward zero to 0, so the
            // loops then visit only the one cell holding the point.
            int.TryParse(this.ViewModel.RadarInstellingen.Raster, out raster);
            int k = 0;
            // Rows are centred on floor(|y + 3650|) and reach (raster - 1) / 2 cells to each side.
            // Example: a projected y of -4000.3 gives |-350.3| = 350, and raster 5 gives rows 348
            // to 352.
            for (int y = (int)Math.Floor(Math.Abs(xycoords[1] + 3650)) - (raster - 1) / 2; y <= Math.Floor(Math.Abs(xycoords[1] + 3650)) + (raster - 1) / 2; y++)
            {
                // Columns are centred on floor(x) in the same way. For x = 120.7 and raster 5 they
                // run from 118 to 122, so 25 cells are visited row by row.
                for (int x = (int)Math.Floor(xycoords[0]) - (raster - 1) / 2; x <= Math.Floor(xycoords[0]) + (raster - 1) / 2; x++)
                {
                    // Progress is the share of cells done, k / cells. For 25 cells the fourth
                    // cell reports 3/25 = 0.12; an even size visits the cells of the odd size below.
                    VoortgangsDialoog.SetProgress((double)k / Math.Pow((raster - 1) / 2 * 2 + 1, 2));
                    // neerslagen holds one value per five-minute step inside the period. Each nX
                    // list also gets exactly one entry per such step, so all seven lists stay
                    // equal in length, and index i of each refers to the same step.
                    List<double> neerslagen = new List<double>();
                    List<double> n10 = new List<double>();
                    List<double> n60 = new List<double>();
                    List<double> n180 = new List<double>();
                    List<double> n360 = new List<double>();
                    List<double> n720 = new List<double>();
                    List<double> n1440 = new List<double>();
                    // Cell key used as the file name, row first: row 350, column 120 gives
                    // 350_120.txt.
                    string rastercoords = y.ToString() + "_" + x.ToString();
                    string data = String.Empty;
                    try
                    {
                        // Local copies are looked up under the project folder as
                        // _data/year/month/, with the month unpadded (March is 3). The file is
                        // fetched only when no local copy exists.
                        if (System.IO.File.Exists(System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "_data", this.ViewModel.RadarInstellingen.DatumBegin.Year.ToString(), this.ViewModel.RadarInstellingen.DatumBegin.Month.ToString(), rastercoords + ".txt")))
                        {
                            data = System.IO.File.ReadAllText(System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "_data", this.ViewModel.RadarInstellingen.DatumBegin.Year.ToString(), this.ViewModel.RadarInstellingen.DatumBegin.Month.ToString(), rastercoords + ".txt"));
                        }
                        else
                        {
                            using (System.Net.WebClient wc = new System.Net.WebClient())
                            {
                                // The download uses the same year/month/cell path as the local
                                // copy. A failed request throws WebException, which is handled
                                // below.
                                data = wc.DownloadString("http://neerslagdata.example/radar25/" + this.ViewModel.RadarInstellingen.DatumBegin.Year + "/" + this.ViewModel.RadarInstellingen.DatumBegin.Month + "/" + rastercoords + ".txt");
                            }
                        }

                        // Inverts the row formula to give the projected y of the cell centre. Row
                        // 350 covers y from -4001 to -4000 and gives -350 - 3650.5 = -4000.5. This
                        // matches the rows built above whenever y + 3650 is negative.
                        double breedte = y * -1 - 3650.5;
                        // Projected x of the column centre: column 120 gives 120.5.
                        double lengte = x + 0.5;

                        string[] values = data.Split(split, System.StringSplitOptions.RemoveEmptyEntries);

                        // Each month file starts at 00:00 on the 1st, so the walk starts there
                        // even when DatumBegin is later. Steps before DatumBegin use up values but
                        // are not stored.
                        DateTime huidig = new DateTime(this.ViewModel.RadarInstellingen.DatumBegin.Year, this.ViewModel.RadarInstellingen.DatumBegin.Month, 1);
                        int currentindex = 0;
                        // The end date is checked only once per value, so a run of dry steps may
                        // carry huidig past DatumEind. The inner check keeps such steps out of the
                        // lists.
                        while (huidig < this.ViewModel.RadarInstellingen.DatumEind)
                        {
                            // A step whose time five minutes earlier lies in another month is the
                            // first step of a month: 1 March 00:00 minus five minutes falls in
                            // February. The first pass always takes this branch, so the begin
                            // month's file is read again and its values restart at index 0.
                            if (!huidig.AddMinutes(-5).Month.Equals(huidig.Month))
                            {
                                if (System.IO.File.Exists(System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "_data", huidig.Year.ToString(), huidig.Month.ToString(), rastercoords + ".txt")))
                                {
                                    data = System.IO.File.ReadAllText(System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "_data", huidig.Year.ToString(), huidig.Month.ToString(), rastercoords + ".txt"));
                                }
                                else
                                {
                                    using (System.Net.WebClient wc = new System.Net.WebClient())
                                    {
                                        data = wc.DownloadString("http://neerslagdata.example/radar25/" + huidig.Year + "/" + huidig.Month + "/" + rastercoords + ".txt");
                                    }
                                }

                                values = data.Split(split, System.StringSplitOptions.RemoveEmptyEntries);
                                // Values of the new month are then read from its first entry.
                                currentindex = 0;
                            }
                            double value = 0;
                            // A token that doesn't parse leaves value at 0 and counts as one dry
                            // step.
                            double.TryParse(values[currentindex], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value);
                            // A negative value stands for a run of dry steps: -4 means four
                            // five-minute steps, 20 minutes in all, each stored as 0.
                            if (value < 0)
                            {
                                for (int i = 0; i < Math.Abs(value); i++)
                                {
                                    // Steps outside DatumBegin to DatumEind still advance time but
                                    // add nothing, so neerslagen starts at the first step at or
                                    // after DatumBegin.
                                    if (huidig >= this.ViewModel.RadarInstellingen.DatumBegin && huidig < this.ViewModel.RadarInstellingen.DatumEind)
                                    {
                                        neerslagen.Add(0);
                                        // These are the same window updates as for a single value
                                        // below, with the new value 0, so each sum only loses the
                                        // value leaving its window.
                                        if (neerslagen.Count > 288)
                                        {
                                            n1440.Add(n1440.LastOrDefault() - neerslagen[neerslagen.Count - 288 - 1]);
                                            n720.Add(n720.LastOrDefault() - neerslagen[neerslagen.Count - 144 - 1]);
                                            n360.Add(n360.LastOrDefault() - neerslagen[neerslagen.Count - 72 - 1]);
                                            n180.Add(n180.LastOrDefault() - neerslagen[neerslagen.Count - 36 - 1]);
                                            n60.Add(n60.LastOrDefault() - neerslagen[neerslagen.Count - 12 - 1]);
                                            n10.Add(n10.LastOrDefault() - neerslagen[neerslagen.Count - 2 - 1]);
                                        }
                                        else if (neerslagen.Count > 144)
                                        {
                                            n1440.Add(n1440.LastOrDefault());
                                            n720.Add(n720.LastOrDefault() - neerslagen[neerslagen.Count - 144 - 1]);
                                            n360.Add(n360.LastOrDefault() - neerslagen[neerslagen.Count - 72 - 1]);
                                            n180.Add(n180.LastOrDefault() - neerslagen[neerslagen.Count - 36 - 1]);
                                            n60.Add(n60.LastOrDefault() - neerslagen[neerslagen.Count - 12 - 1]);
                                            n10.Add(n10.LastOrDefault() - neerslagen[neerslagen.Count - 2 - 1]);
                                        }
                                        else if (neerslagen.Count > 72)
                                        {
                                            n1440.Add(n1440.LastOrDefault());
                                            n720.Add(n720.LastOrDefault());
                                            n360.Add(n360.LastOrDefault() - neerslagen[neerslagen.Count - 72 - 1]);
                                            n180.Add(n180.LastOrDefault() - neerslagen[neerslagen.Count - 36 - 1]);
                                            n60.Add(n60.LastOrDefault() - neerslagen[neerslagen.Count - 12 - 1]);
                                            n10.Add(n10.LastOrDefault() - neerslagen[neerslagen.Count - 2 - 1]);
                                        }
                                        else if (neerslagen.Count > 36)
                                        {
                                            n1440.Add(n1440.LastOrDefault());
                                            n720.Add(n720.LastOrDefault());
                                            n360.Add(n360.LastOrDefault());
                                            n180.Add(n180.LastOrDefault() - neerslagen[neerslagen.Count - 36 - 1]);
                                            n60.Add(n60.LastOrDefault() - neerslagen[neerslagen.Count - 12 - 1]);
                                            n10.Add(n10.LastOrDefault() - neerslagen[neerslagen.Count - 2 - 1]);
                                        }
                                        else if (neerslagen.Count > 12)
                                        {
                                            n1440.Add(n1440.LastOrDefault());
                                            n720.Add(n720.LastOrDefault());
                                            n360.Add(n360.LastOrDefault());
                                            n180.Add(n180.LastOrDefault());
                                            n60.Add(n60.LastOrDefault() - neerslagen[neerslagen.Count - 12 - 1]);
                                            n10.Add(n10.LastOrDefault() - neerslagen[neerslagen.Count - 2 - 1]);
                                        }
                                        else if (neerslagen.Count > 2)
                                        {
                                            n1440.Add(n1440.LastOrDefault());
                                            n720.Add(n720.LastOrDefault());
                                            n360.Add(n360.LastOrDefault());
                                            n180.Add(n180.LastOrDefault());
                                            n60.Add(n60.LastOrDefault());
                                            n10.Add(n10.LastOrDefault() - neerslagen[neerslagen.Count - 2 - 1]);
                                        }
                                        else if (neerslagen.Count.Equals(0))
                                        {
                                            n1440.Add(0);
                                            n720.Add(0);
                                            n360.Add(0);
                                            n180.Add(0);
                                            n60.Add(0);
                                            n10.Add(0);
                                        }
                                        else
                                        {
                                            n1440.Add(n1440.LastOrDefault());
                                            n720.Add(n720.LastOrDefault());
                                            n360.Add(n360.LastOrDefault());
                                            n180.Add(n180.LastOrDefault());
                                            n60.Add(n60.LastOrDefault());
                                            n10.Add(n10.LastOrDefault());
                                        }
                                    }

                                    // Every step of the run advances time, whether or not it was
                                    // stored.
                                    huidig = huidig.AddMinutes(5);
                                }
                            }
                            else
                            {
                                if (huidig >= this.ViewModel.RadarInstellingen.DatumBegin && huidig < this.ViewModel.RadarInstellingen.DatumEind)
                                {
                                    neerslagen.Add(value);
                                    // Each nX is a running sum over a trailing window of 2, 12,
                                    // 36, 72, 144 or 288 steps, which is 10 minutes to 24 hours.
                                    // After the Add, Count is c and the window covers indexes c-W
                                    // to c-1, so once c > W the value at c-W-1 leaves it: new sum
                                    // = previous sum + value - neerslagen[c-W-1]. Example for n10:
                                    // values 1, 2, 3 give sums 1, 3, then 3 + 3 - 1 = 5.
                                    if (neerslagen.Count > 288)
                                    {
                                        n1440.Add(n1440.LastOrDefault() + value - neerslagen[neerslagen.Count - 288 - 1]);
                                        n720.Add(n720.LastOrDefault() + value - neerslagen[neerslagen.Count - 144 - 1]);
                                        n360.Add(n360.LastOrDefault() + value - neerslagen[neerslagen.Count - 72 - 1]);
                                        n180.Add(n180.LastOrDefault() + value - neerslagen[neerslagen.Count - 36 - 1]);
                                        n60.Add(n60.LastOrDefault() + value - neerslagen[neerslagen.Count - 12 - 1]);
                                        n10.Add(n10.LastOrDefault() + value - neerslagen[neerslagen.Count - 2 - 1]);
                                    }
                                    else if (neerslagen.Count > 144)
                                    {
                                        // With 145 to 288 values, the 24-hour window is not yet
                                        // full, so n1440 only accumulates. Each branch below takes
                                        // one more window out of the subtracting set in the same
                                        // way.
                                        n1440.Add(n1440.LastOrDefault() + value);
                                        n720.Add(n720.LastOrDefault() + value - neerslagen[neerslagen.Count - 144 - 1]);
                                        n360.Add(n360.LastOrDefault() + value - neerslagen[neerslagen.Count - 72 - 1]);
                                        n180.Add(n180.LastOrDefault() + value - neerslagen[neerslagen.Count - 36 - 1]);
                                        n60.Add(n60.LastOrDefault() + value - neerslagen[neerslagen.Count - 12 - 1]);
                                        n10.Add(n10.LastOrDefault() + value - neerslagen[neerslagen.Count - 2 - 1]);
                                    }
                                    else if (neerslagen.Count > 72)
                                    {
                                        n1440.Add(n1440.LastOrDefault() + value);
                                        n720.Add(n720.LastOrDefault() + value);
                                        n360.Add(n360.LastOrDefault() + value - neerslagen[neerslagen.Count - 72 - 1]);
                                        n180.Add(n180.LastOrDefault() + value - neerslagen[neerslagen.Count - 36 - 1]);
                                        n60.Add(n60.LastOrDefault() + value - neerslagen[neerslagen.Count - 12 - 1]);
                                        n10.Add(n10.LastOrDefault() + value - neerslagen[neerslagen.Count - 2 - 1]);
                                    }
                                    else if (neerslagen.Count > 36)
                                    {
                                        n1440.Add(n1440.LastOrDefault() + value);
                                        n720.Add(n720.LastOrDefault() + value);
                                        n360.Add(n360.LastOrDefault() + value);
                                        n180.Add(n180.LastOrDefault() + value - neerslagen[neerslagen.Count - 36 - 1]);
                                        n60.Add(n60.LastOrDefault() + value - neerslagen[neerslagen.Count - 12 - 1]);
                                        n10.Add(n10.LastOrDefault() + value - neerslagen[neerslagen.Count - 2 - 1]);
                                    }
                                    else if (neerslagen.Count > 12)
                                    {
                                        n1440.Add(n1440.LastOrDefault() + value);
                                        n720.Add(n720.LastOrDefault() + value);
                                        n360.Add(n360.LastOrDefault() + value);
                                        n180.Add(n180.LastOrDefault() + value);
                                        n60.Add(n60.LastOrDefault() + value - neerslagen[neerslagen.Count - 12 - 1]);
                                        n10.Add(n10.LastOrDefault() + value - neerslagen[neerslagen.Count - 2 - 1]);
                                    }
                                    else if (neerslagen.Count > 2)
                                    {
                                        n1440.Add(n1440.LastOrDefault() + value);
                                        n720.Add(n720.LastOrDefault() + value);
                                        n360.Add(n360.LastOrDefault() + value);
                                        n180.Add(n180.LastOrDefault() + value);
                                        n60.Add(n60.LastOrDefault() + value);
                                        n10.Add(n10.LastOrDefault() + value - neerslagen[neerslagen.Count - 2 - 1]);
                                    }
                                    else if (neerslagen.Count.Equals(0))
                                    {
                                        n1440.Add(0);
                                        n720.Add(0);
                                        n360.Add(0);
                                        n180.Add(0);
                                        n60.Add(0);
                                        n10.Add(0);
                                    }
                                    else
                                    {
                                        // Count is 1 or 2 here, so nothing has left even the
                                        // two-step window. On the first step, LastOrDefault of an
                                        // empty list gives 0, so each sum starts at value.
                                        n1440.Add(n1440.LastOrDefault() + value);
                                        n720.Add(n720.LastOrDefault() + value);
                                        n360.Add(n360.LastOrDefault() + value);
                                        n180.Add(n180.LastOrDefault() + value);
                                        n60.Add(n60.LastOrDefault() + value);
                                        n10.Add(n10.LastOrDefault() + value);
                                    }
                                }

                                // Time advances five minutes for a single value, whether or not
                                // the step was stored.
                                huidig = huidig.AddMinutes(5);
                            }
                            // One token is used up per pass, whether it is one step's value or a
                            // whole run of dry steps.
                            currentindex++;
                        }
                        // Cells are added in visiting order, rows outer and columns inner. Because
                        // the handlers below add a placeholder, each cell that completes, or fails
                        // with one of the caught exceptions, takes exactly one place in
                        // RadarVakken in that order.
                        this.ViewModel.RadarInstellingen.RadarVakken.Add(new RadarVak
                        {
                            Breedtegraad = breedte,
                            Lengtegraad = lengte,
                            Neerslagen = neerslagen,
                            N10 = n10,
                            N60 = n60,
                            N180 = n180,
                            N360 = n360,
                            N720 = n720,
                            N1440 = n1440,
                        });
                    }
                    catch (System.Net.WebException)
                    {
                        // A failed download gives an empty RadarVak so the cell still holds its
                        // place. Exceptions of other types are not caught here and end the method.
                        this.ViewModel.RadarInstellingen.RadarVakken.Add(new RadarVak());
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        // Reached when a local file is gone between the Exists check and the read.
                        this.ViewModel.RadarInstellingen.RadarVakken.Add(new RadarVak());
                    }
                    // A month file with fewer values than the period asks for.
                    catch (IndexOutOfRangeException)
                    {
                        this.ViewModel.RadarInstellingen.RadarVakken.Add(new RadarVak());
                    }
                    // k counts cells done, failed ones included, so progress reaches (cells - 1) /
                    // cells as the last cell starts.
                    k++;
                }
            }

        }
    }
}
