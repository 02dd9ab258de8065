/*
 * Attaches this window's event handlers to styles declared in its markup. WPF calls Connect while
 * loading the markup, passing a connection id and the Style object for that id. Each case adds
 * EventSetter entries to that style, so every element using the style sends the event to the
 * handler named in that case. The events used are toggle Checked and Unchecked, and mouse
 * double-clicks.
 */
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using MessageBox = System.Windows.MessageBox;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using Microsoft.Maps.MapControl.WPF;
using System.Windows.Threading;
using static System.Windows.SystemParameters;
using static System.Windows.Media.FontFamily;
using DotSpatial.Projections;
using Itenso.TimePeriod;
using RestSharp;
using System.Management;
using System.Runtime.CompilerServices;
using ValneMex.Properties;

namespace ValneMex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow, IStyleConnector
    {
        /// <summary>
        /// Runs once for each style connection in the markup. For every listed id the target is
        /// cast to Style without a check, so a different object type would throw
        /// InvalidCastException.
        /// </summary>
        void IStyleConnector.Connect(int connectionId, object target)
        {
            // Each id must match the markup it belongs to. An id with no case is ignored, so a
            // mismatched number silently leaves a style without its handlers.
            switch (connectionId)
            {
                // Checked and Unchecked both go to GemeenteSelecteren. The handler runs on every
                // toggle in either direction, so it has to read the current state itself instead
                // of assuming which event fired.
                case 28:

					{ EventSetter e = new EventSetter();
					e.Event = System.Windows.Controls.Primitives.ToggleButton.CheckedEvent;
					e.Handler = new RoutedEventHandler(this.GemeenteSelecteren);
					((Style)(target)).Setters.Add(e); }{ EventSetter e = new EventSetter();
					e.Event = System.Windows.Controls.Primitives.ToggleButton.UncheckedEvent;
					e.Handler = new RoutedEventHandler(this.GemeenteSelecteren);
					((Style)(target)).Setters.Add(e); }

                    break;
                // Setters in a style reach every element that uses the style, so a double-click on
                // any such item calls the handler with that item as sender.
                case 31:

					{ EventSetter e = new EventSetter();
					e.Event = System.Windows.Controls.Control.MouseDoubleClickEvent;
					e.Handler = new MouseButtonEventHandler(HistogramGebeurtenisOpenen);
					((Style)(target)).Setters.Add(e); }

                    break;
                // Only Checked is wired here, unlike case 28. Unchecking an element with this
                // style does not call HistogramGemeenteSelecteren.
                case 37:

					{ EventSetter e = new EventSetter();
					e.Event = System.Windows.Controls.Primitives.ToggleButton.CheckedEvent;
					e.Handler = new RoutedEventHandler(HistogramGemeenteSelecteren);
					((Style)(target)).Setters.Add(e); }

                    break;
                case 38:

					{ EventSetter e = new EventSetter();
					e.Event = System.Windows.Controls.Control.MouseDoubleClickEvent;
					e.Handler = new MouseButtonEventHandler(HistogramGemeenteGebeurtenisOpenen);
					((Style)(target)).Setters.Add(e); }

                    break;
                case 41:

					{ EventSetter e = new EventSetter();
					e.Event = System.Windows.Controls.Primitives.ToggleButton.CheckedEvent;
					e.Handler = new RoutedEventHandler(HistogramGemeenteOverzichtSelecteren);
					((Style)(target)).Setters.Add(e); }

                    break;
                case 42:

					{ EventSetter e = new EventSetter();
					e.Event = System.Windows.Controls.Control.MouseDoubleClickEvent;
					e.Handler = new MouseButtonEventHandler(HistogramGemeenteOverzichtGebeurtenisOpenen);
					((Style)(target)).Setters.Add(e); }

                    break;
                case 75:

					{ EventSetter e = new EventSetter();
					e.Event = System.Windows.Controls.Control.MouseDoubleClickEvent;
					e.Handler = new MouseButtonEventHandler(NetatmoOpenen);
					((Style)(target)).Setters.Add(e); }

                    break;
                case 87:

					{ EventSetter e = new EventSetter();
					e.Event = System.Windows.Controls.Control.MouseDoubleClickEvent;
					e.Handler = new MouseButtonEventHandler(RadarGebeurtenisSelecteren);
					((Style)(target)).Setters.Add(e); }

                    break;
                case 96:

					{ EventSetter e = new EventSetter();
					e.Event = System.Windows.Controls.Control.MouseDoubleClickEvent;
					e.Handler = new MouseButtonEventHandler(BuiSelecteren);
					((Style)(target)).Setters.Add(e); }

                    break;
            }
        }
    }
}
