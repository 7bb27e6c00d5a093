using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using TELBELIA.PrintService;

namespace EVNENIA.Report
{
    /// <summary>
    /// Base of the Tool1 and Tool2 reports. The report draws its pages in PrintPage with the page
    /// unit set to inches; PageBounds is the printable area in inches and CurrentPage counts from 1
    /// in every print, preview or PDF run. Data is loaded by PreloadData, which the caller runs
    /// once before Preview (a false result means there is nothing to print).
    /// </summary>
    public class EVNENIAReportEngine
    {
        public string Name { get; }
        public PrintBehavior Behavior { get; }
        public RectangleF PageBounds { get; set; }
        public int CurrentPage { get; private set; }
        public bool ExternalExport { get; set; }

        public EVNENIAReportEngine(string name)
        {
            Name = name;
            Behavior = new PrintBehavior();
            Behavior.Document.DocumentName = name;
            PageBounds = new RectangleF(0.5f, 0.5f, 7.5f, 10f);
            Behavior.Document.BeginPrint += (s, e) => CurrentPage = 1;
            Behavior.Document.PrintPage += (s, e) =>
            {
                e.Graphics.PageUnit = GraphicsUnit.Inch;
                Rectangle m = e.MarginBounds;
                PageBounds = new RectangleF(m.X / 100f, m.Y / 100f, m.Width / 100f, m.Height / 100f);
                PrintPage(e);
                CurrentPage++;
            };
            Behavior.Document.EndPrint += (s, e) => BeforeEndPrint();
        }

        public bool Landscape
        {
            get { return Behavior.Landscape; }
            set { Behavior.Landscape = value; }
        }

        public Duplex Duplex
        {
            get { return Behavior.Document.PrinterSettings.Duplex; }
            set { Behavior.Document.PrinterSettings.Duplex = value; }
        }

        public virtual bool PreloadData(IDbConnection conn)
        {
            return true;
        }

        /// <summary>Draws page CurrentPage; set e.HasMorePages while pages remain.</summary>
        public virtual void PrintPage(PrintPageEventArgs e)
        {
        }

        /// <summary>Runs when a print, preview or PDF run has drawn its last page.</summary>
        public virtual void BeforeEndPrint()
        {
        }

        public virtual void Export()
        {
        }

        public void Preview()
        {
            Behavior.Preview();
        }
    }
}
