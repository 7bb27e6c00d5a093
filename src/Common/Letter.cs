using System;
using System.Collections.Generic;
using System.Data;

namespace Common
{
    /// <summary>
    /// A trip cancelled with the transport company (table transport_letters): the trip's
    /// confirmation number, its leg (A, B or RT) and the cancel reason (transport_cancel_reasons).
    /// </summary>
    public class Letter : Sql.IdObject<Letter>
    {
        public string TransportConfirmation1 { get { return getString("confirmation1"); } }
        public string TransportSelfValue { get { return getString("leg"); } }
        public Client Client { get { return global::Client.Get(getUInt("client")); } }

        public string TransportReasonInfo
        {
            get
            {
                TransportCancelReason r = TransportCancelReason.Find(getUInt("reason"));
                return r == null ? "" : r.Name;
            }
        }

        protected override string DBTable()
        {
            return "transport_letters";
        }

        /// <summary>
        /// The trips cancelled for the given date of service.
        /// </summary>
        public static List<Letter> LoadForDate(DateTime date, IDbConnection conn)
        {
            var list = new List<Letter>();
            IDbCommand cmd = SqlMacros.QueryCommand("select * from transport_letters where date = @date order by id", conn);
            Global.AddParameter(cmd, "@date", date.Date);
            LoadList(cmd, list);
            return list;
        }
    }
}
