/*
 * Holds a message as three plain text properties, Aan, Onderwerp and Bericht, with no logic of its
 * own.
 */
using System.IO.IsolatedStorage;
using Microsoft.Win32;
using DotSpatial.Projections;
using MahApps.Metro.Controls;
using Microsoft.Maps.MapControl.WPF;
using System.Windows;
using System.Collections.Concurrent;

namespace ValneMex
{
    public class Mail
    {
        public string Aan { get; set; }
        public string Onderwerp { get; set; }
        public string Bericht { get; set; }        
    }
}
