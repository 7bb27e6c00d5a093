/*
 * Lists the programs that pay for care. The type column's text must name a member of the enum,
 * ignoring case. The providers are read once from the billing database into a static dictionary
 * keyed by row id, and every lookup goes through that cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TELBELIA.DomainModel.Billing;

namespace TELBELIA.DomainModel.Billing
{
    public enum MedicaidProviderType
    {
        CCSP, SOURCE, CCDP, Hospice, Homecare,
        Private, PrivateForProfitPrior
    }
}

namespace Billing
{
    /// <summary>
    /// A program that pays for the care (billing.medicaid_providers; type is a MedicaidProviderType
    /// name), read once.
    /// </summary>
    public class MedicaidProvider
    {
        /// <summary>
        /// Null until All is first read. The shown code never resets it, so rows added afterwards
        /// are not seen by this process.
        /// </summary>
        static Dictionary<uint, MedicaidProvider> all_ = null;

        public uint DBId { get; private set; }
        public string Name { get; private set; }
        public string Alias { get; private set; }
        public string FullName { get { return Name; } }
        public MedicaidProviderType ProviderType { get; private set; }

        public static Dictionary<uint, MedicaidProvider> All
        {
            get
            {
                if (all_ == null)
                {
                    all_ = new Dictionary<uint, MedicaidProvider>();
                    var rows = new CMN.DBRecord.Item.List_t();
                    IDbConnection conn = BillingDBUtils.OpenBillingConnection;
                    CMN.DBRecord.Item.LoadList(SqlMacros.QueryCommand("select * from medicaid_providers order by id", conn), rows);
                    BillingDBUtils.CloseBillingConnection(conn);
                    // Each row's type text is matched to a member name ignoring case; for example,
                    // "hospice" gives Hospice.
                    foreach (var r in rows)
                        all_[r.Id] = new MedicaidProvider
                        {
                            DBId = r.Id,
                            Name = r.getString("name"),
                            Alias = r.getString("alias"),
                            ProviderType = (MedicaidProviderType)Enum.Parse(typeof(MedicaidProviderType), r.getString("type"), true)
                        };
                }
                return all_;
            }
        }

        public static MedicaidProvider FindByDBId(uint id)
        {
            MedicaidProvider p;
            // Gives null for an id with no provider row, instead of throwing as the dictionary
            // indexer would.
            return All.TryGetValue(id, out p) ? p : null;
        }
    }
}
