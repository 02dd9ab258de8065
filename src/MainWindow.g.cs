#pragma warning disable 1591

namespace ValneMex {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Navigation;
    using System.Windows.Shell;
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class MainWindow : MahApps.Metro.Controls.MetroWindow, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        
        #line 134 "..\..\MainWindow.xaml"
        internal MahApps.Metro.Controls.FlyoutsControl WindowFlyouts;
        
        #line default
        #line hidden
        
        
        #line 179 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabControl Menu;
        
        #line default
        #line hidden
        
        
        #line 180 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabItem Home;
        
        #line default
        #line hidden
        
        
        #line 188 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Label WelkomStatus;
        
        #line default
        #line hidden
        
        
        #line 192 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TextBlock WelkomBericht;
        
        #line default
        #line hidden
        
        
        #line 209 "..\..\MainWindow.xaml"
        internal MahApps.Metro.Controls.Tile TellingenKnop;
        
        #line default
        #line hidden
        
        
        #line 216 "..\..\MainWindow.xaml"
        internal MahApps.Metro.Controls.Tile MetingenKnop;
        
        #line default
        #line hidden
        
        
        #line 223 "..\..\MainWindow.xaml"
        internal MahApps.Metro.Controls.Tile NetatmoKnop;
        
        #line default
        #line hidden
        
        
        #line 231 "..\..\MainWindow.xaml"
        internal MahApps.Metro.Controls.Tile ArchiefKnop;
        
        #line default
        #line hidden
        
        
        #line 238 "..\..\MainWindow.xaml"
        internal MahApps.Metro.Controls.Tile LegendaKnop;
        
        #line default
        #line hidden
        
        
        #line 245 "..\..\MainWindow.xaml"
        internal MahApps.Metro.Controls.Tile InfoKnop;
        
        #line default
        #line hidden
        
        
        #line 253 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Label UpdateBericht;
        
        #line default
        #line hidden
        
        
        #line 410 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabItem Radartellingen;
        
        #line default
        #line hidden
        
        
        #line 509 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.DataGrid GemeentenTabel;
        
        #line default
        #line hidden
        
        
        #line 594 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.DataGrid HistogramTabel;
        
        #line default
        #line hidden
        
        
        #line 671 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Grid TijdstipSliderGrid;
        
        #line default
        #line hidden
        
        
        #line 689 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Grid NeerslagFilterSliderContainer;
        
        #line default
        #line hidden
        
        
        #line 693 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Slider NeerslagFilterSlider;
        
        #line default
        #line hidden
        
        
        #line 703 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.GroupBox HistogramGemeentenGroupBox;
        
        #line default
        #line hidden
        
        
        #line 713 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.DataGrid HistogramGemeentenTabel;
        
        #line default
        #line hidden
        
        
        #line 725 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.GroupBox HistogramGemeentenOverzichtGroupBox;
        
        #line default
        #line hidden
        
        
        #line 735 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.DataGrid HistogramGemeentenOverzichtTabel;
        
        #line default
        #line hidden
        
        
        #line 747 "..\..\MainWindow.xaml"
        internal Microsoft.Maps.MapControl.WPF.Map RadarKaart;
        
        #line default
        #line hidden
        
        
        #line 751 "..\..\MainWindow.xaml"
        internal Microsoft.Maps.MapControl.WPF.MapLayer RadarLaag;
        
        #line default
        #line hidden
        
        
        #line 795 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabItem Radarmetingen;
        
        #line default
        #line hidden
        
        
        #line 864 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button ZoekenKnop;
        
        #line default
        #line hidden
        
        
        #line 894 "..\..\MainWindow.xaml"
        internal MahApps.Metro.Controls.MetroTabControl TijdFilter;
        
        #line default
        #line hidden
        
        
        #line 937 "..\..\MainWindow.xaml"
        internal Microsoft.Maps.MapControl.WPF.Map RadarZoekKaart;
        
        #line default
        #line hidden
        
        
        #line 944 "..\..\MainWindow.xaml"
        internal Microsoft.Maps.MapControl.WPF.MapLayer RadarZoekLaag;
        
