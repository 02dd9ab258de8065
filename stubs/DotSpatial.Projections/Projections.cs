// Stand-in for the DotSpatial.Projections library: ProjectionInfo from a proj4 string,
// KnownCoordinateSystems.Geographic.World.WGS1984 and Reproject.ReprojectPoints, for the three
// coordinate systems ValneMex uses: WGS84 longitude/latitude, the radar grid (polar stereographic
// on an ellipsoid with a standard parallel, here in kilometres) and RD New (oblique stereographic
// on Bessel with a seven-parameter shift to WGS84). The oblique stereographic and the datum shift
// are handed to ProjNET; ProjNET has no polar stereographic, so that one is computed here.
using System;
using System.Collections.Generic;
using System.Globalization;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace DotSpatial.Projections
{
    public class ProjectionInfo
    {
        private readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();
        private ICoordinateTransformation NaarWgs84;
        private ICoordinateTransformation VanWgs84;

        public ProjectionInfo()
        {
            Parameters["proj"] = "longlat";
        }

        private bool IsLatLon => Projectie == "longlat" || Projectie == "latlong";

        private string Projectie => Parameters["proj"];

        public static ProjectionInfo FromProj4String(string proj4String)
        {
            var Info = new ProjectionInfo();
            foreach (var Deel in proj4String.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var Paar = Deel.TrimStart('+').Split(new[] { '=' }, 2);
                Info.Parameters[Paar[0]] = Paar.Length > 1 ? Paar[1] : string.Empty;
            }
            if (Info.Projectie != "stere" && Info.Projectie != "sterea" && !Info.IsLatLon)
            {
                throw new NotSupportedException("Projection not supported: " + Info.Projectie);
            }
            return Info;
        }

        private double Getal(string naam, double standaard)
        {
            return Parameters.TryGetValue(naam, out var Tekst) ? double.Parse(Tekst, CultureInfo.InvariantCulture) : standaard;
        }

        // Ellipsoid semi-axes: +a/+b where given, else +ellps (bessel or WGS84).
        private void Ellipsoide(out double a, out double b)
        {
            Parameters.TryGetValue("ellps", out var Naam);
            a = Getal("a", Naam == "bessel" ? 6377397.155 : 6378137.0);
            b = Getal("b", Naam == "bessel" ? 6356078.962818189 : 6356752.314245179);
        }

        internal void NaarLonLat(double[] xy, int index) => Omzetten(xy, index, true);

        internal void VanLonLat(double[] xy, int index) => Omzetten(xy, index, false);

        private void Omzetten(double[] xy, int index, bool naarLonLat)
        {
            if (IsLatLon)
            {
                return;
            }
            if (Projectie == "stere")
            {
                if (naarLonLat)
                {
                    PolairStereografischInvers(xy, index);
                }
                else
                {
                    PolairStereografisch(xy, index);
                }
                return;
            }
            ProjNet();
            var Punt = (naarLonLat ? NaarWgs84 : VanWgs84).MathTransform.Transform(new[] { xy[index * 2], xy[index * 2 + 1] });
            xy[index * 2] = Punt[0];
            xy[index * 2 + 1] = Punt[1];
        }

        // The oblique stereographic system with its datum shift, as ProjNET builds it from the parameters.
        private void ProjNet()
        {
            if (NaarWgs84 != null)
            {
                return;
            }
            Ellipsoide(out var a, out var b);
            var Fabriek = new CoordinateSystemFactory();
            var Ellipsoid = Fabriek.CreateFlattenedSphere("ellipsoid", a, a / (a - b), LinearUnit.Metre);
            var Datum = Fabriek.CreateHorizontalDatum("datum", DatumType.HD_Geocentric, Ellipsoid, null);
            if (Parameters.TryGetValue("towgs84", out var Verschuiving))
            {
                var W = Array.ConvertAll(Verschuiving.Split(','), Tekst => double.Parse(Tekst, CultureInfo.InvariantCulture));
                Datum.Wgs84Parameters = new Wgs84ConversionInfo(W[0], W[1], W[2], W[3], W[4], W[5], W[6]);
            }
            var Geografisch = Fabriek.CreateGeographicCoordinateSystem("geographic", AngularUnit.Degrees, Datum,
                PrimeMeridian.Greenwich, new AxisInfo("Lon", AxisOrientationEnum.East), new AxisInfo("Lat", AxisOrientationEnum.North));
            var Projectie = Fabriek.CreateProjection("projection", "oblique_stereographic", new List<ProjectionParameter>
            {
                new ProjectionParameter("latitude_of_origin", Getal("lat_0", 0)),
                new ProjectionParameter("central_meridian", Getal("lon_0", 0)),
                new ProjectionParameter("scale_factor", Getal("k", 1)),
                new ProjectionParameter("false_easting", Getal("x_0", 0)),
                new ProjectionParameter("false_northing", Getal("y_0", 0)),
            });
            var Systeem = Fabriek.CreateProjectedCoordinateSystem("projected", Geografisch, Projectie, LinearUnit.Metre,
                new AxisInfo("East", AxisOrientationEnum.East), new AxisInfo("North", AxisOrientationEnum.North));
            var Transformaties = new CoordinateTransformationFactory();
            NaarWgs84 = Transformaties.CreateFromCoordinateSystems(Systeem, GeographicCoordinateSystem.WGS84);
            VanWgs84 = Transformaties.CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, Systeem);
        }

        // Polar stereographic on the ellipsoid, with the scale true at +lat_ts (north pole aspect).
        private void PolairConstanten(out double a, out double e, out double schaal)
        {
            Ellipsoide(out a, out var b);
            e = Math.Sqrt(1 - b * b / (a * a));
            var Ts = Getal("lat_ts", 90) * Math.PI / 180;
            schaal = Ts >= Math.PI / 2 - 1e-10
                ? 2 / Math.Sqrt(Math.Pow(1 + e, 1 + e) * Math.Pow(1 - e, 1 - e))
                : Math.Cos(Ts) / Math.Sqrt(1 - e * e * Math.Sin(Ts) * Math.Sin(Ts)) / T(Ts, e);
        }

        private static double T(double phi, double e)
        {
            var EsinPhi = e * Math.Sin(phi);
            return Math.Tan(Math.PI / 4 - phi / 2) / Math.Pow((1 - EsinPhi) / (1 + EsinPhi), e / 2);
        }

        private void PolairStereografisch(double[] xy, int index)
        {
            PolairConstanten(out var a, out var e, out var Schaal);
            var Lambda = (xy[index * 2] - Getal("lon_0", 0)) * Math.PI / 180;
            var Phi = xy[index * 2 + 1] * Math.PI / 180;
            var Rho = a * Schaal * T(Phi, e);
            xy[index * 2] = Getal("x_0", 0) + Rho * Math.Sin(Lambda);
            xy[index * 2 + 1] = Getal("y_0", 0) - Rho * Math.Cos(Lambda);
        }

        private void PolairStereografischInvers(double[] xy, int index)
        {
            PolairConstanten(out var a, out var e, out var Schaal);
            var X = xy[index * 2] - Getal("x_0", 0);
            var Y = xy[index * 2 + 1] - Getal("y_0", 0);
            var Tw = Math.Sqrt(X * X + Y * Y) / (a * Schaal);
            var Phi = Math.PI / 2 - 2 * Math.Atan(Tw);
            for (var i = 0; i < 20; i++)
            {
                var EsinPhi = e * Math.Sin(Phi);
                Phi = Math.PI / 2 - 2 * Math.Atan(Tw * Math.Pow((1 - EsinPhi) / (1 + EsinPhi), e / 2));
            }
            xy[index * 2] = Getal("lon_0", 0) + Math.Atan2(X, -Y) * 180 / Math.PI;
            xy[index * 2 + 1] = Phi * 180 / Math.PI;
        }
    }

    public static class KnownCoordinateSystems
    {
        public static GeographicSystems Geographic { get; } = new GeographicSystems();
    }

    public class GeographicSystems
    {
        public readonly GeographicCategories.World World = new GeographicCategories.World();
    }

    namespace GeographicCategories
    {
        public class World
        {
            public readonly ProjectionInfo WGS1984 = ProjectionInfo.FromProj4String("+proj=longlat +datum=WGS84 +no_defs");
        }
    }

    public static class Reproject
    {
        // Converts numPoints points of xy (x/longitude, y/latitude pairs) in place from source to dest; z is left as it is.
        public static void ReprojectPoints(double[] xy, double[] z, ProjectionInfo source, ProjectionInfo dest, int startIndex, int numPoints)
        {
            for (var i = startIndex; i < startIndex + numPoints; i++)
            {
                source.NaarLonLat(xy, i);
                dest.VanLonLat(xy, i);
            }
        }
    }
}
