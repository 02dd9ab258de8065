// Stand-in for Microsoft.Office.Interop.Excel: Excel itself is a host program and is not rebuilt.
// These classes hand the workbooks to the ClosedXML package, which reads and writes real .xlsx
// files (not .xls). Only the members ValneMex calls are here; the members that return object in
// the interop assembly return dynamic, as they do with embedded interop types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }
        public Workbooks Workbooks { get; }

        public void Quit()
        {
            Workbooks.Sluiten();
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> Geopend = new List<Workbook>();

        public Workbook Open(string Filename)
        {
            var Werkboek = new Workbook(new XLWorkbook(Filename), Filename);
            Geopend.Add(Werkboek);
            return Werkboek;
        }

        // A new workbook holds one empty sheet, as in Excel.
        public Workbook Add(object Template = null)
        {
            var Boek = new XLWorkbook();
            Boek.AddWorksheet("Sheet1");
            var Werkboek = new Workbook(Boek, null);
            Geopend.Add(Werkboek);
            return Werkboek;
        }

        internal void Sluiten()
        {
            Geopend.ForEach(Parameter => Parameter.Close());
            Geopend.Clear();
        }
    }

    public class Workbook
    {
        private readonly XLWorkbook Boek;
        private string Pad;

        internal Workbook(XLWorkbook boek, string pad)
        {
            Boek = boek;
            Pad = pad;
            Sheets = new Sheets(boek);
        }

        public Sheets Sheets { get; }
        public Sheets Worksheets => Sheets;

        // A workbook that was never saved goes to the documents folder, as Excel does.
        public void Save()
        {
            if (Pad == null)
            {
                Pad = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Map1.xlsx");
            }
            Boek.SaveAs(Pad);
        }

        public void SaveAs(object Filename = null, object FileFormat = null, object Password = null, object WriteResPassword = null, object ReadOnlyRecommended = null, object CreateBackup = null,
            XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange, object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            Pad = Filename as string ?? Pad;
            Save();
        }

        // Closing without saving, as with DisplayAlerts off.
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            Boek.Dispose();
        }
    }

    public class Sheets
    {
        private readonly XLWorkbook Boek;

        internal Sheets(XLWorkbook boek)
        {
            Boek = boek;
        }

        public int Count => Boek.Worksheets.Count;

        // By position (from 1) or by name.
        public dynamic this[object Index] => new Worksheet(Index is string Naam ? Boek.Worksheet(Naam) : Boek.Worksheet(Convert.ToInt32(Index)));

        // A new sheet after the given one.
        public dynamic Add(object After = null)
        {
            return new Worksheet(Boek.Worksheets.Add("Sheet" + (Boek.Worksheets.Count + 1), ((Worksheet)After).Blad.Position + 1));
        }
    }

    public class Worksheet
    {
        internal readonly IXLWorksheet Blad;

        internal Worksheet(IXLWorksheet blad)
        {
            Blad = blad;
        }

        public string Name
        {
            set => Blad.Name = value;
        }

        public Range Cells => new Range(Blad, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber);

        public Range UsedRange
        {
            get
            {
                var Gebruikt = Blad.RangeUsed();
                return Gebruikt == null
                    ? new Range(Blad, 1, 1, 1, 1)
                    : new Range(Blad, Gebruikt.FirstRow().RowNumber(), Gebruikt.FirstColumn().ColumnNumber(), Gebruikt.LastRow().RowNumber(), Gebruikt.LastColumn().ColumnNumber());
            }
        }

        public void Delete()
        {
            Blad.Delete();
        }
    }

    // A block of cells from (rij1, kolom1) to (rij2, kolom2); the program counts and enumerates
    // only its Rows, so Count and the enumeration go by row.
    public class Range : IEnumerable
    {
        private readonly IXLWorksheet Blad;
        private readonly int Rij1, Kolom1, Rij2, Kolom2;

        internal Range(IXLWorksheet blad, int rij1, int kolom1, int rij2, int kolom2)
        {
            Blad = blad;
            Rij1 = rij1;
            Kolom1 = kolom1;
            Rij2 = rij2;
            Kolom2 = kolom2;
        }

        public Range Rows => this;
        public Range Cells => this;
        public int Count => Rij2 - Rij1 + 1;

        // The cell at a position counted from 1 within this block; setting it sets the cell's value.
        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get => Cel(RowIndex, ColumnIndex);
            set => Cel(RowIndex, ColumnIndex).Value2 = value;
        }

        private Range Cel(object rij, object kolom)
        {
            var Rij = Rij1 + Convert.ToInt32(rij) - 1;
            var Kolom = Kolom1 + Convert.ToInt32(kolom) - 1;
            return new Range(Blad, Rij, Kolom, Rij, Kolom);
        }

        private IXLCell Eerste => Blad.Cell(Rij1, Kolom1);

        // The value of the first cell: a number, a text, a boolean or null; dates as Excel serial numbers.
        public object Value2
        {
            get
            {
                var Waarde = Eerste.Value;
                switch (Waarde.Type)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Number: return Waarde.GetNumber();
                    case XLDataType.Boolean: return Waarde.GetBoolean();
                    case XLDataType.DateTime: return Waarde.GetDateTime().ToOADate();
                    case XLDataType.TimeSpan: return Waarde.GetTimeSpan().TotalDays;
                    default: return Waarde.ToString();
                }
            }
            set => Eerste.Value = XLCellValue.FromObject(value);
        }

        public string NumberFormat
        {
            set => Blad.Range(Rij1, Kolom1, Rij2, Kolom2).Style.NumberFormat.Format = value;
        }

        public IEnumerator GetEnumerator()
        {
            return Enumerable.Range(Rij1, Rij2 - Rij1 + 1).Select(Rij => new Range(Blad, Rij, Kolom1, Rij, Kolom2)).GetEnumerator();
        }
    }
}