        #line default
        #line hidden
        
        
        #line 1011 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Label RadarNeerslagLabel;
        
        #line default
        #line hidden
        
        
        #line 1029 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.ScrollViewer RadarScrollViewer;
        
        #line default
        #line hidden
        
        
        #line 1035 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Canvas RadarVerloopCanvas;
        
        #line default
        #line hidden
        
        
        #line 1045 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Label RegenmeterNeerslagLabel;
        
        #line default
        #line hidden
        
        
        #line 1061 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.ScrollViewer RegenmeterScrollViewer;
        
        #line default
        #line hidden
        
        
        #line 1067 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Canvas RegenmeterVerloopCanvas;
        
        #line default
        #line hidden
        
        
        #line 1077 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button RegenmeterOpslaanKnop;
        
        #line default
        #line hidden
        
        
        #line 1084 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button RegenmeterExportKnop;
        
        #line default
        #line hidden
        
        
        #line 1090 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Grid RadarTijdSliderContainer;
        
        #line default
        #line hidden
        
        
        #line 1096 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Slider RadarTijdSlider;
        
        #line default
        #line hidden
        
        
        #line 1105 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Label RadarTijd;
        
        #line default
        #line hidden
        
        
        #line 1120 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabItem Netatmo;
        
        #line default
        #line hidden
        
        
        #line 1163 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.DataGrid NetatmoTabel;
        
        #line default
        #line hidden
        
        
        #line 1212 "..\..\MainWindow.xaml"
        internal Microsoft.Maps.MapControl.WPF.Map NetatmoKaart;
        
        #line default
        #line hidden
        
        
        #line 1216 "..\..\MainWindow.xaml"
        internal Microsoft.Maps.MapControl.WPF.MapLayer NetatmoLaag;
        
        #line default
        #line hidden
        
        
        #line 1237 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabItem Archief;
        
        #line default
        #line hidden
        
        
        #line 1241 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabControl ArchiefControl;
        
        #line default
        #line hidden
        
        
        #line 1243 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabItem Gebeurtenissen;
        
        #line default
        #line hidden
        
        
        #line 1344 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.DataGrid GebeurtenissenTabel;
        
        #line default
        #line hidden
        
        
        #line 1400 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button RadarGebeurtenisToevoegenKnop;
        
        #line default
        #line hidden
        
        
        #line 1416 "..\..\MainWindow.xaml"
        internal Microsoft.Maps.MapControl.WPF.Map RadarGebeurtenissenKaart;
        
        #line default
        #line hidden
        
        
        #line 1419 "..\..\MainWindow.xaml"
        internal Microsoft.Maps.MapControl.WPF.MapLayer RadarGebeurtenissenLaag;
        
        #line default
        #line hidden
        
        
        #line 1435 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabItem Buien;
        
        #line default
        #line hidden
        
        
        #line 1532 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.DataGrid BuienTabel;
        
        #line default
        #line hidden
        
        
        #line 1588 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button BuienToevoegenKnop;
        
        #line default
        #line hidden
        
        
        #line 1604 "..\..\MainWindow.xaml"
        internal Microsoft.Maps.MapControl.WPF.Map BuienKaart;
        
        #line default
        #line hidden
        
        
        #line 1607 "..\..\MainWindow.xaml"
        internal Microsoft.Maps.MapControl.WPF.MapLayer BuienLaag;
        
        #line default
        #line hidden
        
        
        #line 1619 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabItem Legenda;
        
        #line default
        #line hidden
        
        
        #line 1661 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button OverzichtLegendaNieuw;
        
        #line default
        #line hidden
        
        
        #line 1665 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button OverzichtLegendaWijzigen;
        
        #line default
        #line hidden
        
        
        #line 1669 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button OverzichtLegendaVerwijderen;
        
        #line default
        #line hidden
        
        
        #line 1745 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button TijdverloopLegendaNieuw;
        
        #line default
        #line hidden
        
        
        #line 1749 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button TijdverloopLegendaWijzigen;
        
        #line default
        #line hidden
        
        
        #line 1753 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button TijdverloopLegendaVerwijderen;
        
        #line default
        #line hidden
        
        
        #line 1829 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button CumulatiefLegendaNieuw;
        
