using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ValneMex
{
    /// <summary>
    /// Root model holding the settings and all collections shared by the windows.
    /// </summary>
    public class ViewModel
    {
        /// <summary>
        /// Every collection starts empty. NetatmoAuth is the only reference left unset and stays
        /// null until assigned.
        /// </summary>
        public ViewModel()
        {
            //De mogelijke assen 
            Assen = new List<int> { 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60 };

            //De sortable collecties legenda's per grafiek op scherm
            OverzichtLegendas = new ObservableCollection<Legenda>();
            // Each chart keeps its own legend collection, so sorting one does not reorder another.
            TijdverloopLegendas = new ObservableCollection<Legenda>();
            CumulatiefLegendas = new ObservableCollection<Legenda>();
            BedekkingLegendas = new ObservableCollection<Legenda>();

            //De collectie met buien
            Buien = new ObservableCollection<Bui>();

            //De collectie met radargebeurtenissen
            RadarGebeurtenissen = new ObservableCollection<RadarGebeurtenis>();

            //De collectie met netatmo stations
            NetatmoStations = new ObservableCollection<NetatmoStation>();

            //De applicatie instellings
            Instellingen = new Instellingen { VersieNummer = "3.0" };

            //De overgebleven collecties aan het model toekennen.
            DatumBegin = new DateTime(2008, 1, 1);
            // A fixed ten-year default span, independent of the current date.
            DatumEind = new DateTime(2018, 1, 1);
            //Het model van de Netatmo dialog toekennen.
            NetatmoInstellingen = new NetatmoInstellingen();
            //Het model van de parallelle blokken dialog toekennen.
            RadarInstellingen = new RadarInstellingen();
            //De collectie met gemeenten
            Gemeenten = new ObservableCollection<Gemeente>();
        }
        //De mogelijke assen vanaf de bovenkant van een blok.
        public List<int> Assen { get; set; }
        //De begindatum 
        public DateTime DatumBegin { get; set; }
        //De einddatum
        public DateTime DatumEind { get; set; }
        //De instellingen van het programma
        public Instellingen Instellingen { get; set; }
        //De netatmo instellingen
        public NetatmoInstellingen NetatmoInstellingen { get; set; }
        //De parallelle blokken
        public RadarInstellingen RadarInstellingen { get; set; }
        //De sortable collectie met legenda van de overzichtsgrafiek
        public ObservableCollection<Legenda> OverzichtLegendas { get; set; }
        //De sortable collectie met legenda's van de tijdsverloopgrafiek
        public ObservableCollection<Legenda> TijdverloopLegendas { get; set; }
        //De sortable collectie met legenda's van de cumulategrafiek
        public ObservableCollection<Legenda> CumulatiefLegendas { get; set; }
        //De sortable collectie met legenda's van de bedekkingsgrafiek
        public ObservableCollection<Legenda> BedekkingLegendas { get; set; }
        //De sortable collectie met buien
        public ObservableCollection<Bui> Buien { get; set; }
        //De sortable collectie met radargebeurtenissen
        public ObservableCollection<RadarGebeurtenis> RadarGebeurtenissen { get; set; }
        //De Netatmo authenticatie gegevens
        public NetatmoAuth NetatmoAuth { get; set; }
        //De sortable collectie met netatmo's
        public ObservableCollection<NetatmoStation> NetatmoStations { get; set; }
        //De gemeenten waarvoor analyses worden gedraaid.
        public ObservableCollection<Gemeente> Gemeenten { get; set; }
    }
}
