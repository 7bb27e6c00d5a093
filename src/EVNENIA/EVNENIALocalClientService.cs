/*
 * Adapts the shared LocalClientService contract to this application's client data. Reads go to
 * EVNENIAClientInfoFacade and EVNENIAClientActivityFacade, and remote package statuses are read
 * over the cloud connection. Group restrictions and edit rights come from the current user's roles
 * and developer flag. ModifyLocalClient copies a cloud client onto a local Client, writing only
 * the field groups that HasPermission allows, and does not save it. SaveLocalClient persists a
 * Client and passes it to Client.Set only after a successful save.
 */
using System.Collections.Generic;
using System.Linq;
using TELBELIA.DomainModel.Billing;
using TELBELIA.DomainModel.Cloud.Common;
using TELBELIA.DomainModel.Common;
using TELBELIA.Persistence;
using TELBELIA.Persistence.Common;
using TELBELIA.Persistence.Facade.Cloud.Common;
using TELBELIA.Utility;
using MySql.Data.MySqlClient;
using DBMapper;
using System;

namespace EVNENIA
{
public class EVNENIALocalClientService : LocalClientService
 {
    /// <summary>
    /// Returns whatever RegDoc.Document.LoadRemoteStatuses gives for the given remote ids, read
    /// over the cloud connection from TELBELIA.Environment.ConnectToCloud.
    /// </summary>
    public override Dictionary<int, DateTime?[]> LoadRemoteIncomingPackagesStatuses(List<int> remoteClientIds)
    {
        return RegDoc.Document.LoadRemoteStatuses(TELBELIA.Environment.ConnectToCloud, remoteClientIds);
    }
    public override List<ILocalClientActivity> GetAllActivities(List<int> clientIds = null)
    {
        // Cast raises InvalidCastException if any activity returned by the facade does not
        // implement ILocalClientActivity.
        return EVNENIAClientActivityFacade.GetAll(clientIds).Cast<ILocalClientActivity>().ToList();
    }
    public override List<ILocalClient> GetAllClientsExcept(List<int> exceptedClientIds, List<int> groupIds = null)
    {
        return EVNENIAClientInfoFacade.GetAllClientsExcept(exceptedClientIds, groupIds).ToList<ILocalClient>();
    }
    public override List<ILocalClient> GetSelectedClients(List<int> clientIds, List<int> groupIds = null)
    {
        return EVNENIAClientInfoFacade.GetSelectedClients(clientIds, groupIds).ToList<ILocalClient>();
    }

    /// <summary>
    /// Null means no group restriction. A list is returned only at the "telbelia" facility, and only
    /// for users who are neither developers nor holders of the "nurse" role.
    /// </summary>
    public override List<int> GetUserAllowedGroupIds()
    {
        return Company.Current.Facility == "telbelia" && !CMN.User.Current.HasDeveloper && !CMN.User.Current.HasRole("nurse")
            ? Client.UserGroups(CMN.User.Current).Select(x => (int)x).ToList()
            : null;
    }

    /// <summary>
    /// An argument that is not a Client becomes null through the as cast, so SaveClient returns
    /// false without touching the database.
    /// </summary>
    public override bool SaveLocalClient(ILocalClient client)
    {
        return SaveClient(client as Client);
    }

