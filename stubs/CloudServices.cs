// Stand-in for the cloud client services (TELBELIA.Persistence.Facade.Common.Services and the
// cloud client types they return), which can't be had here. Only what ClientListEmergencyInformation
// calls. Each answer is read from the client's local row and lists; what the local row does not
// hold (a second contact, contact relations and addresses, hospitals) comes back empty.
using System;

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
            public static string GetName(Client c, int n) { return ""; }
        }

        public static class AllergyService
        {
            public static string Get(Client c) { return c.getString("allergies"); }
        }

        public static class ClientContactService
        {
            public static ClientContact Get(Client c, int n)
            {
                return n != 1 ? null : new ClientContact { Name = c.getString("EmName1"), HomePhone = c.getString("EmPhone1H"), WorkPhone = c.getString("EmPhone1C") };
            }
        }
    }
}
