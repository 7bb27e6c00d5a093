/*
 * Plain data holders with settable properties and no logic: company contact details, a client's
 * ICD-10 code with its billing flag, and service sites kept in a static list.
 */
namespace TELBELIA.DomainModel.Common
{
    public class CompanyInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string EMail { get; set; }
        public string TransportManager { get; set; }
        public string TransportManagerPhone { get; set; }
        public string Facility { get; set; }
    }

    public class ClientICD10
    {
        public string Code { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// ClientICD10Facade.FromString with billingOnly keeps only the codes where this is true.
        /// </summary>
        public bool Billing { get; set; }
    }
}

namespace TELBELIA.DomainModel.Cloud.EVNENIA
{
    /// <summary>
    /// A site where services are given; Company.Init lists the companies here.
    /// </summary>
    public class SOFLocation
    {
        /// <summary>
        /// A static mutable list shared by the whole process; it holds whatever code adds to it.
        /// </summary>
        public static System.Collections.Generic.List<SOFLocation> Locations = new System.Collections.Generic.List<SOFLocation>();

        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }
        public string Facility { get; set; }
    }
}
