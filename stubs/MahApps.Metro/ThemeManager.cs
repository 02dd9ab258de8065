// Stand-in for MahApps.Metro's ThemeManager: accents are resource dictionaries registered by
// name; changing the style puts the accent's resources into the application's resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MahApps.Metro
{
    public class Accent
    {
        public string Name { get; set; }
        public ResourceDictionary Resources { get; set; }
    }

    public class AppTheme
    {
    }

    public static class ThemeManager
    {
        private static readonly List<Accent> Accenten = new List<Accent>();
        private static readonly AppTheme Licht = new AppTheme();

        public static void AddAccent(string name, Uri resourceAddress)
        {
            Accenten.Add(new Accent { Name = name, Resources = new ResourceDictionary { Source = resourceAddress } });
        }

        public static Accent GetAccent(string accentName) => Accenten.FirstOrDefault(Parameter => Parameter.Name == accentName);

        // The application's theme (always the light one here) and its current accent, if any.
        public static Tuple<AppTheme, Accent> DetectAppStyle(Application app)
        {
            var Huidig = Accenten.FirstOrDefault(Parameter => app.Resources.MergedDictionaries.Contains(Parameter.Resources));
            return Tuple.Create(Licht, Huidig);
        }

        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            foreach (var Oud in Accenten.Where(Parameter => Parameter != newAccent))
            {
                app.Resources.MergedDictionaries.Remove(Oud.Resources);
            }
            if (newAccent != null && !app.Resources.MergedDictionaries.Contains(newAccent.Resources))
            {
                app.Resources.MergedDictionaries.Add(newAccent.Resources);
            }
        }
    }
}
