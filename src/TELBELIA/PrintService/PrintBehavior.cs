using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using TELBELIA.Persistence.Facade.Cloud.Common;

namespace TELBELIA.PrintService
{
    public enum PrintBehaviorType
    {
        Default,
        Landscape,
        Signer,
        SingleBox,
        TelbeliaBoxes,
        PdfCheckin_OnlyPdfArchiveSavedSilently
    }

    /// <summary>
    /// One person who must sign a filed PDF; the archive gets the list with the PDF. The places
    /// are table cell values that print as their underline.
    /// </summary>
    public class PrintSignatureInfo
    {
        public string Title;
        public string Name;
        public string Initials;
        public byte Page;
        public bool PrintTimeStamp;
        public bool PrintInitials;
        public bool PrintName;
        public bool Hidden;

        public object SignPlace(string underline, float dx = 0, float dy = 0)
        {
            return new Place(underline);
        }

        public object TimePlace(string underline, float dx = 0)
        {
            return new Place(underline);
        }

        public object NamePlace(string underline, float dx)
        {
            return new Place(underline);
        }

        public object InitialsPlace(string underline, float dx)
        {
            return new Place(underline);
        }

        public override string ToString()
        {
            return string.Format("{0}: {1} ({2}), page {3}{4}{5}{6}", Title, Name, Initials, Page,
                PrintTimeStamp ? ", time" : "", PrintName ? ", name" : "", PrintInitials ? ", initials" : "");
        }

        /// <summary>
        /// Not a string, so that a table row of value/style pairs can tell it from a style.
        /// </summary>
        class Place
        {
            readonly string underline_;

            public Place(string underline)
            {
                underline_ = underline;
            }

            public override string ToString()
            {
                return underline_;
            }
        }
    }

    /// <summary>
    /// Owns the PrintDocument of a report and decides what Preview does: show a print preview, or
    /// file the pages as PDF in the cloud archive. Pages are drawn by the document's PrintPage
    /// handlers, for the printer and for the PDF alike.
    /// </summary>
    public class PrintBehavior
    {
        const float PdfDpi = 150;

        public PrintDocument Document { get; }
        public List<PrintSignatureInfo> Signatures = new List<PrintSignatureInfo>();
        public List<CreateFileRequest> PdfInfoList = new List<CreateFileRequest>();
        /// <summary>After the PDF is filed silently, print it.</summary>
        public bool Print = false;
        /// <summary>After the PDF is filed silently, open it in the PDF viewer.</summary>
        public bool OpenPdf = true;
        /// <summary>Also ask the user where to save a copy of each filed PDF.</summary>
        public bool SaveDialog = false;
        PrintBehaviorType type_ = PrintBehaviorType.Default;
        bool landscape_ = false;
        bool printed_ = false;

        public PrintBehavior()
        {
            Document = new PagedDocument();
            // Under Mono the page settings cannot be read without an installed printer, so they
            // are only written here and the engine keeps its own copy.
            Document.DefaultPageSettings.PaperSize = new PaperSize("Letter", 850, 1100);
            Document.DefaultPageSettings.Margins = new Margins(50, 50, 50, 50);
            Document.EndPrint += (s, e) => printed_ |= !Document.PrintController.IsPreview;
        }

        public bool Landscape
        {
            get { return landscape_; }
            set
            {
                landscape_ = value;
                Document.DefaultPageSettings.Landscape = value;
            }
        }

        public void SetType(PrintBehaviorType type)
        {
            type_ = type;
            if (type == PrintBehaviorType.Landscape)
                Landscape = true;
        }

        /// <summary>
        /// Shows the pages in a preview the user can print from; the PDFs registered in PdfInfoList
        /// are filed once the pages are really printed. In the silent check-in mode the PDFs are
        /// filed at once, then printed or opened as Print and OpenPdf say.
        /// </summary>
        public void Preview()
        {
            if (type_ == PrintBehaviorType.PdfCheckin_OnlyPdfArchiveSavedSilently)
            {
                string file = FilePdf();
                if (Print && PrinterSettings.InstalledPrinters.Count == 0)
                    ShowPages(RenderPages(96));
                else if (Print)
                    Document.Print();
                if (OpenPdf && file != null)
                    Process.Start(file);
                return;
            }
            printed_ = false;
            // Mono's preview dialog needs an installed printer; without one the pages are shown as
            // drawn, and printed to a PDF file.
            if (PrinterSettings.InstalledPrinters.Count == 0)
                ShowPages(RenderPages(96));
            else
            {
                using (PrintPreviewDialog dlg = new PrintPreviewDialog())
                {
                    // Mono's preview dialog has a print button that does nothing, so it gets one that
                    // works.
                    Button print = new Button { Text = "Print...", Dock = DockStyle.Bottom };
                    print.Click += (s, e) => PrintWithDialog();
                    dlg.Controls.Add(print);
                    dlg.Document = Document;
                    dlg.WindowState = FormWindowState.Maximized;
                    dlg.ShowDialog();
                }
            }
            if (printed_ && PdfInfoList.Count > 0)
                FilePdf();
        }

