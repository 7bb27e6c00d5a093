using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CMN;
using EVNENIA;
using EVNENIA.Chart;
using Newtonsoft.Json.Linq;
using Xunit;

public class ScreensTests
{
    public ScreensTests()
    {
        DBUtils.ConnectionString = Environment.GetEnvironmentVariable("EVNENIA_TEST_DB")
            ?? "server=127.0.0.1;port=3306;database=telbelia_ah;uid=evnenia;pwd=evnenia;";
    }

    // Runs the statements (@a, @b as parameters) and returns the last insert id.
    static uint Run(string sql, object a = null, object b = null)
    {
        var c = SqlMacros.QueryCommand(sql + "; select last_insert_id();", DBUtils.OpenConnection);
        Global.AddParameter(c, "@a", a);
        Global.AddParameter(c, "@b", b);
        return Convert.ToUInt32(c.ExecuteScalar());
    }

    static string Tag { get { return "T" + Guid.NewGuid().ToString("N").Substring(0, 8); } }

    static T Find<T>(Form f, string name) where T : Control
    {
        return (T)f.Controls.Find(name, true)[0];
    }

    [Fact]
    public void SendToTransportWritesThePackageOfVisits()
    {
        string tag = Tag;
        uint a = Run("insert into clients(lastname, firstname, SSN) values(@a, 'A', '123456789')", tag);
        uint b = Run("insert into clients(lastname, firstname, SSN) values(@a, 'B', '12345')", tag);
        try
        {
            Run("insert into operations(client, oper, date) values(@a, 1, '2031-04-01'), (@a, 12, '2031-04-02'), (@b, 1, '2031-04-01')", a, b);
            Run("insert into client_visits(client, date, shift, status, cancelComment) values(@a, '2031-05-03', '1', 1, null), " +
                "(@a, '2031-05-04', 'S', 2, 'sick'), (@b, '2031-05-03', '1', 1, null), (@a, '2031-06-01', '1', 0, null)", a, b);
            Client.LoadActiveClients(new DateTime(2031, 5, 1), new System.Collections.Generic.List<Client>());
            var closer = new Timer { Interval = 300 };
            closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close(); };
            closer.Start();
            SendToTransport.Send("test", new DateTime(2031, 5, 1), new DateTime(2031, 5, 31), false);
            closer.Stop();

            var pack = JObject.Parse(File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["TransportPackageFolder"], "transport", "adhvisits_test.json")));
            Assert.Equal(new[] { "A" }, pack["clients"].Where(c => (string)c["lastname"] == tag).Select(c => (string)c["firstname"]));
            var visits = pack["visits"].Where(v => (string)v["ssn"] == "123-45-6789").ToList();
            Assert.Equal(new[] { "1", "S" }, visits.Select(v => (string)v["shift"]).OrderBy(s => s));
            Assert.Equal("sick", (string)visits.Single(v => (int)v["status"] == 2)["cancelComment"]);
            Assert.Equal(new[] { 12 }, pack["parttime"].Where(p => (string)p["ssn"] == "123-45-6789").Select(p => (int)p["oper"]));
        }
        finally
        {
            Run("delete from client_visits where client in (@a, @b); delete from operations where client in (@a, @b); delete from clients where id in (@a, @b)", a, b);
        }
    }

    [Fact]
    public void ScannedDocsListsTheFilesOfItsFolder()
    {
        string dir = ConfigurationManager.AppSettings["ScannedDocsFolder"];
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Directory.CreateDirectory(Path.Combine(dir, "old"));
        File.WriteAllText(Path.Combine(dir, "b.pdf"), "");
        File.WriteAllText(Path.Combine(dir, "a.pdf"), "");
        using (var f = new ScannedDocs())
        {
            f.Show();
            var rows = Find<DataGridView>(f, "dataGridView1").Rows.Cast<DataGridViewRow>();
            Assert.Equal(new[] { "a.pdf", "b.pdf" }, rows.Select(r => (string)r.Cells[0].Value).OrderBy(n => n));
        }
    }

    [Fact]
    public void ChartCheckFormCountsTheClientsChartsPerMonth()
    {
        string tag = Tag;
        Run("replace into evnenia_chart_types(id, title) values(35, 'Medicaid eligibility'), (38, 'Client picture')");
        Run("insert into telbelia_local.commonclient(medicaid, eligibilitydate) values(@a, '2030-03-05'), (@a, '2030-03-20'), (@a, '2030-04-02')", tag);
        try
        {
            var cl = new Client();
            cl.set("medicaid", tag);
            using (var f = new ChartCheckForm(cl, new DateTime(2030, 3, 17)))
            {
                f.Show();
                var row = Find<DataGridView>(f, "gv").Rows.Cast<DataGridViewRow>().Single(r => ((ChartType)r.Cells[0].Tag).Id == 35);
                Assert.Equal(new object[] { "2", "1", "" }, new[] { row.Cells[1].Value, row.Cells[2].Value, row.Cells[3].Value });
                // A day picked in the month picker reloads the grid from that month.
                Find<DateTimePicker>(f, "dtpMonth").Value = new DateTime(2030, 2, 10);
                Assert.Equal(new object[] { "", "2", "1" }, new[] { row.Cells[1].Value, row.Cells[2].Value, row.Cells[3].Value });
            }
        }
        finally
        {
            Run("delete from telbelia_local.commonclient where medicaid = @a", tag);
        }
    }
}
