/*
 * Builds the edit dialog for a MIF letter, adding its fields in form order. Print previews the MIF
 * report of the same letter.
 */
namespace CMN.Letters
{
    public class MIFForm : LetterForm<MIF>
    {
        public MIFForm(MIF mif) : base(mif, "MIF")
        {
            // Choices store the 1-based item number: Provider to SOURCE is 1, SOURCE to Provider
            // is 2, and 0 means not chosen.
            AddChoice("direction", "Direction", "Provider to SOURCE", "SOURCE to Provider");
            AddChoice("type", "Type", "Initial", "Change", "Discharge", "FYI");
            AddChoice("resp", "Response Required?", "Yes", "No");
            AddText("provider", "Provider Name");
            AddText("member", "Member Name");
            AddText("medicaid", "Medicaid #");
            // The stored number follows this item order; for example, HDM is 4. Reordering the
            // list changes what existing rows mean.
            AddChoice("serviceType", "Service Type", "EVNENIA", "ALS", "ERS", "HDM", "HDS", "PS", "EPS");
            AddChoice("i_offered", "Service offered?", "Yes", "No");
            AddText("i_no_reason", "Reason");
            AddDate("i_yes_date", "Date services initiated");
            AddText("i_yes_units", "Frequency/Units");
            AddChecks("Change/FYI", MIF.CheckTitles);
            AddText("c_text", "Explanation", true);
            AddDate("c_date", "Effective Date of Change");
            AddText("d_text", "Discharge Reason", true);
            AddDate("d_date", "Discharge Date");
            AddText("comment", "Comments", true);
            AddDate("date", "Date");
            AddText("cmname", "Case Manager's Name");
        }

        protected override void Print()
        {
            new MIFReport(letter_).Preview();
        }
    }
}