        void ShowPages(List<Bitmap> pages)
        {
            using (Form dlg = new Form { Text = "Print preview", Size = new Size(900, 1000), WindowState = FormWindowState.Maximized })
            {
                Button print = new Button { Text = "Print to PDF...", Dock = DockStyle.Bottom };
                print.Click += (s, e) => PrintToPdf();
                dlg.Controls.Add(print);
                FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
                foreach (Bitmap b in pages)
                    panel.Controls.Add(new PictureBox { Image = b, Size = b.Size, BorderStyle = BorderStyle.FixedSingle });
                dlg.Controls.Add(panel);
                dlg.ShowDialog();
            }
            foreach (Bitmap b in pages)
                b.Dispose();
        }

        void PrintToPdf()
        {
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = "PDF|*.pdf" })
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                List<Bitmap> pages = RenderPages(PdfDpi);
                File.WriteAllBytes(dlg.FileName, ToPdf(pages, PdfDpi));
                foreach (Bitmap b in pages)
                    b.Dispose();
                printed_ = true;
            }
        }

        void PrintWithDialog()
        {
            using (PrintDialog dlg = new PrintDialog { Document = Document, UseEXDialog = true })
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                // The preview leaves its own controller on the document under Mono.
                Document.PrintController = new StandardPrintController();
                Document.Print();
            }
        }

        /// <summary>
        /// Draws every page on a bitmap through the document's own handlers, with no printer.
        /// While it runs, Document.PrintController.IsPreview is true.
        /// </summary>
        public List<Bitmap> RenderPages(float dpi)
        {
            return ((PagedDocument)Document).Render(dpi, landscape_);
        }

        /// <summary>
        /// Makes the PDFs of PdfInfoList and files them in the cloud archive with the signatures
        /// asked for. Each request takes its PageCount pages in order; 0 takes the rest.
        /// Returns the last file written, or null.
        /// </summary>
        string FilePdf()
        {
            List<Bitmap> pages = RenderPages(PdfDpi);
            string file = null;
            int first = 0;
            foreach (CreateFileRequest info in PdfInfoList)
            {
                int count = info.PageCount > 0 ? Math.Min(info.PageCount, pages.Count - first) : pages.Count - first;
                byte[] pdf = ToPdf(pages.Skip(first).Take(count), PdfDpi);
                first += count;
                file = CloudFileFacade.CreateFile(info, pdf, Signatures.Select(s => s.ToString()).ToArray());
                if (SaveDialog)
                {
                    using (SaveFileDialog dlg = new SaveFileDialog())
                    {
                        dlg.Filter = "PDF|*.pdf";
                        dlg.FileName = Path.GetFileName(file);
                        if (dlg.ShowDialog() == DialogResult.OK)
                            File.WriteAllBytes(dlg.FileName, pdf);
                    }
                }
            }
            foreach (Bitmap b in pages)
                b.Dispose();
            return file;
        }

        public static byte[] ToPdf(IEnumerable<Bitmap> pages, float dpi)
        {
            using (PdfDocument doc = new PdfDocument())
            {
                foreach (Bitmap b in pages)
                {
                    PdfPage page = doc.AddPage();
                    page.Width = XUnit.FromInch(b.Width / dpi);
                    page.Height = XUnit.FromInch(b.Height / dpi);
                    using (MemoryStream png = new MemoryStream())
                    using (XGraphics xg = XGraphics.FromPdfPage(page))
                    {
                        b.Save(png, ImageFormat.Png);
                        png.Position = 0;
                        using (XImage image = XImage.FromStream(png))
                            xg.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
                    }
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    doc.Save(ms);
                    return ms.ToArray();
                }
            }
        }

        class PagedDocument : PrintDocument
        {
            public List<Bitmap> Render(float dpi, bool landscape)
            {
                Rectangle page = landscape ? new Rectangle(0, 0, 1100, 850) : new Rectangle(0, 0, 850, 1100);
                Rectangle margins = Rectangle.Inflate(page, -50, -50);
                List<Bitmap> pages = new List<Bitmap>();
                PrintController old = PrintController;
                PrintController = new PreviewPrintController();
                try
                {
                    OnBeginPrint(new PrintEventArgs());
                    PrintPageEventArgs e;
                    do
                    {
                        Bitmap b = new Bitmap((int)(page.Width * dpi / 100), (int)(page.Height * dpi / 100));
                        b.SetResolution(dpi, dpi);
                        pages.Add(b);
                        using (Graphics g = Graphics.FromImage(b))
                        {
                            g.Clear(Color.White);
                            e = new PrintPageEventArgs(g, margins, page, DefaultPageSettings);
                            OnPrintPage(e);
                        }
                    } while (e.HasMorePages && !e.Cancel);
                    OnEndPrint(new PrintEventArgs());
                }
                finally
                {
                    PrintController = old;
                }
                return pages;
            }
        }
    }
}

/// <summary>Whether the SOF report also saves its pages as PDF (appSettings "SaveReportsToPdf").</summary>
public static class PdfService
{
    public static bool SaveReportsToPdf = ConfigurationManager.AppSettings["SaveReportsToPdf"] == "true";
}
