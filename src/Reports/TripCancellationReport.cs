using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System;
using System.Linq;
using Common;
using Reports;
using Common.Report.Tool3;

namespace Reports
{
  public class TripCancellationReport : Document
  {
    public override string Name { get { return "Trip cancellation"; } }
    DateTime dt;
    List<Letter> letters_ = new List<Letter>();
    int onPage = 15;

    /// <summary>
    /// The letters list is kept as passed in, so anything the caller changes in it before Create
    /// runs shows up in the report.
    /// </summary>
    public TripCancellationReport(DateTime date, List<Letter> letters)
    {
      dt = date;
      letters_ = letters;
      Landscape = true;
      Duplex = Duplex.Simplex;
    }

    /// <summary>
    /// Builds one page per block of onPage letters. For example, 32 letters give three pages
    /// holding 15, 15 and 2 rows. An empty list gives no pages at all.
    /// </summary>
    public override void Create()
    {
      // Clearing first means calling Create again rebuilds the pages instead of adding to them.
      Pages.Clear();
      for(int j = 0; j < letters_.Count; j += onPage) {
        Page pag = AddPage();
        Table tab = pag.Table.AppendTable();
        tab.DefaultColumnSizePolicy = Table.Column.SizePolicy.Stretch;
        tab.Append("SOUTHEASTRANS", style.Size(24).Italic.Center, " ", "Trip Cancellation Report", style.Size(24).Right);
        tab.Columns[1].WidthPolicy = Table.Column.SizePolicy.Expand;

        pag.Table.Append(" ");
        tab = pag.Table.AppendTable();
        tab.DefaultColumnSizePolicy = Table.Column.SizePolicy.Stretch;
        tab.Append(
          "Date of Service:", style, Common.DTime.ToMMddyyyy(dt, "/"), styleBold, " ",
          "Date Faxed:", style, " ", styleBold, " ",
          "Time Faxed:", style, " ", styleBold
        );
        tab.Append(
          "Provider's Name:", style, Company.Current.Name, styleBold, " ",
          "Provider's Phone:", style, Company.Current.Phone, styleBold, " ",
          "Provider's Fax:", style, Company.Current.Fax, styleBold
        );
        // The trailing 7 is passed along with the address cell, so row 2 is laid out differently
        // from the two rows above it.
        tab.Append(
          "Provider's Address:", style, Company.Current.Address + ", " + Company.Current.City + ", " + Company.Current.State + ", " + Company.Current.Zip, styleBold, 
          7
        );
        tab.SetColumnWidth(Table.Column.SizePolicy.Expand, 2, 5);
        // GetItem takes column then row. These calls underline the value cells in columns 1, 4 and
        // 7 of the first two rows, and only column 1 of the address row.
        tab.GetItem(1, 0).CellStyle.bottomBorderWidth_ = 0.01f;
        tab.GetItem(4, 0).CellStyle.bottomBorderWidth_ = 0.01f;
        tab.GetItem(7, 0).CellStyle.bottomBorderWidth_ = 0.01f;
        tab.GetItem(1, 1).CellStyle.bottomBorderWidth_ = 0.01f;
        tab.GetItem(4, 1).CellStyle.bottomBorderWidth_ = 0.01f;
        tab.GetItem(7, 1).CellStyle.bottomBorderWidth_ = 0.01f;
        tab.GetItem(1, 2).CellStyle.bottomBorderWidth_ = 0.01f;

        pag.Table.Append(" ");
        pag.Table.Append("This trip cancellation report should be used for only one date of service; multiple dates will be rejected.", style.Bold.Size(12));

        tab = pag.Table.AppendTable();
        var headStyle = style.Size(16).Center;
        tab.DefaultColumnSizePolicy = Table.Column.SizePolicy.Stretch;
        tab.Append(
          "Confirmation\nNumber", headStyle,
          "Member's Name", headStyle,
          "Member's\nID Number", headStyle,
          "A/B/RT", headStyle,
          "Cancellation Reason", headStyle,
          "Southeastrans Use\nOnly", headStyle
        );

        var dataStyle = style.Size(10);
        // The index restarts at j on each page, and the bound on letters_.Count stops the last,
        // partial page early.
        for(int i = j; i < j + onPage && i < letters_.Count; i++) {
          Letter l = letters_[i];
          tab.Append(
            l.TransportConfirmation1, dataStyle,
            l.Client.FullName, dataStyle,
            l.Client.TransportationMemberId, dataStyle,
            l.TransportSelfValue, dataStyle,
            l.TransportReasonInfo, dataStyle,
            " "
          );
        }
        // Some grid positions hold no cell, so each one is checked for null before its border is
        // set.
        for(int i = 0; i < tab.Rows.Count; i++)
          for(int k = 0; k < tab.Columns.Count; k++)
            if(tab.GetItem(k, i) != null)
              tab.GetItem(k, i).CellStyle.outerBorderWidth_ = 0.01f;
      }
    }
    static Style style = new Style("fontSize:9");
    static Style styleBold = style.Bold;

  }
}
