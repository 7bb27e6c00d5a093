/*
 * Exercises EVNENIA screens and the transport export against the test database. Each test inserts
 * rows marked with a fresh tag, then opens a form or runs the export. It checks what the controls
 * show or what got written, and deletes its rows in a finally block. Run binds arguments as @p0,
 * @p1 and returns the last insert id as uint. Strings reads one column aliased s, and Find reaches
 * controls nested at any depth by name.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CMN;
using EVNENIA;
using EVNENIA.Chart;
using Newtonsoft.Json.Linq;
using TELBELIA.DomainModel.Common;
using Xunit;

public class ScreensTests
{
    /// <summary>
    /// TestDb.Run returns a long; it is narrowed to uint here because the ids these tests compare
    /// with program values, such as filter.GroupIds and Client.Get, are uint.
    /// </summary>
    static uint Run(string sql, params object[] args)
    {
        return (uint)TestDb.Run(sql, args);
    }

    static string[] Strings(string sql, object a)
    {
        var list = new CMN.DBRecord.Item.List_t();
        CMN.DBRecord.Item.LoadList(TestDb.Command(sql, a), list);
        return list.Select(r => r.getString("s")).ToArray();
    }

    /// <summary>
    /// A new value on every read, so each test copies it into a local once and uses that local for
    /// inserts, assertions and cleanup.
    /// </summary>
    static string Tag { get { return TestDb.Tag("T"); } }

    // Where the build of src/EVNENIA.csproj puts the exe (the folder the program runs in).
    static string ExeDir { get { return AppDomain.CurrentDomain.BaseDirectory.Replace(Path.Combine("tests", "EVNENIA.Tests"), "src"); } }

    /// <summary>
    /// Searches all nested child controls and takes the first match; a missing name throws at the
    /// [0] index, and a control of the wrong type throws at the cast.
    /// </summary>
    static T Find<T>(Form f, string name) where T : Control
    {
        return (T)f.Controls.Find(name, true)[0];
    }

    [Fact]
    public void SendToTransportWritesThePackageOfVisits()
    {
        string tag = Tag;
        // Client A has a nine-digit SSN and B only five digits; the package is expected to list A
        // and leave B out.
        uint a = Run("insert into clients(lastname, firstname, SSN) values(@p0, 'A', '123456789')", tag);
        uint b = Run("insert into clients(lastname, firstname, SSN) values(@p0, 'B', '12345')", tag);
        try
        {
            Run("insert into operations(client, oper, date) values(@p0, 1, '2031-04-01'), (@p0, 12, '2031-04-02'), (@p1, 1, '2031-04-01')", a, b);
            // Inside 1–31 May 2031, A has an attended visit on shift 1 and a status-2 visit with a
            // comment; its visit on 1 June falls outside the period.
            Run("insert into client_visits(client, date, shift, status, cancelComment) values(@p0, '2031-05-03', '1', 1, null), " +
                "(@p0, '2031-05-04', 'S', 2, 'sick'), (@p1, '2031-05-03', '1', 1, null), (@p0, '2031-06-01', '1', 0, null)", a, b);
            // Loads the clients active on 1 May 2031 once the operations above exist and before
            // the export runs.
            Client.LoadActiveClients(new DateTime(2031, 5, 1), new System.Collections.Generic.List<Client>());
            // Every 300 ms this timer closes each open form, so a window waiting for input during
            // Send cannot block the test. The forms are copied with ToList first because closing
            // one changes Application.OpenForms while it is being enumerated.
            using (var closer = new Timer { Interval = 300 })
            {
                closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close(); };
                closer.Start();
                SendToTransport.Send("test", new DateTime(2031, 5, 1), new DateTime(2031, 5, 31), false);
            }

            // The package is read from the transport subfolder of TransportPackageFolder, in a
            // file whose name carries the same "test" passed to Send.
            var pack = JObject.Parse(File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["TransportPackageFolder"], "transport", "adhvisits_test.json")));
            Assert.Equal(new[] { "A" }, pack["clients"].Where(c => (string)c["lastname"] == tag).Select(c => (string)c["firstname"]));
            // Visits are keyed by SSN in dashed form, so the stored 123456789 is expected as
            // 123-45-6789.
            var visits = pack["visits"].Where(v => (string)v["ssn"] == "123-45-6789").ToList();
            // Sorted so that the order in the package doesn't matter; the June visit must not
            // appear.
            Assert.Equal(new[] { "1", "S" }, visits.Select(v => (string)v["shift"]).OrderBy(s => s));
            Assert.Equal("sick", (string)visits.Single(v => (int)v["status"] == 2)["cancelComment"]);
            // Of A's two operations, only oper 12 is expected under parttime.
            Assert.Equal(new[] { 12 }, pack["parttime"].Where(p => (string)p["ssn"] == "123-45-6789").Select(p => (int)p["oper"]));
        }
        finally
        {
            // Child rows in client_visits and operations are deleted first, then the clients
            // themselves.
            Run("delete from client_visits where client in (@p0, @p1); delete from operations where client in (@p0, @p1); delete from clients where id in (@p0, @p1)", a, b);
        }
    }

    [Fact]
    public void ScannedDocsListsTheFilesOfItsFolder()
    {
        string dir = ConfigurationManager.AppSettings["ScannedDocsFolder"];
        // The configured folder is a relative path that must also exist beside the built exe.
        // After this check, the test works on it relative to the current directory.
        Assert.True(Directory.Exists(Path.Combine(ExeDir, dir)));
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        // The subfolder old sits beside the two files, and the grid is expected to list only the
        // PDFs.
        Directory.CreateDirectory(Path.Combine(dir, "old"));
        File.WriteAllText(Path.Combine(dir, "b.pdf"), "");
        File.WriteAllText(Path.Combine(dir, "a.pdf"), "");
        using (var f = new ScannedDocs())
        {
            f.Show();
            var rows = Find<DataGridView>(f, "dataGridView1").Rows.Cast<DataGridViewRow>();
            // Sorted, so the grid's own row order doesn't matter.
            Assert.Equal(new[] { "a.pdf", "b.pdf" }, rows.Select(r => (string)r.Cells[0].Value).OrderBy(n => n));
        }
    }

    [Fact]
    public void TransportScansFormListsTheScanFolderByFileName()
    {
        string dir = TransportImport.ScanFolder;
        Assert.True(Directory.Exists(Path.Combine(ExeDir, dir)));
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "trip.tif"), "");
        using (var f = MainForm.TransportScansForm())
        {
            f.Show();
            // The form's first control is taken as its list box, and GetItemText compares the text
            // shown, which must be the bare file name.
            var list = (ListBox)f.Controls[0];
            Assert.Equal(new[] { "trip.tif" }, list.Items.Cast<object>().Select(list.GetItemText));
        }
    }

    [Fact]
    public void ChartCheckFormCountsTheClientsChartsPerMonth()
    {
        string tag = Tag;
        // replace into keeps both chart types present without failing when a row with that id
        // already exists.
        Run("replace into evnenia_chart_types(id, title) values(35, 'Medicaid eligibility'), (38, 'Client picture')");
        // Three eligibility dates for the tagged medicaid number: two in March 2030 and one in
        // April.
        Run("insert into telbelia_local.commonclient(medicaid, eligibilitydate) values(@p0, '2030-03-05'), (@p0, '2030-03-20'), (@p0, '2030-04-02')", tag);
        try
        {
            var cl = new Client();
            cl.set("medicaid", tag);
            using (var f = new ChartCheckForm(cl, new DateTime(2030, 3, 17)))
            {
                f.Show();
                var row = Find<DataGridView>(f, "gv").Rows.Cast<DataGridViewRow>().Single(r => ((ChartType)r.Cells[0].Tag).Id == 35);
                // The three month columns start at the month of the form's date. March has 2,
                // April 1, and May none, which shows as an empty string rather than 0.
                Assert.Equal(new object[] { "2", "1", "" }, new[] { row.Cells[1].Value, row.Cells[2].Value, row.Cells[3].Value });
                // A day picked in the month picker reloads the grid from that month.
                Find<DateTimePicker>(f, "dtpMonth").Value = new DateTime(2030, 2, 10);
                // The same row object is read again, so the reload refreshes its cells: February
                // is empty, March 2, April 1.
                Assert.Equal(new object[] { "", "2", "1" }, new[] { row.Cells[1].Value, row.Cells[2].Value, row.Cells[3].Value });
            }
        }
        finally
        {
            Run("delete from telbelia_local.commonclient where medicaid = @p0", tag);
        }
    }

    [Fact]
    public void DailyEmployeesFormListsTheDaysStaffAndSavesTheCheckedOnes()
    {
        string tag = Tag;
        var day = new DateTime(2032, 2, 10);
        uint ann = Run("insert into personal.employees(ssn, lastname, firstname) values(concat(@p0, '1'), @p0, 'Ann')", tag);
        uint bob = Run("insert into personal.employees(ssn, lastname, firstname) values(concat(@p0, '2'), @p0, 'Bob')", tag);
        uint gone = Run("insert into personal.employees(ssn, lastname, firstname) values(concat(@p0, '3'), @p0, 'Gone')", tag);
        try
        {
            // Ann and Bob are both enrolled on 10 Feb 2032, since Bob's enrollment ends that very
            // day. Gone's enrollment ended the day before, so Gone must not be listed.
            Run("insert into personal.dep_enroll(employee, date, dateto, department, title) values(@p0, '2032-01-01', null, 1, 'Nurse'), " +
                "(@p1, '2032-01-01', '2032-02-10', 1, 'Aide')", ann, bob);
            Run("insert into personal.dep_enroll(employee, date, dateto, department) values(@p0, '2032-01-01', '2032-02-09', 1)", gone);
            // Ann's SSN is already saved for the day, so she starts checked and Bob starts
            // unchecked.
            Run("insert into daily_employees(ssn, date) values(concat(@p0, '1'), '2032-02-10')", tag);
            // Five level-2 clients attended: 10 weighted, so 2 staff are needed.
            for (int i = 0; i < 5; i++)
            {
                uint c = Run("insert into clients(lastname, firstname) values(@p0, 'C')", tag);
                Run("insert into operations(client, oper, date, evnenialevel) values(@p0, 1, '2032-01-01', null), (@p0, 11, '2032-01-01', 2); " +
                    "insert into client_visits(client, date, shift, status) values(@p0, '2032-02-10', '1', 1)", c);
            }
            var active = new System.Collections.Generic.List<Client>();
            Client.LoadActiveClients(day, active);
            // Only this test's clients are passed in, so the needed count comes from these five
            // attended visits alone.
            var clients = active.Where(c => c.LastName == tag).Select(c => new EVNENIAClientInfo(c)).ToList();
            using (var f = new DailyEmployeesForm(day, Visit.LoadList(day, day, DBUtils.OpenConnection), clients))
            {
                f.Show();
                var lst = Find<CheckedListBox>(f, "lstUsers");
                var mine = lst.Items.Cast<DailyEmployee>().Where(x => x.FullName.StartsWith(tag)).ToList();
                Assert.Equal(new[] { tag + ", Ann", tag + ", Bob" }, mine.Select(x => x.FullName));
                Assert.Equal(new[] { true, false }, mine.Select(x => lst.GetItemChecked(lst.Items.IndexOf(x))));
                lst.SetItemChecked(lst.Items.IndexOf(mine[0]), false);
                // Processes pending window messages before the label is read.
                Application.DoEvents();
                // The checked count may include other staff listed for that day, so it is taken
                // from the list rather than fixed.
                Assert.Equal("Needed: 2, Checked: " + lst.CheckedItems.Count, Find<Label>(f, "lblInfo").Text);
                lst.SetItemChecked(lst.Items.IndexOf(mine[1]), true);
                // Closing saves the checked staff. Afterwards only Bob's SSN (tag + "2") remains
                // for the day, and Ann's row is gone.
                f.Close();
            }
            Assert.Equal(new[] { tag + "2" }, Strings("select ssn as s from daily_employees where date = '2032-02-10' and ssn like concat(@p0, '%')", tag));
        }
        finally
        {
            // The five clients' ids weren't kept, so their rows are found through the tag stored
            // in lastname.
            Run("delete from daily_employees where ssn like concat(@p0, '%'); delete from personal.dep_enroll where employee in (select id from personal.employees where lastname = @p0); " +
                "delete from personal.employees where lastname = @p0; delete from client_visits where client in (select id from clients where lastname = @p0); " +
                "delete from operations where client in (select id from clients where lastname = @p0); delete from clients where lastname = @p0", tag);
        }
    }

    [Fact]
    public void AttendanceFilterFormEditsTheCallersFilter()
    {
        string tag = Tag;
        uint g = Run("insert into `groups`(name) values(@p0)", tag);
        try
        {
            // Reloads the group list so the new group is among the items the form offers.
            Group.LoadList(DBUtils.OpenConnection, null);
            var filter = new ClientSetFilter();
            // The form is never shown; the test expects its constructor to fill the list and each
            // check change to update filter at once.
            using (var f = new AttendanceFilterForm(filter))
            {
                var groups = Find<CheckedListBox>(f, "chkGroups");
                // A new filter starts with every listed group selected.
                Assert.Equal(groups.Items.Count, filter.GroupIds.Count);
                groups.SetItemChecked(groups.Items.Cast<KeyItem>().ToList().FindIndex(i => i.Id == g), false);
                Assert.DoesNotContain(g, filter.GroupIds);
                // After one group is unchecked, GroupIds is expected to contain id 0.
                Assert.Contains(0u, filter.GroupIds);
                // Checking the select-all box puts g back. Clearing it empties the set, and the
                // filter's text then starts with None.
                Find<CheckBox>(f, "chkSelectGroups").Checked = true;
                Assert.Contains(g, filter.GroupIds);
                Find<CheckBox>(f, "chkSelectGroups").Checked = false;
                Assert.Empty(filter.GroupIds);
                Assert.StartsWith("None", filter.Text);
            }
        }
        finally
        {
            Run("delete from `groups` where id = @p0", g);
            // Reloads after the delete so later tests don't see the removed group.
            Group.LoadList(DBUtils.OpenConnection, null);
        }
    }
}
