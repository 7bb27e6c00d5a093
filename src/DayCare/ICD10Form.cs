using System.Drawing;
using System.Windows.Forms;
using TELBELIA.DomainModel.Common;

namespace DayCare
{
    /// <summary>
    /// Lists ICD-10 codes with their descriptions, the billing ones marked. The codes change through
    /// the client's operations, so the list is only shown (callers pass readOnly = true).
    /// </summary>
    public class ICD10Form : DayCareForm
    {
        public ICD10Form(ClientICD10[] codes, bool readOnly)
        {
            Text = "ICD-10 codes";
            Size = new Size(600, 350);
            ListView list = new ListView { View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill };
            list.Columns.Add("Code", 90);
            list.Columns.Add("Description", 400);
            list.Columns.Add("Billing", 60);
            foreach (ClientICD10 c in codes)
                list.Items.Add(new ListViewItem(new[] { c.Code, c.Description, c.Billing ? "yes" : "" }));
            Controls.Add(list);
        }
    }
}