    /// <summary>
    /// Returns true only when DBSaveMessage over CMN.Adapt.Open reports success, and only then is
    /// the client passed to Client.Set, so a failed save leaves that state as it was.
    /// </summary>
    private bool SaveClient(Client client)
    {
        if (client != null && client.DBSaveMessage(CMN.Adapt.Open))
        {
            Client.Set(client);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The two checks are independent and combine by OR. A user with only the admin role gets
    /// AdminInfo alone, while one with clientadmin and admin gets FiscalInfo, MainTabInfo and
    /// AdminInfo.
    /// </summary>
    public override ClientEditPermission GetClientEditPermissions()
    {

        ClientEditPermission result = ClientEditPermission.None;
        if (CMN.User.Current.HasRole("clientadmin") || CMN.User.Current.HasDeveloper)
        {
            result |= ClientEditPermission.FiscalInfo; 
            result |= ClientEditPermission.MainTabInfo;
        }
        if (CMN.User.Current.HasRole("admin"))
        {
            result |= ClientEditPermission.AdminInfo;
        }
        return result;
    }
          public override List<String> FindLocalClientsInfo(string medicaid, string ssn)
    {
        // Medicaid and SSN are looked up separately, so a client matching both appears twice here
        // until Distinct on the formatted strings removes the copy. A null or empty argument skips
        // its lookup, and with both empty the result is an empty list.
        List<EVNENIAClientInfo> all = new List<EVNENIAClientInfo>();
        SQLQuery<EVNENIAClientInfo> q = EVNENIAClientInfoFacade.Instance.Query;
        if (!String.IsNullOrEmpty(medicaid)) all.AddRange(EVNENIAClientInfoFacade.Instance.List(EVNENIAClientInfoFacade.Instance.Query.Where(x=>x.Medicaid==medicaid)));
        if (!String.IsNullOrEmpty(ssn)) all.AddRange(EVNENIAClientInfoFacade.Instance.List(EVNENIAClientInfoFacade.Instance.Query.Where(x=>x.SSN==ssn)));
        // The ClientId comes first, so client 12 yields "12) " followed by the name, DOB, Medicaid
        // and SSN.
        return all.Select(x => string.Format("{4}) {0}, DOB: {1}, Medicaid:{2}, SSN: {3}", x.FullName, x.BirthdayInfo, x.Medicaid, x.SSN, x.ClientId)).Distinct().ToList();
    }

    public override ILocalClient ModifyLocalClient(TELBELIA.DomainModel.Cloud.Common.Client remoteClient, ILocalClient existingClient = null)
    {
        // Reuses existingClient when it is a Client, otherwise starts from a new Client; either
        // way the result is returned unsaved.
        Client theClient = existingClient as Client ?? new Client();
        // FiscalInfo gates the legal identity, contact, birth and lookup fields, while AdminInfo
        // on its own reaches only the r_ address block.
        bool fullDataAccess = HasPermission(ClientEditPermission.FiscalInfo);
        bool evneniaAccess = HasPermission(ClientEditPermission.AdminInfo);


        if (fullDataAccess)
        {

            theClient.LastName = remoteClient.LegalLastName;
            theClient.FirstName = remoteClient.LegalFirstName;
            theClient.MidName = remoteClient.LegalMiddleName;

            // A blank remote Medicaid or SSN keeps the stored value, whereas the address and phone
            // fields below are overwritten even when the remote value is empty.
            if (!String.IsNullOrEmpty(remoteClient.Medicaid))
                theClient.Medicaid = remoteClient.Medicaid;
            if (!string.IsNullOrEmpty(remoteClient.SSNCode))
                theClient.set("SSN", remoteClient.SSNCode);
            theClient.set("Address", remoteClient.LegalAddress1);
            theClient.set("Room", remoteClient.LegalApt);
            theClient.set("City", remoteClient.LegalCity);
            theClient.set("State", remoteClient.LegalState);
            theClient.set("Zip", remoteClient.LegalZip);
            theClient.set("Phone1", remoteClient.Phone1);
            theClient.set("Phone2", remoteClient.Phone2);
            theClient.set("PhoneExt1", remoteClient.PhoneExt1);
            theClient.set("PhoneExt2", remoteClient.PhoneExt2);
            // DBirth prefers the legal birth date and falls back to BirthDate.
            theClient.set("DBirth", remoteClient.LegalBirthDate.HasValue
                ? remoteClient.LegalBirthDate.Value.ToString("yyyy-MM-dd")
                : remoteClient.BirthDate.ToString("yyyy-MM-dd"));
            // RealBirthday is null when a legal date exists and falls on the same day as
            // BirthDate, and holds BirthDate otherwise. For example, legal 1950-03-01 with birth
            // 1950-03-01 gives null, while no legal date puts BirthDate in both DBirth and
            // RealBirthday.
            theClient.set("RealBirthday",
                remoteClient.LegalBirthDate.HasValue &&
                remoteClient.LegalBirthDate.Value.Date == remoteClient.BirthDate.Date
                    ? null
                    : remoteClient.BirthDate.ToString("yyyy-MM-dd"));
            theClient.set("allergies", remoteClient.Allergies);
            theClient.set("AdvanceDirectives", remoteClient.AdvanceDirectives);
            theClient.set("LivingWill", remoteClient.LivingWill);

            // Each remote lookup id is turned into its display name and matched by name against
            // the local table; with no match, null is written to the field.
            string sexName = LookupFacade.GetValue(remoteClient.Sex);
            theClient.set("Sex",
                SexLookupFacade.All.FirstOrDefault(x => x.Name == sexName)?.Id);

            string maritalName = LookupFacade.GetValue(remoteClient.Marital);
            theClient.set("Marital",
                MaritalStatusLookupFacade.All.FirstOrDefault(x => x.Name == maritalName)?.Id);

            string raceName = LookupFacade.GetValue(remoteClient.Race);
            theClient.set("Race",
                RaceLookupFacade.All.FirstOrDefault(x => x.Name == raceName)?.Id);
        }

        if (fullDataAccess || evneniaAccess)
        {
            theClient.set("r_address", remoteClient.Address1);
            theClient.set("r_room", remoteClient.Apt);
            theClient.set("r_city", remoteClient.City);
            theClient.set("r_state", remoteClient.State);
            theClient.set("r_zip", remoteClient.Zip);
        }

        // remoteId is written whatever the permissions, so even a user with no edit flags links
        // the local client to its cloud record.
        theClient.set("remoteId", remoteClient.ClientId);

        return theClient;
    }
}
}
