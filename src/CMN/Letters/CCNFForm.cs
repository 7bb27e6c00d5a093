/*
 * Builds the edit dialog for a Form 6500 notification, adding one control per letter member in the
 * printed form's numbered order. Print previews the CCNF report of the same letter.
 */
namespace CMN.Letters
{
    public class CCNFForm : LetterForm<CCNF>
    {
        public CCNFForm(CCNF ccnf) : base(ccnf, "CCNF")
        {
            // Stores the 1-based index into CCNF.TypeNames, or 0 when nothing is chosen; for
            // example, Discharge is saved as 3.
            AddChoice("type", "1. Reason", CCNF.TypeNames);
            AddText("sTo", "2. To");
            AddDate("date", "Date");
            AddText("sFrom", "3. From");
            AddText("clientName", "4. Client Name");
            AddText("clientPhone", "Client Telephone");
            AddText("clientAddress", "5. Client Address");
            AddText("room", "App/Room #");
            AddText("city", "City");
            AddText("state", "State");
            AddText("zip", "Zip code");
            AddText("county", "County");
            AddFlag("newAddress", "New address");
            AddDate("i_date", "6. Initial evaluation");
            // Stores 1 for Yes, 2 for No and 0 for blank, not a boolean.
            AddChoice("i_accepted", "7. Services accepted?", "Yes", "No");
            AddDate("yes_date", "Date service began");
            AddText("no_reason", "Reason not accepted");
            AddText("yes_units", "Frequency/Units");
            // All ticks go into the single checks member, one character per title of
            // CCNF.CheckTitles.
            AddChecks("8. Client Status Change", CCNF.CheckTitles);
            AddDate("c_date", "9. Effective Date of Change");
            AddText("d_text", "10. Discharge", true);
            AddDate("d_sent", "11. 30-day Letter Sent");
            AddDate("d_date", "Actual Discharge Date");
            AddFlag("ask12", "12. Services continuing?");
            AddText("reason12", "Explain");
            AddText("cc_text", "13. Complaint or concern", true);
            AddText("comment", "14. Comments", true);
            AddText("casemanager", "Case Manager's Name");
        }

        protected override void Print()
        {
            new CCNFReport(letter_).Preview();
        }
    }
}
