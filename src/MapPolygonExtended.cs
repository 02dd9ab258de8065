/*
 * Adds a bindable Vulling brush to a Bing Maps polygon and copies each new value into the
 * inherited Fill, so the polygon's colour can be driven by data binding.
 */
using System.Windows;
using System.Windows.Media;
using Microsoft.Maps.MapControl.WPF;

namespace ValneMex
{
    public class MapPolygonExtended : MapPolygon
    {
        /// <summary>
        /// The change callback runs only when the value changes. The White default therefore does
        /// not reach Fill until Vulling is first set to another brush.
        /// </summary>
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Vulling", typeof(Brush), typeof(MapPolygonExtended), new PropertyMetadata(Brushes.White, OnFillPropertyChanged));

        public Brush Vulling
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        private static void OnFillPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as MapPolygonExtended).OnFillPropertyChanged2(e);
        }

        /// <summary>
        /// The copy goes only one way. Setting Fill directly does not update Vulling, so the two
        /// can differ.
        /// </summary>
        private void OnFillPropertyChanged2(DependencyPropertyChangedEventArgs e)
        {
            Fill = Vulling;
        }
    }
}
