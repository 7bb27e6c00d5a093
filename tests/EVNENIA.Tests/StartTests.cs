/*
 * Logs in through Program.Start as a newly inserted admin user. It then checks that the main
 * window lists, for a chosen date, only the clients still active then, and deletes its rows
 * afterwards.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class StartTests
{
    [Fact]
    public void MainWindowListsTheClientsActiveOnTheChosenDate()
    {
        string tag = TestDb.Tag("S");
        TestDb.Run("insert into users(login, name, roles) values(@p0, @p0, 'admin')", tag);
        long active = TestDb.Run("insert into clients(lastname, firstname, medicaid) values(@p0, 'Active', '111')", tag);
        long gone = TestDb.Run("insert into clients(lastname, firstname, medicaid) values(@p0, 'Gone', '222')", tag);
        try
        {
            // Both clients enter on 10 Jan 2024, and Gone also has operation 2 on 15 Feb, which
            // the test expects as its discharge date.
            TestDb.Run("insert into operations(client, oper, date) values(@p0, 1, '2024-01-10'), (@p1, 1, '2024-01-10'), (@p1, 2, '2024-02-15')", active, gone);
            string err = "";
            Assert.True(EVNENIA.Program.Start(TestDb.Connection, tag, ref err), err);
            Assert.Equal(tag, CMN.User.Current.Login);
            using (var main = new EVNENIA.MainForm { Date = new DateTime(2024, 3, 1) })
            {
                var rows = main.ClientList.Items.Cast<ListViewItem>().Where(i => ((Client)i.Tag).LastName == tag).ToList();
                // On 1 Mar 2024 only Active is listed, shown by its medicaid number in the second
                // column.
                Assert.Equal(new[] { "111" }, rows.Select(i => i.SubItems[1].Text));
                Assert.Equal(new DateTime(2024, 2, 15), Client.Get((uint)gone).GetDischargeDate(Client.Get((uint)gone).GetState(main.Date)).Date);
                // Setting Date refills the list, and on 1 Feb, before the discharge, both clients
                // appear.
                main.Date = new DateTime(2024, 2, 1);
                Assert.Equal(2, main.ClientList.Items.Cast<ListViewItem>().Count(i => ((Client)i.Tag).LastName == tag));
            }
        }
        finally
        {
            TestDb.Run("delete from operations where client in (@p0, @p1); delete from clients where id in (@p0, @p1); delete from users where login = @p2", active, gone, tag);
        }
    }
}
