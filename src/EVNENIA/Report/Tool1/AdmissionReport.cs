/*
 * Prints a one-page admission-to-service sheet for a single client and state, which are fixed when
 * the report is built. The page is a column of rows: the standard company header, a title, the
 * admission date and name, a row of check boxes for each Admission item parsed from the client's
 * "admission" text, and finally the nurse's name with a signature line. The finished column is
 * drawn into PageBounds.
 */
using System.Drawing.Printing;
using System.Drawing;

namespace EVNENIA.Report.Tool1
{
    public class AdmissionReport : EVNENIAReportTool1
    {
        Client client_ = null;
        ClientState state_ = null;
        string styleTitle = "fontSize:12;fontStyle:bold;align:center";
        string style = "fontSize:9";
        string styleBold = "fontSize:9;fontStyle:bold";
        string styleData = "fontSize:10;fontStyle:bold";
        Pen pen = new Pen(Brushes.Black, 0.01f);

        public AdmissionReport(Client c, ClientState state)
            : base("")
        {
            client_ = c;
            state_ = state;
        }

        /// <summary>
        /// Every label is given 60% of the page width so that its values line up in one column; for
        /// a width of 8 the label column is 4.8.
        /// </summary>
        public override void PrintPage(PrintPageEventArgs e)
        {
            float contentWidth = PageBounds.Width * 0.6f;

            ColumnElement el = new ColumnElement();
            el.maxSize = PageBounds.Size;

            AddStandartHeader(el, Company.Current.Info);

            el.Add("ADMISSION TO SERVICE", styleTitle);

            BaseElement r = el.Add(new RowElement());
            r.Add("ADMISSION DATE:", style, contentWidth);
            r.Add(DTime.ToMMddyyyy(client_.GetAdmissionDate(state_), "/"), styleData);

            r = el.Add(new RowElement());
            r.Add("CLIENT'S NAME:", style, contentWidth);
            r.Add(client_.FullName);

            // Checks holds one code per item, and each is compared with fixed letters below.
            Admission ad = new Admission(client_.getString("admission"));

            for (int i = 0; i < Admission.Count; i++)
            {
                r = el.Add(new RowElement());

                // Items after index 2 are pushed right with spaces.
                string s = (i > 2 ? "                   " : "") + Admission.Titles[i];
                r.Add(s, style, contentWidth);

                // Item 1 is rated Good, Fair or Poor with "G", "F" or "P", and every other item is
                // answered Yes or No with "Y" or "N". Each option is a box followed by its label,
                // and a box is checked only when the code equals its letter, so any other code
                // leaves every box empty.
                if (i == 1)
                {
                    r.Add(ad.Checks[i] == "G");
                    r.Add("Good", style);
                    r.Add(ad.Checks[i] == "F");
                    r.Add("Fair", style);
                    r.Add(ad.Checks[i] == "P");
                    r.Add("Poor", style);
                }
                else
                {
                    r.Add(ad.Checks[i] == "Y");
                    r.Add("Yes", style);
                    r.Add(ad.Checks[i] == "N");
                    r.Add("No", style);
                }

                // A row follows every item. It is filled only after item 0, with the type of
                // services, and after item 2, with a remarks label; the other rows stay empty and
                // add spacing.
                r = el.Add(new RowElement());
                if (i == 0)
                {
                    r.Add("TYPE OF SERVICES:", style, contentWidth);
                    r.Add("Adult Day Health Services", styleBold);
                }
                else if (i == 2)
                {
                    r.Add("REMARKS:", style, contentWidth);
                }
            }

            el.Add(" ");
            el.Add(" ");
            el.Add(" ");

            r = el.Add(new RowElement());
            r.Add("Nurse's name", style);
            object n = client_.get("Nurse");
            // A missing Nurse value becomes 0 before the lookup, and a present value must be a
            // boxed uint for the cast to succeed.
            uint nurse = n == null ? 0 : (uint)n;
            Nurse aNurse = Nurse.Find(nurse);

            // When no nurse is found, blank spaces take the place of the name.
            if (aNurse != null)
            {
                r.Add(aNurse.Name, styleBold);
            }
            else
            {
                r.Add("          ");
            }

            r.Add("             ");
            r.Add("Nurse's signature ________________", style);

            RectangleF rect = new RectangleF();
            el.Print(e.Graphics, PageBounds, ref rect);
        }
    }
}
