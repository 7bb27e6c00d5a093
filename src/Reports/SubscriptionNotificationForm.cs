/*
 * Builds a printable subscription cancellation notice, one page per client in the list given to
 * the constructor. Create clears the page list and, for each client, appends centered headings,
 * the same provider/date/member/ID/facility info table, five cancellation reasons to tick by hand,
 * a sending instruction and a boxed three-row sign-off table for internal use. The date passed in
 * is printed as MM/dd/yyyy on every page, and pages print one-sided.
 */
using System;
using System.Collections.Generic;

namespace Reports
{
    public class SubscriptionNotificationForm : Common.Report.Tool3.Document
    {
        DateTime dt;
        #region Public Constructors

        public SubscriptionNotificationForm(DateTime date, List<TELBELIA.DomainModel.Common.EVNENIAClientInfo> clients):base()
        {
            dt = date;
            // The list reference is stored as given; Create reads its contents only when it runs.
            clients_ = clients;
            // Simplex keeps every page single-sided.
            Duplex = System.Drawing.Printing.Duplex.Simplex;

        }
        #endregion Public Constructors
        #region Private Fields

        public override string Name
        {
            get
            {
                return "Subscription notification form";
            }
        }
        /// <summary>
        /// Base 9pt style from which the larger, bold, italic and centered cell styles are derived.
        /// </summary>
        Common.Report.Tool3.Style style = new Common.Report.Tool3.Style("fontSize:9");
        #endregion Private Fields
        List<TELBELIA.DomainModel.Common.EVNENIAClientInfo> clients_ = new List<TELBELIA.DomainModel.Common.EVNENIAClientInfo>();
        #region Public Methods
        public override void Create()
        {
            // Clearing first keeps repeated Create calls from stacking pages; with no clients the
            // document has no pages.
            Pages.Clear();
            foreach (var c in clients_)
            {
                var page = AddPage();
                page.Table.Append(new object[] { "SOUTHEASTRANS", style.Size(24).Italic.Center });
                page.Table.Append(new[] { " " });


                page.Table.Append(new object[] { "SUBSCRIPTION NOTIFICATION FORM", style.Size(24).Center });
                page.Table.Append(new[] { " " });
                page.Table.Append(new object[] { "This form must only be used for advising Southeastrans of permanent subscription cancellations", style.Size(10).Center });
                page.Table.Append(new[] { " " });

                var table = page.Table.AppendTable();
                // Info rows: a blank cell, a label, a bold 12pt value and a trailing blank, with
                // SizePolicy.Fixed entries given only in this first row.
                table.Append(new object[] {
                "",
                null,
                "Provider:",
                style,
               Common.Report.Tool3.Table.Column.SizePolicy.Fixed,
                Company.Current.Name,Common.Report.Tool3.Table.Column.SizePolicy.Fixed,
                style.Bold.Size(12),
                ""
                });
                table.Append(new object[] {
                "",
                null,
                "Today's date:",
                style,
                DTime.ToMMddyyyy(dt,"/"),
                style.Bold.Size(12),
                ""
                });
                table.Append(new object[] {
                "",
                null,
                "Member's Name:",
                style,
                c.FullName,
                style.Bold.Size(12),
                ""
                });

                table.Append(new object[] {
                "",
                null,
                "Member ID:",
                style,
                c.TransportationMemberId,
                style.Bold.Size(12),
                ""
                });
                table.Append(new object[] {
                "",
                null,
                "Facility:",
                style,
                Company.Current.Address + ", " + Company.Current.City + ", " + Company.Current.State + ", " + Company.Current.Zip,
                style.Bold.Size(12),
                ""
                });
                // A thin bottom border on column 2 of each info row underlines the value.
                for (int i = 0; i < table.Rows.Count; i++)
                    table.GetItem(2, i).CellStyle.bottomBorderWidth_ = 0.01f;

                // Every info row is fixed at 0.4 high.
                table.SetRowHeight(0.4f, Common.Report.Tool3.Table.Row.SizePolicy.Fixed);

                page.Table.Append(new[] { " " });

                page.Table.Append(new object[] { "Reason for cancellation:", style });
                table = page.Table.AppendTable();

                // Each cancellation reason is an unset bool cell followed by its text, with no
                // fill-in blank, unlike the modification form.
                table.Append(new object[] { false, Common.Report.Tool3.Table.Column.SizePolicy.Fixed, 
                    "         Member died" });
                table.Append(new object[] { false, 
                   "         Member no longer attends facility"
                   });
                table.Append(new object[] { false, 
                   "         Member moved"
                   });
                table.Append(new object[] { false,
                   "         Received cease and desist"
                   });
                table.Append(new object[] { false, "         Member being transported by another company" });
                // Reason rows are fixed at 0.4 high like the info rows.
                table.SetRowHeight(0.4f, Common.Report.Tool3.Table.Row.SizePolicy.Fixed);


                page.Table.Append(new[] { " " });
                // The sending instruction line is printed at 16pt.
                page.Table.Append(new object[] { "Fax completed form to 678 510 1345", style.Size(16) });
                page.Table.Append(new[] { " " });
              page.Table.Append(new object[] { "(for SETI internal use only)", style });

              table = page.Table.AppendTable();
              // Sign-off labels sit in column 0 next to empty cells to be filled in by hand.
              table.Append(new object[] { "SETI Representative's Name:", style, Common.Report.Tool3.Table.Column.SizePolicy.Fixed,"",style });
              table.Append(new object[] { "SETI Representative's Signature:", style, "", style });
              table.Append(new object[] { "Date changes done in Trapeze:", style, "", style });
              // All cells of the sign-off table get a thin outer border, drawing each entry as a
              // box.
              for (int i = 0; i < table.Rows.Count; i++)
              {
                  for (int j = 0; j < table.Columns.Count; j++)
                  {
                      table.GetItem(j, i).CellStyle.outerBorderWidth_ = 0.01f;
                  }
                }

            }

        }
        #endregion Public Methods
    }

}
