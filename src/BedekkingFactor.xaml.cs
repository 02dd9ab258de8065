using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace ValneMex
{
    /// <summary>
    /// Compares the rain gauge with each radar cell of the search grid: per cell the ratio of its
    /// radar total to the gauge total over the period, coloured with the coverage legend.
    /// </summary>
    public partial class BedekkingFactor
    {
        public BedekkingFactor()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Redraws the grid, Raster × Raster cells stored row by row as RadarVakken. Both totals
        /// are in the same ×10000 units, so their ratio needs no scaling; a cell without radar
        /// data, or a gauge total of 0, gets no ratio and stays uncoloured.
        /// </summary>
        public void RadarTekenen(object sender, EventArgs e)
        {
            ViewModel ViewModel = DataContext as ViewModel;
            Canvas.Children.Clear();
            int Raster = 0;
            int.TryParse(ViewModel.RadarInstellingen.Raster, out Raster);
            double Regenmeter = ViewModel.RadarInstellingen.RegenmeterWaarden.Sum(Parameter => Parameter.Neerslag);
            for (int i = 0; i < ViewModel.RadarInstellingen.RadarVakken.Count && Raster > 0; i++)
            {
                RadarVak Vak = ViewModel.RadarInstellingen.RadarVakken[i];
                double Factor = Vak.Neerslagen == null || Regenmeter == 0 ? double.NaN : Vak.Neerslagen.Sum() / Regenmeter;

                MultiBinding KleurBinding = new MultiBinding { Converter = new HistogramKleurConverter(), Mode = BindingMode.OneWay };
                KleurBinding.Bindings.Add(new Binding("RadarInstellingen.BedekkingLegenda"));
                KleurBinding.Bindings.Add(new Binding { Source = Factor });
                Border Cel = new Border
                {
                    Width = Canvas.ActualWidth / Raster,
                    Height = Canvas.ActualHeight / Raster,
                    BorderBrush = Brushes.Gray,
                    BorderThickness = new Thickness(0.5),
                    Child = new TextBlock { Text = double.IsNaN(Factor) ? "-" : Factor.ToString("F2"), HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center },
                    ToolTip = (i % Raster) + "_" + (i / Raster)
                };
                Cel.SetBinding(Border.BackgroundProperty, KleurBinding);
                Canvas.SetLeft(Cel, (i % Raster) * Cel.Width);
                Canvas.SetTop(Cel, (i / Raster) * Cel.Height);
                Canvas.Children.Add(Cel);
            }
        }
    }
}
