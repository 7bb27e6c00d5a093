/*
 * Builds a printable subscription modification form, one page per client in the list given to the
 * constructor. Create clears the page list and then, for each client, appends centered headings,
 * an info table (provider, the form date, member name, member ID, facility address), a checklist
 * of change reasons with blanks to fill in, a sending instruction and a three-row sign-off table
 * for internal use. The date is fixed at construction and printed as MM/dd/yyyy on every page, and
 * pages print one-sided.
 */
using System;
using System.Collections.Generic;

namespace Reports
{
    public class SubscriptionModificationForm : Common.Report.Tool3.Document
    {
        DateTime dt;
        #region Public Constructors

        public SubscriptionModificationForm(DateTime date, List<TELBELIA.DomainModel.Common.EVNENIAClientInfo> clients):base()
        {
            // The list reference itself is stored, so Create iterates whatever that list holds
            // when it runs.
            dt = date;
            clientList_ = clients;
            // Simplex prints each page on one side only.
            Duplex = System.Drawing.Printing.Duplex.Simplex;

        }
        #endregion Public Constructors
        #region Private Fields

        public override string Name
        {
            get
            {
                return "Subscription modification form";
            }
        }
        /// <summary>
        /// Base 9pt style; calls such as style.Size(24).Center derive the heading and value styles
        /// from it.
        /// </summary>
        Common.Report.Tool3.Style style = new Common.Report.Tool3.Style("fontSize:9");
        #endregion Private Fields
        List<TELBELIA.DomainModel.Common.EVNENIAClientInfo> clientList_ = new List<TELBELIA.DomainModel.Common.EVNENIAClientInfo>();
        #region Public Methods
        public override void Create()
        {
            // Clearing first means a second Create rebuilds the pages instead of adding another
            // set; an empty client list gives no pages.
            Pages.Clear();
            foreach (var c in clientList_)
            {
                var page = AddPage();
                page.Table.Append(new object[] { "SOUTHEASTRANS", style.Size(24).Italic.Center });
                // One-space rows act as vertical spacers between blocks.
                page.Table.Append(new[] { " " });


                page.Table.Append(new object[] { "SUBSCRIPTION MODIFICATION FORM", style.Size(24).Center });
                page.Table.Append(new[] { " " });
                page.Table.Append(new object[] { "This form must only be used for advising Southeastrans of permanent changes to subscriptions.", style.Size(10).Center });
                page.Table.Append(new[] { " " });

                var table = page.Table.AppendTable();
                // Each info row is a blank cell, a label, a bold 12pt value and a trailing blank;
                // only this first row also passes SizePolicy.Fixed entries.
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
                // Column 2, the value after the blank and label cells, gets a thin bottom border
                // in every info row, which prints as an underline.
                for (int i = 0; i < table.Rows.Count; i++)
                    table.GetItem(2, i).CellStyle.bottomBorderWidth_ = 0.01f;

                // All info rows are fixed at 0.4 high.
                table.SetRowHeight(0.4f, Common.Report.Tool3.Table.Row.SizePolicy.Fixed);

                page.Table.Append(new[] { " " });

                page.Table.Append(new object[] { "Reason for modification:", style });
                table = page.Table.AppendTable();

                // Each reason row opens with an unset bool cell to be marked by hand; the first
                // four carry a separate "Correct ..." blank, while later rows put any blank into
                // the same text.
                table.Append(new object[] { false, Common.Report.Tool3.Table.Column.SizePolicy.Fixed, 
                    "     Appointment Time Wrong",
                    "    Correct Time _______" });
                table.Append(new object[] { false, Common.Report.Tool3.Table.Column.SizePolicy.Fixed,
                   "     Time Wrong for Return Pick Up",
                   "     Correct Time  _______" });
                table.Append(new object[] { false, Common.Report.Tool3.Table.Column.SizePolicy.Fixed,
                   "     Pick Up Address Wrong",
                   "    Correct Address ______________" });
                table.Append(new object[] { false, Common.Report.Tool3.Table.Column.SizePolicy.Fixed,
                   "     Drop Off Address Wrong",
                   "    Correct Address_____________" });
                table.Append(new object[] { false, "     Legs Reversed" });
                table.Append(new object[] { false, "     Leg Missing" });
                table.Append(new object[] { false,
                   "     Mode of Transportation Wrong",
                   "      Correct Mode ___________" });
                table.Append(new object[] { false, "     Incorrect days            Correct Days: SU  M  T  W  R  F  SA " }
                );
                table.Append(new object[] { false, "     Other change             ____________________________________" }
                );
                // Reason rows are also fixed at 0.4 high.
                table.SetRowHeight(0.4f, Common.Report.Tool3.Table.Row.SizePolicy.Fixed);


                page.Table.Append(new[] { " " });
                // The sending instruction is printed at 16pt.
                page.Table.Append(new object[] { "Fax completed form to 678 510 1345", style.Size(16) });
                page.Table.Append(new[] { " " });
                page.Table.Append(new object[] { "(for SETI internal use only)", style });

                table = page.Table.AppendTable();
                // The sign-off table puts the labels in column 0 with empty cells to write in;
                // only the first row passes a SizePolicy.Fixed entry.
                table.Append(new object[] { "SETI Representative's Name:", style, Common.Report.Tool3.Table.Column.SizePolicy.Fixed,"",style });
                table.Append(new object[] { "SETI Representative's Signature:", style, "", style });
                table.Append(new object[] { "Date changes done in Trapeze:", style, "", style });
                // Every cell of the sign-off table gets a thin outer border, so the entries print
                // as boxes.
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
