/*
 * Builds a client care plan from one client and one care plan record, either as plain text
 * (ToText) or as a printed landscape page (PrintPage). Both paths read the same care plan keys
 * ("type", "dTo", "a1" to "r3") and client data (name, Medicaid number, doctor, the state on the
 * plan's start date). PrintPage builds one outer Table from top to bottom: title, header,
 * diagnoses, service provider choice, dates, a five-column problem/approach/goal/provider/date
 * grid, then discharge and RN signature lines. It sizes columns as each row is added and prints
 * everything in one call at the end. The problem column is built first because its header height
 * is reused by the other grid columns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using EVNENIA;
using EVNENIA.Report.Tool2;
using EVNENIA.Report.Tool1;
using DBReports;

namespace Reports
{
    public class CCPReport : PrintReportWithFilter
    {
        /// <summary>
        /// Set only by the constructor; every other member reads these two without null checks.
        /// </summary>
        Client client_ = null;
        CCP ccp_ = null;

        /// <summary>
        /// Each style is a semicolon-separated list of key:value pairs given beside a cell's value;
        /// callers add a setting by appending text such as ";align:center".
        /// </summary>
        string styleTitle =  "fontName:Arial;fontSize:14;align:center";
        string styleSimple =  "fontName:Tahoma;fontSize:9";
        string styleData =  "fontName:Tahoma;fontSize:9;fontStyle:bold";
        string styleData1 =  "fontName:Tahoma;fontSize:11;fontStyle:bold";
        string styleSmallSimple =  "fontName:Tahoma;fontSize:8";
        string styleSmallData =  "fontName:Tahoma;fontSize:8;fontStyle:bold";

        Pen pen = new Pen( Brushes.Black , 0.01f );

        List<string> row1Data = new List<string>(new string[] { "9.Problem" , "10.Approach" , "11.Goal" , "12.Provider:" , "13.Care Plan\nUpdate Date" , "14.Care Plan\nTarget Date" , "15.RN\nInitials" });
        List<string> col2Data = new List<string>(new string[] { " Prevent institutionalization" , " Promote pyisical, cognitive  and emotional health" , " Strengthen support system" , " Assure proper hygiene" , " Provide save environment" , " Facilitate proper Treatment",""});
        List<string> col1Data = new List<string>(new string[] { " Meal provision" , " Social events " , " Group activities" , " Field trips" , " Swimming pool" , " Beauty salon" ," Medical monitoring"});
        /// <summary>
        /// Paired index by index in ToText with the care plan values a1, r1, a2, r2, a3, r3, so it
        /// must keep exactly six entries.
        /// </summary>
        List<string> col01Data = new List<string>(new string[] { "a)Alteration in:" , "Related to:" , "b)Alteration in:" , "Related to:" , "c)Alteration in:" , "Related to:" });

        public CCPReport(Client c , CCP ccp) : base("")
        {
            client_ = c;
            ccp_ = ccp;
            // Set here so the page is already landscape before any printing starts.
            Landscape = true;
        }

        /// <summary>
        /// Joins newline-separated lines in the same order as the printed form.
        /// </summary>
        public string ToText()
        {
            String text = "";
            text += "CLIENT CARE PLAN:\n";
            text += "1.Client's Name:" + client_.FullName + "\n";
            text += "2.Medicaid #" + client_.Medicaid + "\n";
            text += "3.Provider:" + Company.Current.Name + "\n";
            text += "\n";
            text += "5. Service Provider: ";
            // A missing "type" reads as 0, so no box is marked unless 0 is one of the service type
            // keys.
            UInt32 selected = ccp_.getUInt( "type" , 0u );
            foreach( UInt32 type in CCP.ServiceTypes.Keys )
            {
                // Every service type gets a bracket and only the stored one gets an X. For
                // example, with the second key selected the text reads "()First  (X)Second  ".
                text += "("  + (selected == type?"X":"") + ")";
                text += CCP.ServiceTypes[ type ];
                text += "  ";
            }
            text += "\n";
            text += "6. Phisican's Name: " + client_.getString( "Doctor.Name" ) + "\n";
            text += "7. Effective Date: ";
            text += DTime.ToMMddyyyy( ccp_.DFrom , "/" );
            text += " to ";
            text += DTime.ToMMddyyyy( ccp_.get( "dTo" )as DTime , "/" );
            text +=  "       ";
            text += " Date initial plan created: ";
            // The admission date uses the client's state as of now, while the level of care below
            // uses the state on the plan's start date.
            text += DTime.ToMMddyyyy( client_.GetAdmissionDate( client_.GetState( DateTime.Now ) ) , "/" ) + "\n";
            text += "Level of Care: ";
            DTime date = ccp_.DFrom;
            // With no start date there is no state, so "Level of Care:" is left empty.
            ClientState cs = date == null ? null : client_.GetState( date.Date );
            if( cs != null )
            {
                text += cs.EVNENIALevelName;
            }
            text += "\n";
            List<string> data = new List<string>( new string[] { ccp_.getString( "a1" ) , ccp_.getString( "r1" ) , ccp_.getString( "a2" ) , ccp_.getString( "r2" ) , ccp_.getString( "a3" ) , ccp_.getString( "r3" ) } );
            for( int t = 0; t < col01Data.Count; t++ )
            {
                text += col01Data[ t ]+ " ";
                text += data[ t ] + "\n";
            }
            return text;
        }




        /// <summary>
        /// Table positions come from PageBounds and column widths are fixed numbers, so width
        /// changes in one nested table can push another out of line.
        /// </summary>
        public override void PrintPage( PrintPageEventArgs e )
        {
            Table table = new Table();

            table.Location = new PointF( PageBounds.Left , PageBounds.Top / 2 );
            table.Width = PageBounds.Width;
            table.margin = 0;

            RectangleF rect1 = new RectangleF();
            //Title and client xrelated data
            DTime date = ccp_.DFrom;
            ClientState cs = date == null ? null : client_.GetState( date.Date );
            // Diagnoses are taken for the state on the start date, or for today when the plan has
            // no start date.
            List<KeyValuePair<String , String>> icds = this.client_.ICDCodes( cs , date == null ? DateTime.Today : date.Date.Date);
            float d = 1.9f;
            float cW = 0.25f;
            // mx is the number of lines in the left diagnosis column, which is the count rounded
            // up by half. For example, 5 codes give 2, plus 1 for the odd remainder, so mx = 3.
            int mx = icds.Count/2;
            if( (icds.Count % 2)== 1)
                mx += 1;
            // Shrinks the per-line height so mx lines fit in d = 1.9. For example, 20 codes give
            // mx = 10, and 0.25 × 10 = 2.5 > 1.9, so cW becomes 0.19. Then 30 codes give 0.127,
            // which is raised to the 0.15 floor.
            if( (cW * mx) > d)
            {
                if( mx > 0 )
                    cW = d/mx;
            }
            if( cW < 0.15f)
                cW = 0.15f;
            float w = cW * mx - d;
            table.AddObjectRow( 0 , table.Rows.Count , new object[] { "CLIENT CARE PLAN" , styleTitle } , e.Graphics );
            string[] header = new string[] { "1.Client's Name:" , client_.FullName , "2.Medicaid #" , client_.Medicaid , "3.Provider:" , Company.Current.Name.ToUpper() };
            // Values alternate with their styles, so these twelve objects make six cells: three
            // plain labels, each followed by bold data.
            Table tableR0 = table.AddObjectRow( 0 , table.Rows.Count , new object[] { header[ 0 ] , styleSimple , header[ 1 ] , styleData , header[ 2 ] , styleSimple , header[ 3 ] , styleData , header[ 4 ] , styleSimple , header[ 5 ] , styleData1 } , e.Graphics );
            // The label columns 0, 2 and 4 and the provider name in column 5 are fitted to their
            // text, while the client name and Medicaid columns are not.
            for( int t = 0; t < tableR0.Columns.Count; t += 2 )
                tableR0.Columns[ t ].AdjustWidthByCell( 0 , e.Graphics );
            tableR0.Columns[ 5 ].AdjustWidthByCell( 0 , e.Graphics );

            table.AddRowSpace( 0.1f );

            //r1 --> medical diagn..
            tableR0 = table.AddTable( 0 , 3 , 1 );
            tableR0.Width = table.Width;
            tableR0.Add( 0, 0 , "4.Medical\nDiagnosis:" , styleSimple);
            tableR0.Columns[ 0 ].Width = 1.0f;
            float t1 = tableR0.Width - tableR0.Columns[ 0 ].Width / 2;
            tableR0.Columns[ 1 ].Width = t1/2;
            tableR0.Columns[ 2 ].Width = t1/2;
            string[] ics = new string[] { "" , "" };
            if( icds.Count == 0 )
            {
                tableR0.Add( 1 , 0 , " " , "" );
                tableR0.Add( 2 , 0 , " " , "" );
            }
            else
            {
                // The first mx codes fill the left cell and the rest fill the right, each as "code
                // - description" on its own line. For example, 5 codes put 0–2 on the left and 3–4
                // on the right.
                for( int t = 0; t < mx; t++ )
                {
                    if( ics[ 0 ].Length > 0 )
                        ics[ 0 ] += "\n";
                    ics[ 0 ] += icds[ t ].Key + " - " + icds[ t ].Value;
                    if( t + mx < icds.Count )
                    {
                        if( ics[ 1 ].Length > 0 )
                            ics[ 1 ] += "\n";
                        ics[ 1 ] += icds[ t + mx ].Key + " - " + icds[ t + mx ].Value;
                    }
                }
            }
            tableR0.Add( 1 , 0 , ics[ 0 ] , styleSimple );
            tableR0.Add( 2 , 0 , ics[ 1 ] , styleSimple );
            // Draws a line between the two diagnosis lists.
            tableR0.GetCell( 2 , 0 ).leftBorderWidth = 0.02f;

            table.AddRowSpace( 0.1f );
            table.AddRowSpace( 0.1f );
            //r2 --> Provider type
            UInt32 selected = ccp_.getUInt( "type" , 0u );
            // Built as value/style pairs: a label, then for each service type a bool (true only
            // for the stored type) and its name, then the physician label and name.
            List<object> datRow = new List<object>();
            datRow.Add( "5. Service Provider:" );
            datRow.Add( styleSimple );
            foreach( UInt32 type in CCP.ServiceTypes.Keys )
            {
                datRow.Add( selected == type );

                datRow.Add( styleSimple + ";align:right" );
                datRow.Add( " " + CCP.ServiceTypes[ type ] + " " );
                datRow.Add( styleSimple );
            }
            datRow.Add( "6. Phisican's Name:" );
            datRow.Add( styleSimple );
            datRow.Add( client_.getString( "Doctor.Name" ) );
            datRow.Add( styleData );
            tableR0 = table.AddObjectRow( 0 , table.Rows.Count , datRow.ToArray() , e.Graphics );
            tableR0.Columns[ 0 ].AdjustWidthByCell( 0 , e.Graphics );

            // For service type t, column 2t-1 holds the bool, sized to its content, and column 2t
            // holds the name at a fixed 0.8. With 3 types these are columns 1 to 6, and the
            // physician pair falls in the last two columns sized below.
            for( int t = 1; t <= CCP.ServiceTypes.Count; t++ )
            {
                tableR0.Columns[ t * 2 ].Width = 0.8f;
                tableR0.Columns[ (t * 2)-1 ].AdjustWidthByCell( 0 , e.Graphics );
            }
            tableR0.Columns[ tableR0.Columns.Count - 2 ].AdjustWidthByCell( 0 , e.Graphics );
            tableR0.Columns[ tableR0.Columns.Count - 1 ].AdjustWidthByCell( 0 , e.Graphics );

            table.Add( 0 , " " , "" );
            //r3 --> effective date
            tableR0 = table.AddObjectRow( 0 , table.Rows.Count , new object[] { "7. Effective Date:" , styleSimple , DTime.ToMMddyyyy( ccp_.DFrom , "/" ) , styleData , "to" , styleSimple + ";align:center" , DTime.ToMMddyyyy( ccp_.getDate( "dTo" ) , "/" ) , styleData , "Date initial plan\ncreated:" , styleSimple + ";align:right" , DTime.ToMMddyyyy( client_.GetAdmissionDate( cs ) , "/" ) , styleData , "Last F/U:" , styleSimple + ";align:right" , DTime.ToMMddyyyy( client_.GetFollowUp( date == null ? DateTime.Today : date.Date ) , "/" ) , styleData , "Level of Care:" , styleSimple + ";align:right" , cs == null ? " " : cs.EVNENIALevelName , styleData  } , e.Graphics );
            tableR0.Columns[ 0 ].AdjustWidthByCell( 0 , e.Graphics );
            tableR0.Columns[ 1 ].AdjustWidthByCell( 0 , e.Graphics );
            tableR0.Columns[ 2 ].AdjustWidthByCell( 0 , e.Graphics );
            tableR0.Columns[ 3 ].AdjustWidthByCell( 0 , e.Graphics );
            tableR0.Columns[ tableR0.Columns.Count -1].AdjustWidthByCell( 0 , e.Graphics );
            //r4 --> problem , approach , goal , provider name
            string[] data = new string[0] ;
            
            Table problemAproachTable = table.AddTable( 0 , 1 , 1 );
            problemAproachTable.Width = table.Width;
            problemAproachTable.outerBorderWidth = 0.01f;
            problemAproachTable.innerBorderWidth = 0.01f;

            // Each letter A to F, if present, marks one monitoring box: A BP, B BS, C HR, D RR, E
            // PsOx, F Weight.
            string checks = ccp_.getString( "checks" );
            float h = 0;

            Table tableR = problemAproachTable.AddTable( 0 , 0 , 1 , 6 );
            problemAproachTable.Columns[ 0 ].Width = 2.2f;
            tableR.Width = 2.2f;
            tableR.Columns[ 0 ].Width = 2.2f;
            // After the header, labels at odd indexes and the matching care plan values at even
            // indexes alternate down the column.
            data = new string[] { "9. Problem" , "a)Alteration in:" , ccp_.getString( "a1" ) , "Related to:" , ccp_.getString( "r1" ) , "b)Alteration in:" , ccp_.getString( "a2" ) , "Related to:" , ccp_.getString( "r2" ) , "c)Alteration in:" , ccp_.getString( "a3" ) , "Related to:" , ccp_.getString( "r3" ) };
            for( int t = 0; t < data.Length; t++ )
            {
                String sty = styleSmallSimple;
                if( t == 0 )
                    sty = styleSmallData + ";align:center";
                // Values at even indexes are bold, labels stay plain, and each label gets a top
                // border that splits the column into a, b and c blocks.
                if(t > 0 && (t % 2 == 0))
                    sty = styleSmallData;
                tableR.Add( 0 , t , data[ t ] , sty );
                if( t % 2 == 1 )
                    tableR.GetCell( 0 , t ).topBorderWidth = 0.01f;
            }
            // Once rows are fitted, the header is doubled and its height saved in trRH so every
            // grid column's header can be set to the same height.
            tableR.AdjustRows( e.Graphics );
            tableR.Rows[0].Height *= 2;
            float trRH = tableR.Rows[0].Height;
            
            tableR = problemAproachTable.AddTable( 1 , 0 , 1 , 4 );
            problemAproachTable.Columns[ 1 ].Width = 2;
            tableR.Width = 2;
            tableR.Columns[ 0 ].Width = 2.0f;
            data = new string[] { "10. Approach" , " Meal provision" , " Social events " , " Group activities" , " Field trips" , " Swimming pool" , " Beauty salon"};
            for( int t = 0; t < data.Length; t++ )
            {
                tableR.Add( 0 , t , data[ t ] , (t == 0) ? styleSmallData + ";align:center" : styleSmallSimple );
                tableR.GetCell( 0 , t ).bottomBorderWidth = 0.01f;
            }

            // A 7-column grid: columns 0 and 6 are thin spacers, columns 1 and 4 hold bool cells,
            // and columns 2 and 5 hold their labels. Row 0 holds a title spanning all seven
            // columns and rows 1 to 3 each hold two measurements.
            Table trA = tableR.AddTable( 0 , tableR.Rows.Count , 7 , 4 );
            trA.Width = 1.9f;
            trA.Add( 0 , 0 , "Medical monitoring:" , styleSmallSimple );
            trA.GetCell( 0 , 0 ).ColSpan=7;
            trA.Add( 0 , 1 , " " , "" );
            trA.Add( 6 , 1 , " " , "" );
            trA.Add( 1 , 1 , checks.Contains( "A" ) , styleSmallSimple );
            trA.Add( 2 , 1 , "BP" , styleSmallSimple );
            trA.Add( 4 , 1 , checks.Contains( "B" ) , styleSmallSimple );
            trA.Add( 5 , 1 , "BS" , styleSmallSimple );
            trA.Add( 1 , 2 , checks.Contains( "C" ) , styleSmallSimple );
            trA.Add( 2 , 2 , "HR" , styleSmallSimple );
            trA.Add( 4 , 2 , checks.Contains( "D" ) , styleSmallSimple );
            trA.Add( 5 , 2 , "RR" , styleSmallSimple );
            trA.Add( 1 , 3 , checks.Contains( "E" ) , styleSmallSimple );
            trA.Add( 2 , 3 , "PsOx" , styleSmallSimple );
            trA.Add( 4 , 3 , checks.Contains( "F" ) , styleSmallSimple );
            trA.Add( 5 , 3 , "Weight" , styleSmallSimple );

            trA.Columns[ 0 ].Width = 0.1f;
            trA.Columns[ 6 ].Width = 0.1f;
            // Column 5 is fitted to the "Weight" cell in row 3.
            trA.Columns[ 5 ].AdjustWidthByCell( 3 , e.Graphics );
            for( int t = 0; t < trA.Rows.Count; t++ )
                trA.Rows[ t ].Height = 0.2f;
            
            // After fitting, the header height is set back to trRH, because AdjustRows would
            // otherwise change it.
            tableR.AdjustRows( e.Graphics );
            tableR.Rows[0].Height = trRH;
          
            // Only the rows between the header and the last row share h, and the last row, which
            // holds the monitoring grid, keeps its fitted height.
            for( int t = 1; t < tableR.Rows.Count - 1; t ++ )
            {
                tableR.Rows[ t ].Height = (h / (tableR.Rows.Count - 1));
            }


        // Goal column: a centered header plus six goal lines, each underlined, with the header
        // height matched to trRH.
        tableR = problemAproachTable.AddTable( 2 , 0 , 1 , 7 );
            problemAproachTable.Columns[ 2 ].Width = 2;
            tableR.Width = 2;
            tableR.Columns[ 0 ].Width = 2.0f;
            data = new string[] { "11.Goal" , " Prevent institutionalization" , " Promote phisical, cognitive  and emotional health" , " Strengthen support system" , " Assure proper hygiene" , " Provide save environment" , " Facilitate proper Treatment"};
            for( int t = 0; t < data.Length; t++ )
            {
                tableR.Add( 0 , t , data[ t ] , (t == 0) ? styleSmallData + ";align:center" : styleSmallSimple );
                tableR.GetCell( 0 , t ).bottomBorderWidth = 0.01f;
            }
            tableR.Rows[0].Height = trRH;
            for( int t = 1; t < tableR.Rows.Count; t++ )
                tableR.Rows[ t ].Height = (h / (tableR.Rows.Count - 1));

            // Provider column: a header cell with its own border, then the company name in large
            // bold type.
            tableR = problemAproachTable.AddTable( 3 , 0 , 1 , 2 );
            problemAproachTable.Columns[ 3 ].Width = 1.2f;
            tableR.Width = 1.2f;
            tableR.Columns[ 0 ].Width = 1.2f;
            tableR.Add( 0 , 0 , "12.Provider" , styleSmallData + ";align:center" );
            tableR.GetCell(0,0).outerBorderWidth = 0.01f;
            tableR.Add( 0 , 1 , Company.Current.Name.ToUpper() , styleData1 + ";align:center" );
            tableR.Rows[0].Height = trRH;
            tableR.Rows[1].Height = (h / 2);

            // Whatever width is left goes to the date column, so the five columns fill the table.
            // For example, on a width of 10 it gets 10 − 2.2 − 2 − 2 − 1.2 = 2.6.
            float tmpW = problemAproachTable.Width - problemAproachTable.Columns[ 0 ].Width - problemAproachTable.Columns[ 1 ].Width - problemAproachTable.Columns[ 2 ].Width - problemAproachTable.Columns[ 3 ].Width;
            //CAREPLAN Dates
            tableR = problemAproachTable.AddTable( 4 , 0 , 3 , 6 );
            problemAproachTable.Columns[ 4 ].Width = tmpW;
            tableR.Width = tmpW;
            // Three headers side by side, followed by twelve rows of "/      /" date blanks and
            // empty initials cells to fill in by hand.
            data = new string[] { "13.Care Plan\nUpdate Date" , "14.Care Plan\nTarget Date" , "15. RN Initials" };
            for( int t = 0; t < data.Length; t++ )
            {
                tableR.Add( t , 0 , data[ t ] , styleSmallData + ";align:center" );
            }
            tableR.innerBorderWidth = 0.01f;
            for( int t = 1; t <= 12; t++ )
            {
                tableR.Add( 0 , t , "/      /", styleSimple+";align:center" );
                tableR.Add( 1 , t , "/      /", styleSimple + ";align:center");
                tableR.Add( 2 , t , " ",  styleSimple+";align:center" );
            }
            tableR.Rows[0].Height = trRH;
            for( int t = 1; t < tableR.Rows.Count; t ++ )
            {
                tableR.Rows[ t ].Height = (h / (tableR.Rows.Count - 1));
            }

        // r5 discharge plan and signature
            tableR = table.AddTable( 0 , 2 , 2 );
            // The label column is fitted to its text and the second column takes the rest of the
            // width. The trailing newlines leave writing room under the stored discharge text.
            tableR.Width = table.Width;
            tableR.Add( 0 , 0 , "16.Discharge Plans: A." , styleSimple );
            tableR.Add( 1 , 0 , ccp_.getString( "discharge" )+"\n\n\n" , styleData );
            tableR.Add( 1, 1 , " B.    Discharge to community when services are no longer needed, per Client's or Caregiver's request" , styleSimple );
            tableR.GetCell( 1 , 1 ).topBorderWidth = 0.005f;
            tableR.Columns[ 0 ].AdjustWidthByCell( 0 , e.Graphics );
            tableR.Columns[ 1 ].Width = tableR.Width - tableR.Columns[ 0 ].Width;

            // Odd columns 1, 3 and 5 each hold an underlined blank in rows 0 and 2, with a caption
            // below each blank taken from strInitials at t-1, so "Initials", "Signature" and
            // "Name" are read at indexes 0, 2 and 4.
            tableR = table.AddTable( 0 , 6 , 4 );
            tableR.Width = table.Width;
            tableR.Add( 0 , 0 , "17.Provider RN(s):    " , styleSimple );
            string[] strInitials = new string[]{"    Initials   ", "", "     Signature                          ", "", "     Name                  "};
            for( int t = 1; t < 6; t += 2 )
            {
                tableR.Add( t , 0 , " " , "");
                tableR.GetCell( t , 0 ).bottomBorderWidth = 0.001f;
                tableR.Add( t , 1 , strInitials[ t - 1 ] , styleSimple );
                tableR.Add( t , 2 , " " , "");
                tableR.GetCell( t , 2 ).bottomBorderWidth = 0.001f;
                tableR.Add( t , 3 , strInitials[ t - 1 ] , styleSimple );
            }
            // The even columns 2 and 4 are 0.6-wide gaps. Column 0 is measured from the label
            // text, and the initials column is narrower than the signature and name columns.
            tableR.Columns[ 2 ].Width = 0.6f;
            tableR.Columns[ 4 ].Width = 0.6f;
            tableR.Columns[ 0 ].Width = EVNENIAReportTool1.GetSize( e , "17.Provider RN(s):    " , styleSimple).Width;
            tableR.Columns[ 1 ].Width = 1f;
            tableR.Columns[ 3 ].Width = 2f;
            tableR.Columns[ 5 ].Width = 2f;
            // Nothing is drawn until this single call, after every nested table's size has been
            // set.
            table.Print( e.Graphics , ref rect1 );
        }
    }
}
