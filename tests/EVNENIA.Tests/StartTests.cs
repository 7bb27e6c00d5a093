using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainWindowListsTheClientsActiveOnTheChosenDate()
    {
        string tag = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Func<string, long> run = sql => TestDb.Run(sql.Replace("@t", "@p0"), tag);
        run("insert into users(login, name, roles) values(@t, @t, 'admin')");
        long active = run("insert into clients(lastname, firstname, medicaid) values(@t, 'Active', '111')");
        long gone = run("insert into clients(lastname, firstname, medicaid) values(@t, 'Gone', '222')");
        try
        {
            run(string.Format("insert into operations(client, oper, date) values({0}, 1, '2024-01-10'), ({1}, 1, '2024-01-10'), ({1}, 2, '2024-02-15')", active, gone));
            string err = "";
            Assert.True(EVNENIA.Program.Start(TestDb.Connection, tag, ref err), err);
            Assert.Equal(tag, CMN.User.Current.Login);
            using (var main = new EVNENIA.MainForm { Date = new DateTime(2024, 3, 1) })
            {
                var rows = main.ClientList.Items.Cast<ListViewItem>().Where(i => ((Client)i.Tag).LastName == tag).ToList();
                Assert.Equal(new[] { "111" }, rows.Select(i => i.SubItems[1].Text));
                main.Date = new DateTime(2024, 2, 1);
                Assert.Equal(2, main.ClientList.Items.Cast<ListViewItem>().Count(i => ((Client)i.Tag).LastName == tag));
            }
        }
        finally
        {
            run(string.Format("delete from operations where client in ({0}, {1}); delete from clients where id in ({0}, {1}); delete from users where login = @t", active, gone));
        }
    }
}