        #line default
        #line hidden
        
        
        #line 1833 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button CumulatiefLegendaWijzigen;
        
        #line default
        #line hidden
        
        
        #line 1837 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.Button CumulatiefLegendaVerwijderen;
        
        #line default
        #line hidden
        
        
        #line 1853 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabItem Info;
        
        #line default
        #line hidden
        
        
        #line 1898 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.TabItem Voorwaarden;
        
        #line default
        #line hidden
        
        
        #line 2003 "..\..\MainWindow.xaml"
        internal System.Windows.Controls.CheckBox Mailing;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/ValneMex;component/mainwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\MainWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.Loaded += new System.Windows.RoutedEventHandler(this.WindowLoaded);
            
            #line 11 "..\..\MainWindow.xaml"
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.WindowHotkey);
            
            #line default
            #line hidden
            
            #line 12 "..\..\MainWindow.xaml"
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Afsluiten);
            
            #line default
            #line hidden
            return;
            case 2:
            
            #line 130 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.OpenInstellingenFlyout);
            
            #line default
            #line hidden
            return;
            case 3:
            this.WindowFlyouts = ((MahApps.Metro.Controls.FlyoutsControl)(target));
            return;
            case 4:
            
            #line 167 "..\..\MainWindow.xaml"
            ((MahApps.Metro.Controls.Flyout)(target)).ClosingFinished += new System.Windows.RoutedEventHandler(this.NetatmoChanged);
            
            #line default
            #line hidden
            return;
            case 5:
            
            #line 173 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.SelecteerProjectenDirectory);
            
            #line default
            #line hidden
            return;
            case 6:
            
            #line 174 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.NetatmoChanged);
            
            #line default
            #line hidden
            return;
            case 7:
            
            #line 175 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.NetatmoChanged);
            
            #line default
            #line hidden
            return;
            case 8:
            
            #line 176 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.NetatmoChanged);
            
            #line default
            #line hidden
            return;
            case 9:
            
            #line 177 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).LostFocus += new System.Windows.RoutedEventHandler(this.NetatmoChanged);
            
            #line default
            #line hidden
            return;
            case 10:
            this.Menu = ((System.Windows.Controls.TabControl)(target));
            
            #line 179 "..\..\MainWindow.xaml"
            this.Menu.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.MenuChanged);
            
            #line default
            #line hidden
            return;
            case 11:
            this.Home = ((System.Windows.Controls.TabItem)(target));
            return;
            case 12:
            this.WelkomStatus = ((System.Windows.Controls.Label)(target));
            return;
            case 13:
            this.WelkomBericht = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 14:
            this.TellingenKnop = ((MahApps.Metro.Controls.Tile)(target));
            
            #line 212 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Primitives.ButtonBase)(this.TellingenKnop)).Click += new System.Windows.RoutedEventHandler(this.OpenTellingen);
            
            #line default
            #line hidden
            return;
            case 15:
            this.MetingenKnop = ((MahApps.Metro.Controls.Tile)(target));
            
            #line 219 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Primitives.ButtonBase)(this.MetingenKnop)).Click += new System.Windows.RoutedEventHandler(this.OpenMetingen);
            
            #line default
            #line hidden
            return;
            case 16:
            this.NetatmoKnop = ((MahApps.Metro.Controls.Tile)(target));
            
            #line 226 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Primitives.ButtonBase)(this.NetatmoKnop)).Click += new System.Windows.RoutedEventHandler(this.OpenNetatmo);
            
            #line default
            #line hidden
            return;
            case 17:
            this.ArchiefKnop = ((MahApps.Metro.Controls.Tile)(target));
            
            #line 234 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Primitives.ButtonBase)(this.ArchiefKnop)).Click += new System.Windows.RoutedEventHandler(this.OpenArchief);
            
            #line default
            #line hidden
            return;
            case 18:
            this.LegendaKnop = ((MahApps.Metro.Controls.Tile)(target));
            
            #line 241 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Primitives.ButtonBase)(this.LegendaKnop)).Click += new System.Windows.RoutedEventHandler(this.OpenLegenda);
            
            #line default
            #line hidden
            return;
            case 19:
            this.InfoKnop = ((MahApps.Metro.Controls.Tile)(target));
            
            #line 248 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Primitives.ButtonBase)(this.InfoKnop)).Click += new System.Windows.RoutedEventHandler(this.OpenInfo);
            
            #line default
            #line hidden
            return;
            case 20:
            this.UpdateBericht = ((System.Windows.Controls.Label)(target));
            return;
            case 21:
            this.Radartellingen = ((System.Windows.Controls.TabItem)(target));
            return;
            case 22:
            
            #line 533 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Primitives.Selector)(((MahApps.Metro.Controls.SplitButton)(target)))).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.HistogramSelecteren);
            
            #line default
            #line hidden
            return;
            case 23:
            
            #line 630 "..\..\MainWindow.xaml"
            ((MahApps.Metro.Controls.ToggleSwitch)(target)).IsCheckedChanged += new System.EventHandler(this.BebouwdFilterAanpassen);
            
            #line default
            #line hidden
            return;
            case 24:
            
            #line 637 "..\..\MainWindow.xaml"
            ((MahApps.Metro.Controls.ToggleSwitch)(target)).IsCheckedChanged += new System.EventHandler(this.BebouwdFilterAanpassen);
            
            #line default
            #line hidden
            return;
            case 25:
            
            #line 696 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.GemeenteOpenen);
            
            #line default
            #line hidden
            return;
            case 26:
            
            #line 728 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.HistogramOverzichtOpenen);
            
            #line default
            #line hidden
            return;
            case 27:
            this.GemeentenTabel = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 29:
            
            #line 598 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TabControl)(target)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.HistogramSelectieWijzigen);
            
            #line default
            #line hidden
            return;
            case 30:
            this.HistogramTabel = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 32:
            this.TijdstipSliderGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 33:
            this.NeerslagFilterSliderContainer = ((System.Windows.Controls.Grid)(target));
            return;
            case 34:
            this.NeerslagFilterSlider = ((System.Windows.Controls.Slider)(target));
            
            #line 692 "..\..\MainWindow.xaml"
            this.NeerslagFilterSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.NeerslagFilterAanpassen);
            
            #line default
            #line hidden
            
            #line 693 "..\..\MainWindow.xaml"
            this.NeerslagFilterSlider.MouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.NeerslagFilterScroll);
            
            #line default
            #line hidden
            return;
            case 35:
            this.HistogramGemeentenGroupBox = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 36:
            this.HistogramGemeentenTabel = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 39:
            this.HistogramGemeentenOverzichtGroupBox = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 40:
            this.HistogramGemeentenOverzichtTabel = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 43:
            this.RadarKaart = ((Microsoft.Maps.MapControl.WPF.Map)(target));
            return;
            case 44:
            this.RadarLaag = ((Microsoft.Maps.MapControl.WPF.MapLayer)(target));
            return;
            case 45:
            this.Radarmetingen = ((System.Windows.Controls.TabItem)(target));
            return;
            case 46:
            
            #line 812 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.DatePicker)(target)).SelectedDateChanged += new System.EventHandler<System.Windows.Controls.SelectionChangedEventArgs>(this.DatumWijzigen);
            
            #line default
            #line hidden
            return;
            case 47:
            
            #line 823 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.DatePicker)(target)).SelectedDateChanged += new System.EventHandler<System.Windows.Controls.SelectionChangedEventArgs>(this.DatumWijzigen);
            
            #line default
            #line hidden
            return;
            case 48:
            
            #line 837 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.RadarWijzigenWGS);
            
            #line default
            #line hidden
            return;
            case 49:
            
            #line 842 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.RadarWijzigenWGS);
            
            #line default
            #line hidden
            return;
            case 50:
            
            #line 848 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.RadarWijzigenRD);
            
            #line default
            #line hidden
            return;
            case 51:
            
            #line 853 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.RadarWijzigenRD);
            
            #line default
            #line hidden
            return;
            case 52:
            
            #line 859 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.RadarWijzigenVak);
            
            #line default
            #line hidden
            return;
            case 53:
            
            #line 860 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.RadarWijzigenVak);
            
            #line default
            #line hidden
            return;
            case 54:
            
            #line 873 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.RegenmeterImporteren);
            
            #line default
            #line hidden
            return;
            case 55:
            
            #line 874 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.RadarOntgrendelen);
            
            #line default
            #line hidden
            return;
            case 56:
            this.ZoekenKnop = ((System.Windows.Controls.Button)(target));
            
            #line 876 "..\..\MainWindow.xaml"
            this.ZoekenKnop.Click += new System.Windows.RoutedEventHandler(this.RadarZoeken);
            
            #line default
            #line hidden
            return;
            case 57:
            this.TijdFilter = ((MahApps.Metro.Controls.MetroTabControl)(target));
            
            #line 900 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Primitives.Selector)(this.TijdFilter)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.FilterAanpassen);
            
            #line default
            #line hidden
            return;
            case 58:
            this.RadarZoekKaart = ((Microsoft.Maps.MapControl.WPF.Map)(target));
            
            #line 944 "..\..\MainWindow.xaml"
            this.RadarZoekKaart.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(this.RadarDrag);
            
            #line default
            #line hidden
            
            #line 945 "..\..\MainWindow.xaml"
            this.RadarZoekKaart.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.RadarScroll);
            
            #line default
            #line hidden
            
            #line 946 "..\..\MainWindow.xaml"
            this.RadarZoekKaart.PreviewMouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.RadarZoom);
            
            #line default
            #line hidden
            
            #line 947 "..\..\MainWindow.xaml"
            this.RadarZoekKaart.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.RadarKey);
            
            #line default
            #line hidden
            
            #line 948 "..\..\MainWindow.xaml"
            this.RadarZoekKaart.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(this.RadarMouseDown);
            
            #line default
            #line hidden
            
            #line 949 "..\..\MainWindow.xaml"
            this.RadarZoekKaart.PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(this.RadarMouseUp);
            
            #line default
            #line hidden
            
            #line 950 "..\..\MainWindow.xaml"
            this.RadarZoekKaart.MouseLeave += new System.Windows.Input.MouseEventHandler(this.RadarMouseLeave);
            
            #line default
            #line hidden
            
            #line 951 "..\..\MainWindow.xaml"
            this.RadarZoekKaart.ViewChangeEnd += new System.EventHandler<Microsoft.Maps.MapControl.WPF.MapEventArgs>(this.RadarZoekKaart_ViewChangeEnd);
            
            #line default
            #line hidden
            
            #line 952 "..\..\MainWindow.xaml"
            this.RadarZoekKaart.Loaded += new System.Windows.RoutedEventHandler(this.ArgumentTest);
            
            #line default
            #line hidden
            return;
            case 59:
            this.RadarZoekLaag = ((Microsoft.Maps.MapControl.WPF.MapLayer)(target));
            return;
            case 60:
            this.RadarNeerslagLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 61:
            this.RadarScrollViewer = ((System.Windows.Controls.ScrollViewer)(target));
            
            #line 1031 "..\..\MainWindow.xaml"
            this.RadarScrollViewer.ScrollChanged += new System.Windows.Controls.ScrollChangedEventHandler(this.CanvasScroll);
            
            #line default
            #line hidden
            return;
            case 62:
            this.RadarVerloopCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 63:
            
            #line 1081 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.RadarOpslaan);
            
            #line default
            #line hidden
            return;
            case 64:
            
            #line 1083 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.RadarExporteren);
            
            #line default
            #line hidden
            return;
            case 65:
            this.RegenmeterNeerslagLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 66:
            this.RegenmeterScrollViewer = ((System.Windows.Controls.ScrollViewer)(target));
            
            #line 1063 "..\..\MainWindow.xaml"
            this.RegenmeterScrollViewer.ScrollChanged += new System.Windows.Controls.ScrollChangedEventHandler(this.CanvasScroll);
            
            #line default
            #line hidden
            return;
            case 67:
            this.RegenmeterVerloopCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 68:
            this.RegenmeterOpslaanKnop = ((System.Windows.Controls.Button)(target));
            
            #line 1078 "..\..\MainWindow.xaml"
            this.RegenmeterOpslaanKnop.Click += new System.Windows.RoutedEventHandler(this.RegenmeterOpslaan);
            
            #line default
            #line hidden
            return;
            case 69:
            this.RegenmeterExportKnop = ((System.Windows.Controls.Button)(target));
            
            #line 1085 "..\..\MainWindow.xaml"
            this.RegenmeterExportKnop.Click += new System.Windows.RoutedEventHandler(this.RegenmeterExporteren);
            
            #line default
            #line hidden
            return;
            case 70:
            this.RadarTijdSliderContainer = ((System.Windows.Controls.Grid)(target));
            return;
            case 71:
            this.RadarTijdSlider = ((System.Windows.Controls.Slider)(target));
            
            #line 1098 "..\..\MainWindow.xaml"
            this.RadarTijdSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.RadarTijdstipAanpassen);
            
            #line default
            #line hidden
            
            #line 1099 "..\..\MainWindow.xaml"
            this.RadarTijdSlider.MouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.RadarTijdScroll);
            
            #line default
            #line hidden
            return;
            case 72:
            this.RadarTijd = ((System.Windows.Controls.Label)(target));
            return;
            case 73:
            this.Netatmo = ((System.Windows.Controls.TabItem)(target));
            return;
            case 74:
            this.NetatmoTabel = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 76:
            
            #line 1187 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.DatePicker)(target)).SelectedDateChanged += new System.EventHandler<System.Windows.Controls.SelectionChangedEventArgs>(this.DatumWijzigen);
            
            #line default
            #line hidden
            return;
            case 77:
            
            #line 1189 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.NetatmoLaden);
            
            #line default
            #line hidden
            return;
            case 78:
            
            #line 1196 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.StationsSelecteren);
            
            #line default
            #line hidden
            return;
            case 79:
            
            #line 1201 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.StationsDeselecteren);
            
            #line default
            #line hidden
            return;
            case 80:
            
            #line 1208 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.NetatmoDataDownloaden);
            
            #line default
            #line hidden
            return;
            case 81:
            this.NetatmoKaart = ((Microsoft.Maps.MapControl.WPF.Map)(target));
            
            #line 1217 "..\..\MainWindow.xaml"
            this.NetatmoKaart.ViewChangeEnd += new System.EventHandler<Microsoft.Maps.MapControl.WPF.MapEventArgs>(this.BuienKaartZoom);
            
            #line default
            #line hidden
            
            #line 1218 "..\..\MainWindow.xaml"
            this.NetatmoKaart.Loaded += new System.Windows.RoutedEventHandler(this.BuienKaartLoaded);
            
            #line default
            #line hidden
            return;
            case 82:
            this.NetatmoLaag = ((Microsoft.Maps.MapControl.WPF.MapLayer)(target));
            return;
            case 83:
            this.Archief = ((System.Windows.Controls.TabItem)(target));
            return;
            case 84:
            this.ArchiefControl = ((System.Windows.Controls.TabControl)(target));
            return;
            case 85:
            this.Gebeurtenissen = ((System.Windows.Controls.TabItem)(target));
            return;
            case 86:
            this.GebeurtenissenTabel = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 88:
            this.RadarGebeurtenisToevoegenKnop = ((System.Windows.Controls.Button)(target));
            return;
            case 89:
            
            #line 1409 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BuiVerwijderen);
            
            #line default
            #line hidden
            return;
            case 90:
            
            #line 1411 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BuienSelecteren);
            
            #line default
            #line hidden
            return;
            case 91:
            
            #line 1413 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BuienDeselecteren);
            
            #line default
            #line hidden
            return;
            case 92:
            this.RadarGebeurtenissenKaart = ((Microsoft.Maps.MapControl.WPF.Map)(target));
            
            #line 1417 "..\..\MainWindow.xaml"
            this.RadarGebeurtenissenKaart.ViewChangeEnd += new System.EventHandler<Microsoft.Maps.MapControl.WPF.MapEventArgs>(this.GebeurtenissenKaartZoom);
            
            #line default
            #line hidden
            
            #line 1418 "..\..\MainWindow.xaml"
            this.RadarGebeurtenissenKaart.Loaded += new System.Windows.RoutedEventHandler(this.GebeurtenissenKaartLoaded);
            
            #line default
            #line hidden
            return;
            case 93:
            this.RadarGebeurtenissenLaag = ((Microsoft.Maps.MapControl.WPF.MapLayer)(target));
            return;
            case 94:
            this.Buien = ((System.Windows.Controls.TabItem)(target));
            return;
            case 95:
            this.BuienTabel = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 97:
            this.BuienToevoegenKnop = ((System.Windows.Controls.Button)(target));
            
            #line 1589 "..\..\MainWindow.xaml"
            this.BuienToevoegenKnop.Click += new System.Windows.RoutedEventHandler(this.BuiToevoegen);
            
            #line default
            #line hidden
            return;
            case 98:
            
            #line 1597 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BuiVerwijderen);
            
            #line default
            #line hidden
            return;
            case 99:
            
            #line 1599 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BuienSelecteren);
            
            #line default
            #line hidden
            return;
            case 100:
            
            #line 1601 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BuienDeselecteren);
            
            #line default
            #line hidden
            return;
            case 101:
            this.BuienKaart = ((Microsoft.Maps.MapControl.WPF.Map)(target));
            
            #line 1605 "..\..\MainWindow.xaml"
            this.BuienKaart.ViewChangeEnd += new System.EventHandler<Microsoft.Maps.MapControl.WPF.MapEventArgs>(this.BuienKaartZoom);
            
            #line default
            #line hidden
            
            #line 1606 "..\..\MainWindow.xaml"
            this.BuienKaart.Loaded += new System.Windows.RoutedEventHandler(this.BuienKaartLoaded);
            
            #line default
            #line hidden
            return;
            case 102:
            this.BuienLaag = ((Microsoft.Maps.MapControl.WPF.MapLayer)(target));
            return;
            case 103:
            this.Legenda = ((System.Windows.Controls.TabItem)(target));
            
            #line 1629 "..\..\MainWindow.xaml"
            this.Legenda.LostFocus += new System.Windows.RoutedEventHandler(this.LegendasWijzigen);
            
            #line default
            #line hidden
            return;
            case 104:
            
            #line 1663 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Primitives.Selector)(((MahApps.Metro.Controls.SplitButton)(target)))).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.OverzichtLegendaSelecteren);
            
            #line default
            #line hidden
            return;
            case 105:
            
            #line 1670 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 106:
            
            #line 1677 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 107:
            
            #line 1684 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 108:
            
            #line 1691 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 109:
            
            #line 1698 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 110:
            
            #line 1705 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 111:
            
            #line 1712 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 112:
            
            #line 1719 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 113:
            
            #line 1726 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 114:
            
            #line 1733 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 115:
            
            #line 1740 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 116:
            
            #line 1747 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 117:
            
            #line 1755 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 118:
            
            #line 1762 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 119:
            
            #line 1769 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 120:
            
            #line 1776 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 121:
            
            #line 1783 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 122:
            
            #line 1790 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 123:
            
            #line 1797 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 124:
            
            #line 1804 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 125:
            
            #line 1811 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 126:
            
            #line 1818 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 127:
            
            #line 1831 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 128:
            
            #line 1838 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 129:
            
            #line 1845 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 130:
            
            #line 1852 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 131:
            
            #line 1859 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 132:
            
            #line 1866 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 133:
            
            #line 1873 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 134:
            
            #line 1880 "..\..\MainWindow.xaml"
            ((Xceed.Wpf.Toolkit.ColorPicker)(target)).SelectedColorChanged += new System.Windows.RoutedPropertyChangedEventHandler<System.Nullable<System.Windows.Media.Color>>(this.OverzichtLegendaAanpassen);
            
            #line default
            #line hidden
            return;
            case 135:
            this.OverzichtLegendaNieuw = ((System.Windows.Controls.Button)(target));
            
            #line 1885 "..\..\MainWindow.xaml"
            this.OverzichtLegendaNieuw.Click += new System.Windows.RoutedEventHandler(this.LegendaToevoegen);
            
            #line default
            #line hidden
            return;
            case 136:
            this.OverzichtLegendaWijzigen = ((System.Windows.Controls.Button)(target));
            
            #line 1886 "..\..\MainWindow.xaml"
            this.OverzichtLegendaWijzigen.Click += new System.Windows.RoutedEventHandler(this.LegendaWijzigen);
            
            #line default
            #line hidden
            return;
            case 137:
            this.OverzichtLegendaVerwijderen = ((System.Windows.Controls.Button)(target));
            
            #line 1887 "..\..\MainWindow.xaml"
            this.OverzichtLegendaVerwijderen.Click += new System.Windows.RoutedEventHandler(this.LegendaVerwijderen);
            
            #line default
            #line hidden
            return;
            case 138:
            this.TijdverloopLegendaNieuw = ((System.Windows.Controls.Button)(target));
            
            #line 1961 "..\..\MainWindow.xaml"
            this.TijdverloopLegendaNieuw.Click += new System.Windows.RoutedEventHandler(this.LegendaToevoegen);
            
            #line default
            #line hidden
            return;
            case 139:
            this.TijdverloopLegendaWijzigen = ((System.Windows.Controls.Button)(target));
            
            #line 1962 "..\..\MainWindow.xaml"
            this.TijdverloopLegendaWijzigen.Click += new System.Windows.RoutedEventHandler(this.LegendaWijzigen);
            
            #line default
            #line hidden
            return;
            case 140:
            this.TijdverloopLegendaVerwijderen = ((System.Windows.Controls.Button)(target));
            
            #line 1963 "..\..\MainWindow.xaml"
            this.TijdverloopLegendaVerwijderen.Click += new System.Windows.RoutedEventHandler(this.LegendaVerwijderen);
            
            #line default
            #line hidden
            return;
            case 141:
            this.CumulatiefLegendaNieuw = ((System.Windows.Controls.Button)(target));
            
            #line 2037 "..\..\MainWindow.xaml"
            this.CumulatiefLegendaNieuw.Click += new System.Windows.RoutedEventHandler(this.LegendaToevoegen);
            
            #line default
            #line hidden
            return;
            case 142:
            this.CumulatiefLegendaWijzigen = ((System.Windows.Controls.Button)(target));
            
            #line 2038 "..\..\MainWindow.xaml"
            this.CumulatiefLegendaWijzigen.Click += new System.Windows.RoutedEventHandler(this.LegendaWijzigen);
            
            #line default
            #line hidden
            return;
            case 143:
            this.CumulatiefLegendaVerwijderen = ((System.Windows.Controls.Button)(target));
            
            #line 2039 "..\..\MainWindow.xaml"
            this.CumulatiefLegendaVerwijderen.Click += new System.Windows.RoutedEventHandler(this.LegendaVerwijderen);
            
            #line default
            #line hidden
            return;
            case 144:
            this.Info = ((System.Windows.Controls.TabItem)(target));
            return;
            case 145:
            
            #line 1885 "..\..\MainWindow.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(this.HyperlinkOpenen);
            
            #line default
            #line hidden
            return;
            case 146:
            this.Voorwaarden = ((System.Windows.Controls.TabItem)(target));
            return;
            case 147:
            
            #line 1927 "..\..\MainWindow.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(this.HyperlinkOpenen);
            
            #line default
            #line hidden
            return;
            case 148:
            
            #line 1940 "..\..\MainWindow.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(this.HyperlinkOpenen);
            
            #line default
            #line hidden
            return;
            case 149:
            
            #line 1957 "..\..\MainWindow.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(this.HyperlinkOpenen);
            
            #line default
            #line hidden
            return;
            case 150:
            
            #line 1970 "..\..\MainWindow.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(this.HyperlinkOpenen);
            
            #line default
            #line hidden
            return;
            case 151:
            
            #line 1983 "..\..\MainWindow.xaml"
            ((System.Windows.Documents.Hyperlink)(target)).RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(this.HyperlinkOpenen);
            
            #line default
            #line hidden
            return;
            case 152:
            this.Mailing = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 153:
            
            #line 2008 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.VoorwaardenAccepteren);
            
            #line default
            #line hidden
            return;
            case 154:
            
            #line 2009 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.VoorwaardenWeigeren);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
