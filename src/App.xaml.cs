using MahApps.Metro;
using System;
using System.Linq;
using System.Windows;

namespace ValneMex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public string Arguments { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            foreach (string argString in e.Args)
            {
                // Arguments are joined with no separator, so "a b" becomes "ab"; with no arguments
                // the property stays null.
                Arguments += argString;
            }
            // The accent has to be registered before GetAccent can find it by this name.
            ThemeManager.AddAccent("Kleurschema", new Uri("pack://application:,,,/ValneMex;component/Kleurschema.xaml"));
            // get the current app style (theme and accent) from the application
            Tuple<AppTheme, Accent> theme = ThemeManager.DetectAppStyle(Current);
            // now change app style to the custom accent and current theme
            ThemeManager.ChangeAppStyle(Current, ThemeManager.GetAccent("Kleurschema"), theme.Item1);

            base.OnStartup(e);
        }
    }
}
