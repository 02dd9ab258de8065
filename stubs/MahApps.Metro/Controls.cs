// Stand-in for the MahApps.Metro 1.x controls: a window with its commands, flyouts and content,
// tiles, toggle switches, split buttons and tab controls, in plain WPF.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using MahApps.Metro.Controls.Dialogs;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    internal static class Sjabloon
    {
        internal static ControlTemplate Lezen(string xaml)
        {
            return (ControlTemplate)XamlReader.Parse(xaml.Replace("<ControlTemplate ", "<ControlTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" "));
        }
    }

    public class MetroWindow : Window
    {
        public static readonly DependencyProperty RightWindowCommandsProperty = DependencyProperty.Register("RightWindowCommands", typeof(WindowCommands), typeof(MetroWindow));
        public static readonly DependencyProperty FlyoutsProperty = DependencyProperty.Register("Flyouts", typeof(FlyoutsControl), typeof(MetroWindow));

        // The commands above the content on the right, the content, and the open flyouts over it.
        private static readonly ControlTemplate Venster = Sjabloon.Lezen(
            "<ControlTemplate TargetType=\"Window\"><Border Background=\"{TemplateBinding Background}\"><AdornerDecorator><DockPanel>" +
            "<ContentPresenter DockPanel.Dock=\"Top\" HorizontalAlignment=\"Right\" Content=\"{Binding RightWindowCommands, RelativeSource={RelativeSource TemplatedParent}}\"/>" +
            "<Grid><ContentPresenter/><ContentPresenter HorizontalAlignment=\"Right\" Content=\"{Binding Flyouts, RelativeSource={RelativeSource TemplatedParent}}\"/></Grid>" +
            "</DockPanel></AdornerDecorator></Border></ControlTemplate>");

        public MetroWindow()
        {
            Template = Venster;
        }

        public MetroDialogSettings MetroDialogOptions { get; set; } = new MetroDialogSettings();

        public WindowCommands RightWindowCommands
        {
            get => (WindowCommands)GetValue(RightWindowCommandsProperty);
            set => SetValue(RightWindowCommandsProperty, value);
        }

        public FlyoutsControl Flyouts
        {
            get => (FlyoutsControl)GetValue(FlyoutsProperty);
            set => SetValue(FlyoutsProperty, value);
        }
    }

    public class WindowCommands : ToolBar
    {
    }

    public class FlyoutsControl : ItemsControl
    {
    }

    // A panel over the window's content, shown while IsOpen; ClosingFinished is raised once it has closed.
    public class Flyout : HeaderedContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Flyout), new PropertyMetadata(false, IsOpenGewijzigd));
        public static readonly RoutedEvent ClosingFinishedEvent = EventManager.RegisterRoutedEvent("ClosingFinished", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Flyout));

        private static readonly ControlTemplate Paneel = Sjabloon.Lezen(
            "<ControlTemplate TargetType=\"HeaderedContentControl\"><Border Background=\"White\" BorderBrush=\"Gray\" BorderThickness=\"1\" MinWidth=\"300\"><DockPanel Margin=\"10\">" +
            "<DockPanel DockPanel.Dock=\"Top\"><Button x:Name=\"Sluiten\" Content=\"&#x2190;\" Padding=\"8,0\" Margin=\"0,0,10,0\"/><ContentPresenter ContentSource=\"Header\" TextElement.FontSize=\"18\"/></DockPanel>" +
            "<ContentPresenter Margin=\"0,10,0,0\"/></DockPanel></Border></ControlTemplate>");

        public Flyout()
        {
            Template = Paneel;
            Visibility = Visibility.Collapsed;
        }

        public event RoutedEventHandler ClosingFinished
        {
            add => AddHandler(ClosingFinishedEvent, value);
            remove => RemoveHandler(ClosingFinishedEvent, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ((Button)GetTemplateChild("Sluiten")).Click += (Sender, E) => IsOpen = false;
        }

        private static void IsOpenGewijzigd(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var Paneel = (Flyout)d;
            Paneel.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            if (!(bool)e.NewValue)
            {
                Paneel.RaiseEvent(new RoutedEventArgs(ClosingFinishedEvent, Paneel));
            }
        }
    }

    public class Tile : Button
    {
        public Tile()
        {
            SetResourceReference(BackgroundProperty, "AccentColorBrush");
            SetResourceReference(ForegroundProperty, "IdealForegroundColorBrush");
        }
    }

    // An on/off switch; IsCheckedChanged is raised whenever IsChecked changes.
    public class ToggleSwitch : CheckBox
    {
        public event EventHandler IsCheckedChanged;

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            IsCheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            IsCheckedChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    // A button with a list to choose from: a Selector, as in MahApps.Metro 1.x.
    public class SplitButton : ComboBox
    {
    }

    public class MetroTabControl : TabControl
    {
    }
}
