// Stand-in for the Bing Maps WPF control (Microsoft.Maps.MapControl.WPF): a plain map with no tiles,
// no network and no credentials. It projects locations to its own pixels (Web Mercator from Center
// and ZoomLevel over its actual size), draws the polygons, polylines and elements of its layers
// there, pans with the mouse and zooms with the wheel or a double click, and raises ViewChangeEnd
// once it is loaded.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace Microsoft.Maps.MapControl.WPF
{
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class LocationCollection : ObservableCollection<Location>
    {
    }

    public class LocationRect
    {
        public LocationRect(IList<Location> locations)
        {
            North = locations.Max(Parameter => Parameter.Latitude);
            South = locations.Min(Parameter => Parameter.Latitude);
            West = locations.Min(Parameter => Parameter.Longitude);
            East = locations.Max(Parameter => Parameter.Longitude);
        }

        public double North { get; }
        public double South { get; }
        public double West { get; }
        public double East { get; }
        public Location Northwest => new Location { Latitude = North, Longitude = West };
        public Location Southwest => new Location { Latitude = South, Longitude = West };
        public Location Southeast => new Location { Latitude = South, Longitude = East };
        public Location Northeast => new Location { Latitude = North, Longitude = East };

        // Edges that touch count as intersecting, so a single location on the border is inside.
        public bool Intersects(LocationRect rect)
        {
            return rect.West <= East && West <= rect.East && rect.South <= North && South <= rect.North;
        }
    }

    public class MapEventArgs : EventArgs
    {
    }

    [ContentProperty("Children")]
    public class Map : Control
    {
        private const double TegelGrootte = 256;
        private readonly Grid Inhoud = new Grid { Background = Brushes.WhiteSmoke, ClipToBounds = true };
        private Point? SleepBegin;
        private Location _center = new Location { Latitude = 0, Longitude = 0 };
        private double _zoomLevel = 1;

        public Map()
        {
            AddVisualChild(Inhoud);
            AddLogicalChild(Inhoud);
            SizeChanged += (Sender, E) => Vernieuwen();
            Loaded += (Sender, E) => Vernieuwen();
        }

        public event EventHandler<MapEventArgs> ViewChangeEnd;

        public UIElementCollection Children => Inhoud.Children;

        public Location Center
        {
            get => _center;
            set { _center = value; Vernieuwen(); }
        }

        public double ZoomLevel
        {
            get => _zoomLevel;
            set { _zoomLevel = Math.Max(1, Math.Min(21, value)); Vernieuwen(); }
        }

        public LocationRect BoundingRectangle => new LocationRect(new List<Location>
        {
            PixelNaarLocatie(new Point(0, 0)),
            PixelNaarLocatie(new Point(ActualWidth, ActualHeight))
        });

        public void SetView(LocationRect boundingRectangle)
        {
            var NoordWest = Wereldpixel(boundingRectangle.Northwest, 0);
            var ZuidOost = Wereldpixel(boundingRectangle.Southeast, 0);
            var Breedte = Math.Max(ZuidOost.X - NoordWest.X, 1e-9);
            var Hoogte = Math.Max(ZuidOost.Y - NoordWest.Y, 1e-9);
            var Schaal = Math.Min((ActualWidth > 0 ? ActualWidth : TegelGrootte) / Breedte, (ActualHeight > 0 ? ActualHeight : TegelGrootte) / Hoogte);
            _center = WereldpixelNaarLocatie(new Point((NoordWest.X + ZuidOost.X) / 2, (NoordWest.Y + ZuidOost.Y) / 2), 0);
            ZoomLevel = Math.Log(Schaal, 2);
        }

        // Pixel position of a location in this map's own coordinates.
        internal Point LocatieNaarPixel(Location location)
        {
            var Punt = Wereldpixel(location, ZoomLevel);
            var Midden = Wereldpixel(Center, ZoomLevel);
            return new Point(Punt.X - Midden.X + ActualWidth / 2, Punt.Y - Midden.Y + ActualHeight / 2);
        }

        private Location PixelNaarLocatie(Point pixel)
        {
            var Midden = Wereldpixel(Center, ZoomLevel);
            return WereldpixelNaarLocatie(new Point(pixel.X - ActualWidth / 2 + Midden.X, pixel.Y - ActualHeight / 2 + Midden.Y), ZoomLevel);
        }

        private static Point Wereldpixel(Location location, double zoom)
        {
            var Grootte = TegelGrootte * Math.Pow(2, zoom);
            var Sinus = Math.Sin(Math.Max(-85.05, Math.Min(85.05, location.Latitude)) * Math.PI / 180);
            return new Point((location.Longitude + 180) / 360 * Grootte, (0.5 - Math.Log((1 + Sinus) / (1 - Sinus)) / (4 * Math.PI)) * Grootte);
        }

        private static Location WereldpixelNaarLocatie(Point punt, double zoom)
        {
            var Grootte = TegelGrootte * Math.Pow(2, zoom);
            var Y = 0.5 - punt.Y / Grootte;
            return new Location { Latitude = 90 - 360 * Math.Atan(Math.Exp(-Y * 2 * Math.PI)) / Math.PI, Longitude = punt.X / Grootte * 360 - 180 };
        }

        private void Vernieuwen(bool klaar = true)
        {
            foreach (var Laag in Children.OfType<MapLayer>())
            {
                Laag.Vernieuwen();
            }
            // As with the real control, the view is reported only once the map is shown.
            if (klaar && IsLoaded)
            {
                ViewChangeEnd?.Invoke(this, new MapEventArgs());
            }
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => Inhoud;

        protected override System.Collections.IEnumerator LogicalChildren => new object[] { Inhoud }.GetEnumerator();

        protected override Size MeasureOverride(Size constraint)
        {
            Inhoud.Measure(constraint);
            return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width, double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            Inhoud.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            SleepBegin = e.GetPosition(this);
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (SleepBegin is Point Begin && e.LeftButton == MouseButtonState.Pressed)
            {
                var Nu = e.GetPosition(this);
                _center = PixelNaarLocatie(new Point(ActualWidth / 2 - (Nu.X - Begin.X), ActualHeight / 2 - (Nu.Y - Begin.Y)));
                SleepBegin = Nu;
                Vernieuwen(false);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (SleepBegin != null)
            {
                SleepBegin = null;
                ReleaseMouseCapture();
                Vernieuwen();
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            ZoomLevel += e.Delta > 0 ? 1 : -1;
        }

        // Zooms on a double click that the program has not handled: it locks a map by handling
        // PreviewMouseDoubleClick.
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
            if (!e.Handled)
            {
                _center = PixelNaarLocatie(e.GetPosition(this));
                ZoomLevel += 1;
            }
        }
    }

    // A layer of the map: places its shapes over the whole map and every other child at its location.
    public class MapLayer : Panel
    {
        private static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached("Position", typeof(Location), typeof(MapLayer));

        public void AddChild(UIElement element, Location location)
        {
            element.SetValue(PositionProperty, location);
            Children.Add(element);
        }

        internal Map Kaart
        {
            get
            {
                DependencyObject Ouder = this;
                while (Ouder != null && !(Ouder is Map))
                {
                    Ouder = VisualTreeHelper.GetParent(Ouder) ?? LogicalTreeHelper.GetParent(Ouder);
                }
                return Ouder as Map;
            }
        }

        internal void Vernieuwen()
        {
            InvalidateArrange();
            foreach (var Vorm in Children.OfType<MapShapeBase>())
            {
                Vorm.InvalidateVisual();
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement Kind in Children)
            {
                Kind.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            return new Size();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var Kaart = this.Kaart;
            foreach (UIElement Kind in Children)
            {
                if (Kind is MapShapeBase || Kaart == null || !(Kind.GetValue(PositionProperty) is Location Plaats))
                {
                    Kind.Arrange(new Rect(finalSize));
                    continue;
                }
                Kind.Arrange(new Rect(Kaart.LocatieNaarPixel(Plaats), Kind.DesiredSize));
            }
            return finalSize;
        }
    }

    // What MapPolygon and MapPolyline share: their locations and how they are painted.
    public abstract class MapShapeBase : Control
    {
        public static readonly DependencyProperty LocationsProperty = DependencyProperty.Register("Locations", typeof(LocationCollection), typeof(MapShapeBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, LocationsGewijzigd));
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(MapShapeBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(MapShapeBase), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(MapShapeBase), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public LocationCollection Locations
        {
            get => (LocationCollection)GetValue(LocationsProperty);
            set => SetValue(LocationsProperty, value);
        }

        public Brush Fill
        {
            get => (Brush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        protected abstract bool Gesloten { get; }

        private static void LocationsGewijzigd(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var Vorm = (MapShapeBase)d;
            if (e.OldValue is LocationCollection Oud)
            {
                Oud.CollectionChanged -= Vorm.PuntenGewijzigd;
            }
            if (e.NewValue is LocationCollection Nieuw)
            {
                Nieuw.CollectionChanged += Vorm.PuntenGewijzigd;
            }
        }

        private void PuntenGewijzigd(object sender, NotifyCollectionChangedEventArgs e) => InvalidateVisual();

        protected override void OnRender(DrawingContext drawingContext)
        {
            var Kaart = (VisualTreeHelper.GetParent(this) as MapLayer)?.Kaart;
            if (Kaart == null || Locations == null || Locations.Count < 2)
            {
                return;
            }
            var Figuur = new StreamGeometry();
            using (var Context = Figuur.Open())
            {
                Context.BeginFigure(Kaart.LocatieNaarPixel(Locations[0]), Gesloten, Gesloten);
                Context.PolyLineTo(Locations.Skip(1).Select(Kaart.LocatieNaarPixel).ToList(), true, false);
            }
            drawingContext.DrawGeometry(Gesloten ? Fill : null, Stroke == null ? null : new Pen(Stroke, StrokeThickness), Figuur);
        }
    }

    public class MapPolygon : MapShapeBase
    {
        protected override bool Gesloten => true;
    }

    public class MapPolyline : MapShapeBase
    {
        protected override bool Gesloten => false;
    }
}
