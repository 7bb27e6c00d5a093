/*
 * Loads the employees enrolled in department 1 on a given day, with the matching daily_employees
 * row for that day where one exists.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using CMN;
using DataModel;
using System.Data.SqlClient;

namespace EVNENIA
{
    public class DailyEmployee : CMN.DBItem<DailyEmployee>
    {
        public string Title { get { return getString("title"); } }
        public string FullName { get { return string.Format("{0}, {1}", getString("lastname"), getString("firstname")); } }

        public static bool LoadOnDay(IDbConnection conn, DateTime dt, List_t result)
        {
            // The left outer join keeps enrolled employees who have no daily row for the date, so
            // d.id is null for them. Every {0} receives the same formatted date.
            string q = "select d.id,e.ssn,en.title, e.lastname,e.firstname from personal.employees e inner join personal.dep_enroll en on en.employee = e.id and en.date <= {0} and (en.dateto is null or en.dateto >= {0}) and en.department = 1 " +
                    " left outer join daily_employees d on d.ssn=e.ssn and d.date = {0} order by e.lastname,e.firstname";
            q = string.Format(q, DB.Format.Value(dt));
            return LoadList(DB.QueryCommand(q, conn), result);
        }
    }
}
