// Stand-in for the Xceed WPF Toolkit's ColorPicker: a drop-down list of the named colours (and the
// current colour where it has no name); SelectedColor follows the choice and raises SelectedColorChanged.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SelectedColorGewijzigd));
        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorPicker));

        /// <summary>
        /// Every public colour of System.Windows.Media.Colors becomes one item in a single list,
        /// unlike the toolkit, whose ColorPicker derives from Control and offers standard and
        /// recent colour palettes plus an advanced colour editor.
        /// </summary>
        public ColorPicker()
        {
            foreach (var Kleur in typeof(Colors).GetProperties())
            {
                Items.Add(Staal((Color)Kleur.GetValue(null), Kleur.Name));
            }
        }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add => AddHandler(SelectedColorChangedEvent, value);
            remove => RemoveHandler(SelectedColorChangedEvent, value);
        }

        public Color? SelectedColor
        {
            get => (Color?)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        private static ComboBoxItem Staal(Color kleur, string naam)
        {
            var Regel = new StackPanel { Orientation = Orientation.Horizontal };
            Regel.Children.Add(new Rectangle { Width = 16, Height = 16, Fill = new SolidColorBrush(kleur), Stroke = Brushes.Gray, Margin = new Thickness(0, 0, 5, 0) });
            Regel.Children.Add(new TextBlock { Text = naam });
            return new ComboBoxItem { Content = Regel, Tag = kleur };
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem is ComboBoxItem Item && !Equals(SelectedColor, Item.Tag))
            {
                SelectedColor = (Color)Item.Tag;
            }
        }

        private static void SelectedColorGewijzigd(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var Kiezer = (ColorPicker)d;
            if (e.NewValue is Color Kleur)
            {
                var Item = Kiezer.Items.OfType<ComboBoxItem>().FirstOrDefault(Parameter => Equals(Parameter.Tag, Kleur));
                if (Item == null)
                {
                    Item = Staal(Kleur, Kleur.ToString());
                    Kiezer.Items.Add(Item);
                }
                Kiezer.SelectedItem = Item;
            }
            Kiezer.RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>((Color?)e.OldValue, (Color?)e.NewValue, SelectedColorChangedEvent));
        }
    }
}
