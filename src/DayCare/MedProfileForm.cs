/*
 * Shows a client's medication profiles in a drop-down, newest date first, each labelled by
 * DTime.ToMMddyyyy. Picking a profile fires ShowRecords, which lists that profile's sorted
 * medication records. Print previews a report of the picked profile.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DayCare
{
    /// <summary>
    /// A client's medication profiles, newest first: the picked profile's medications are listed
    /// and Print previews it.
    /// </summary>
    public class MedProfileForm : DayCareForm
    {
        Client client_;
        ComboBox profiles_ = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top, DisplayMember = "Name" };
        ListView records_ = new ListView { View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill };

        public MedProfileForm(Client client)
        {
            client_ = client;
            Text = client.FullName + " - Medication Profile";
            Size = new Size(700, 450);
            foreach (string h in new[] { "Medication", "Dose", "Route", "Comment" })
                records_.Columns.Add(h, 160);
            Button print = new Button { Text = "Print", Dock = DockStyle.Bottom };
            print.Click += (s, e) => { if (Profile != null) new Reports.MedProfileReport1(client_, Profile).Preview(); };
            // The handler is attached before the items are added, so setting index 0 below already
            // fills the list when the form opens.
            profiles_.SelectedIndexChanged += (s, e) => ShowRecords();
            Controls.AddRange(new Control[] { records_, profiles_, print });
            foreach (MedProfile p in client.GetMedProfiles(true).OrderByDescending(p => p.Date))
                profiles_.Items.Add(new KeyItem(p.Id, DTime.ToMMddyyyy(p.Date, "/"), p));
            // With no profiles nothing is selected, so the list stays empty and Print does nothing
            // because Profile is null.
            if (profiles_.Items.Count > 0)
                profiles_.SelectedIndex = 0;
        }

        MedProfile Profile { get { KeyItem k = profiles_.SelectedItem as KeyItem; return k == null ? null : (MedProfile)k.Value; } }

        void ShowRecords()
        {
            // Clearing first keeps only the newly picked profile's medications.
            records_.Items.Clear();
            foreach (MedicationRecord r in Profile.SortedRecords)
                records_.Items.Add(new ListViewItem(new[] { r.Name, r.Dose, r.Route, r.Comment }));
        }
    }
}
