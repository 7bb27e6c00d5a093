// Stand-in for the cloud client services (TELBELIA.Persistence.Facade.Common.Services and the
// cloud client types they return), which can't be had here. Only what ClientListEmergencyInformation
// calls. Each answer is read from the client's local row and lists; the hospitals the client
// prefers and the contacts after the first are read from the stand-in's tables client_hospitals and
// client_contacts; the first contact's relation and address come back empty.
using System;
using System.Data;

namespace TELBELIA.DomainModel.Cloud.Common
{
    public enum LookupYesNo { No, Yes }

    public class ClientContact
    {
        public string Name, HomePhone, WorkPhone, FullAddress, Relation;
    }

    public class ClientInsurance
    {
        public string Medicare;
        public LookupYesNo? AdvanceDirectives, LivingWill;
    }

    public class ClientAddress
    {
        public string Address, Room, City, State, Zip, CountyName, Phone1, Phone2;
    }
}

namespace TELBELIA.Persistence.Facade.Common
{
    using TELBELIA.DomainModel.Cloud.Common;

    public static class Services
    {
        static LookupYesNo? YesNo(string value)
        {
            LookupYesNo v;
            return Enum.TryParse(value, true, out v) ? v : (LookupYesNo?)null;
        }

        static IDbCommand ClientQuery(string sql, Client c, int n)
        {
            var cmd = SqlMacros.QueryCommand(sql, DBUtils.OpenConnection);
            Global.AddParameter(cmd, "@client", c.Id);
            Global.AddParameter(cmd, "@n", n);
            return cmd;
        }

        public static class ClientAddressService
        {
            public static ClientAddress GetReal(Client c)
            {
                return new ClientAddress { Address = c.getString("r_address"), Room = c.getString("r_room"), City = c.getString("r_city"),
                    State = c.getString("r_state"), Zip = c.getString("r_zip"), CountyName = c.RealCountyName };
            }

            public static ClientAddress GetPhones(Client c)
            {
                return new ClientAddress { Phone1 = c.getString("Phone1"), Phone2 = c.getString("Phone2") };
            }
        }

        public static class ClientInsuranceService
        {
            public static ClientInsurance Get(Client c)
            {
                return new ClientInsurance { Medicare = c.getString("Medicare"), AdvanceDirectives = YesNo(c.getString("AdvanceDirectives")), LivingWill = YesNo(c.getString("LivingWill")) };
            }
        }

        public static class DoctorService
        {
            public static Doctor Get(Client c) { return Doctor.GetByClient(c); }
        }

        public static class PharmacyService
        {
            public static Pharmacy Get(Client c) { return Pharmacy.Find(c.getUInt("Pharmacy")); }
        }

        public static class NurseService
        {
            public static string GetName(Client c, int n) { return Nurse.FindName(c.getUInt(n == 1 ? "Nurse" : "Nurse1")); }
        }

        public static class HospitalService
        {
            public static string GetName(Client c, int n)
            {
                object id = ClientQuery("select hospital from client_hospitals where client = @client and n = @n", c, n).ExecuteScalar();
                return DataModel.DictItem.FindItem(Convert.ToUInt32(id), global::Hospital.Items)?.Name ?? "";
            }
        }

        public static class AllergyService
        {
            public static string Get(Client c) { return c.getString("allergies"); }
        }

        public static class ClientContactService
        {
            public static ClientContact Get(Client c, int n)
            {
                if (n == 1)
                    return new ClientContact { Name = c.getString("EmName1"), HomePhone = c.getString("EmPhone1H"), WorkPhone = c.getString("EmPhone1C") };
                using (IDataReader r = ClientQuery("select * from client_contacts where client = @client and n = @n", c, n).ExecuteReader())
                    return !r.Read() ? null : new ClientContact { Name = r["name"] as string, HomePhone = r["homephone"] as string,
                        WorkPhone = r["workphone"] as string, FullAddress = r["address"] as string, Relation = r["relation"] as string };
            }
        }
    }
}
