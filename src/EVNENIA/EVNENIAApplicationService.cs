/*
 * Provides the application service for an adult day care program and the service that fills new
 * SOF forms for its clients. Initialize reads company entries from settings.xml into a private
 * list and also builds the static SOFLocationModel.Locations list from them. Until Initialize
 * runs, the list is null, so Companies, Company and PSSCompany depend on it having run first.
 * ADHSOFService later looks up Locations and the current company to build an SOFModel from a
 * client and its state at a date. It also groups the client's week schedule into shifts keyed by
 * one-letter plan codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;

using TELBELIA.Common;
using TELBELIA.DomainModel.Cloud.EVNENIA;
using TELBELIA.Persistence.Facade.Common;
using TELBELIA.Persistence.Facade.Cloud;
using TELBELIA.DomainModel.Common;
using TELBELIA.Persistence.DataModel.EVNENIA;
using TELBELIA.Report.Cloud.EVNENIA;
using TELBELIA.DomainModel.Billing;
using Common;

namespace EVNENIA
{
    public class EVNENIAApplicationService : ApplicationService
    {
        /// <summary>
        /// Assigned only in Initialize, and each call replaces it with a fresh list.
        /// </summary>
        private List<ServiceCompany> companies_;

        public enum ApplicationSubType { TELBELIA, LANVONIX };

        /// <summary>
        /// Reads through Current rather than this instance, and yields null when no company has the
        /// facility id "pss".
        /// </summary>
        public static ServiceCompany PSSCompany
        {
            get
            {
                return Current.Companies().FirstOrDefault(c => c.Facility == "pss");
            }
        }

        /// <summary>
        /// Recomputed on every read by matching each company's Facility to DBUtils.DataBase, and
        /// null when none matches.
        /// </summary>
        public override ServiceCompany Company
        {
            get
            {
                return Companies().FirstOrDefault(c => c.Facility == DBUtils.DataBase);
            }
            set
            {
            }
        }

        public override List<ServiceCompany> Companies()
        {
            return companies_;
        }

        public EVNENIAApplicationService(ApplicationSubType subType)
        {
            SubType = subType;
            // Only the TELBELIA sub type gets "Adult Day Care"; LANVONIX gets the sample center
            // title.
            Title = subType == ApplicationSubType.TELBELIA ? "Adult Day Care" : "ADHC Sample Center";
        }

        public ApplicationSubType SubType { get; set; }

        private static ADHSOFService sofService_ = null;
        public static ADHSOFService SOFService
        {
            get
            {
                // Created on the first read and then shared as one static instance across all
                // application service objects.
                return sofService_ ?? (sofService_ = new ADHSOFService());
            }
        }

        protected override LocalClientService CreateClientService()
        {
            return new EVNENIALocalClientService();
        }

        public override IDbConnection LocalConnection
        {
            get
            {
                return CMN.Adapt.Open;
            }
        }

        public override IDbConnection CloudConnection
        {
            get
            {
                return TELBELIA.Environment.ConnectToCloud;
            }
        }

        /// <summary>
        /// When settings.xml is absent, both the company list and SOFLocationModel.Locations end up
        /// empty rather than null.
        /// </summary>
        public override void Initialize()
        {
            // Company list, parse settings.xml
            companies_ = new List<ServiceCompany>();
            string settings = "settings.xml";
            if (File.Exists(settings))
            {
                // Parses the whole file text as an element fragment, so several top-level elements
                // are accepted and Company elements at any depth are read.
                XmlTextReader reader = new XmlTextReader(File.ReadAllText(settings), XmlNodeType.Element, null);
                // With no resolver, external references in the settings text are not fetched.
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Company")
                    {
                        // Missing attributes give null fields, and IsHidden is set only when the
                        // attribute is exactly lowercase "true".
                        ServiceCompany company = new ServiceCompany
                        {
                            Facility = reader.GetAttribute("id"),
                            Name = reader.GetAttribute("name"),
                            Phone = reader.GetAttribute("phone"),
                            Fax = reader.GetAttribute("fax"),
                            Address = reader.GetAttribute("address"),
                            City = reader.GetAttribute("city"),
                            State = reader.GetAttribute("state"),
                            Zip = reader.GetAttribute("zip"),
                            TransportManager = reader.GetAttribute("transport_manager"),
                            TransportManagerPhone = reader.GetAttribute("transport_manager_phone"),
                            EMail = reader.GetAttribute("email"),
                            IsHidden = reader.GetAttribute("hidden") == "true"
                        };
                        companies_.Add(company);
                    }
                }
                reader.Close();
            }

            // Builds one location per company, in the same order, carrying only the address, name,
            // phone and facility fields.
            SOFLocationModel.Locations = companies_.Select(c => new SOFLocationModel()
            {
                Address = c.Address,
                City = c.City,
                State = c.State,
                Zip = c.Zip,
                Name = c.Name,
                Phone = c.Phone,
                Facility = c.Facility
            }).ToList();
        }

        public override string CurrentUserName
        {
            get
            {
                return CMN.User.Current.Name;
            }
        }
    }

    public class ADHSOFService : SOFService
    {
        public SOFModel CreateNewSOF(Client client, ClientState state, DateTime signDate)
        {
            // Returns null when the client is missing or has no positive RemoteId, or when no
            // state is given.
            if (client == null || client.RemoteId == null || client.RemoteId <= 0) return null;
            if (state == null) return null;
            SOFModel sof = new SOFModel
            {
                RemoteId = client.RemoteId.Value,
                ClientName = client.LastName + ", " + client.FirstMidName,
                ManagerName = Company.Current.TransportManager != null && Company.Current.TransportManager.Length > 0 ? Company.Current.TransportManager : CMN.User.Current.Name,
                ManagerPhone = Company.Current.Phone,
                ManagerFax = Company.Current.Fax,
                Email = Company.Current.EMail,
                ScheduleDate = client.GetScheduleFromDate(state).Date,
                DateSigned = signDate,
                Location = SOFLocationModel.Locations.FirstOrDefault(l => l.Facility == Company.Current.Facility),
                Comment = "This is an updated SOF.",
                ClientPhone1 = client.Phone1,
                ClientPhone2 = client.Phone2,
                ClientMedicaid = client.Medicaid,
                ClientBirthday = client.BirthDate,
                ClientSex = client.SexId != null && client.SexId == 1 ? "M" : "F",
                ClientAddress = client.getString("Address"),
                ClientRoom = client.getString("Room"),
                ClientCity = client.getString("City"),
                ClientState = client.getString("State"),
                ClientZip = client.getString("Zip"),
                ClientRealAddress = client.getString("r_address"),
                ClientRealRoom = client.getString("r_room"),
                ClientRealCity = client.getString("r_city"),
                ClientRealState = client.getString("r_state"),
                ClientRealZip = client.getString("r_zip"),
                EmergencyName = client.getString("EmName1"),
                EmergencyPhoneH = client.getString("EmPhone1H"),
                EmergencyPhoneC = client.getString("EmPhone1C"),
                IsCCSP = state != null && state.Program != null && state.Program.ProviderType == MedicaidProviderType.CCSP,
                IsSource = state != null && state.Program != null && state.Program.ProviderType == MedicaidProviderType.Source,
                CaseManagerName = client.CaseManager == null ? "" : client.CaseManager.Name,
                CaseManagerPhone = client.CaseManager == null ? "" : client.CaseManager.Phone,
                IsPartDay = state != null && state.IsPartDay,
                Mobility = SOFMobilityType.Grid,
                RoundTrip = true,
                Type = SOFType.New,
                UsePublic = false,
                WhyNotUsePublic = SOFService.DefaultReason,
                TransportProvider = client.TransportProvider
            };

            // Generate Shifts
            DayCareWeekSchedule schedule = state.Schedule;
            if (schedule != null)
            {
                for (int day = 0; day < 7; day++)
                {
                    // Day runs from 0 to 6 and is later cast to DayOfWeek, so 0 is Sunday.
                    string weekPlan = schedule.WeekPlan(day).Trim();
                    // Only single-character plan codes produce a shift; blank or longer codes
                    // leave that day out.
                    if (weekPlan.Length == 1)
                    {
                        // Index 0 is used as the appointment time and index 1 as the return time.
                        TimeSpan[] times = Versions.Current.VisitTimes(weekPlan, state);
                        // Days that share a code reuse one shift. For example, "A" on Monday and
                        // Wednesday gives a single shift listing both days.
                        SOFShiftModel shift = sof.Shifts == null ? null : sof.Shifts.FirstOrDefault(s => { return s.Shift == weekPlan; });
                        if (shift == null)
                        {
                            // The meal flags compare whole hours only. An appointment at 9:30 has
                            // Hours 9, so Breakfast is true. A return at 16:45 has Hours 16, so
                            // Supper is false.
                            shift = new SOFShiftModel
                            {
                                Shift = weekPlan,
                                Breakfast = times[0].Hours <= 10,
                                Supper = times[1].Hours >= 17,
                                Apointment = times[0],
                                Return = times[1]
                            };

                            sof.Shifts.Add(shift);
                        }

                        shift.WeekDays.Add((DayOfWeek)day);
                        // Re-run after each added day, so it sees every weekday gathered for this
                        // shift so far.
                        shift.DefaultFirstVisitDay(sof.DateSigned, sof.ScheduleDate);
                    }
                }
            }

            return sof;
        }

        /// <summary>
        /// Returns null when the local client is not a Client or has no positive RemoteId. The sign
        /// date is the effective date unless one is given, and then only its date part is used.
        /// </summary>
        public override SOFModel CreateNewSOF(ILocalClient localClient, DateTime effectiveDate, DateTime? signDate = default(DateTime?))
        {
            var client = localClient as Client;
            if (client == null || client.RemoteId == null || client.RemoteId <= 0) return null;
            var state = client.GetState(effectiveDate);
            // The state comes from the client at the effective date, and the three-argument
            // overload returns null if that state is null.
            return CreateNewSOF(client, state, !signDate.HasValue ? effectiveDate : signDate.Value.Date);
        }

        public override List<ILocalClient> LoadFullClients(List<int> clientIds)
        {
            // Loads the clients for the given ids and exposes them through the ILocalClient
            // interface.
            return Client.GetList(clientIds, false).Cast<ILocalClient>().ToList();
        }
        
        public override IReport GetReport(List<SOFModel> sofList, bool single)
        {
            // Passes the list and the single flag straight to a new SOFReport.
            return new SOFReport(sofList, single);
        }
    }
}
