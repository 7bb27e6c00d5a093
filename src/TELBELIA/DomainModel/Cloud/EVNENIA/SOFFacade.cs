/*
 * Builds SOF records for clients and stores each one as a cloud data form whose "data" field holds
 * the record as JSON. The form definition with code "SOF" and its "data" field definition are
 * looked up once and cached in static fields. CreateNewSOF fills a record from the client's state
 * on a date, the current company and the current user. CreateFormList saves a form and then its
 * field inside one transaction, and UpdateForm rewrites the JSON of an existing form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TELBELIA.Persistence.Facade.Cloud.Common;
using TELBELIA.DomainModel.Cloud.Common;
using TELBELIA.DomainModel.Billing;

namespace TELBELIA.DomainModel.Cloud.EVNENIA
{
    public class SOFFacade
    {
        public static string DefaultReason = "No public transportation is coming to Adult Care Center";
        private static DataFormDefinition formDefinition_ = null;
        private static DataFormFieldDefinition fieldDefinition_ = null;

        /// <summary>
        /// Read from the cloud connection on first use, not from any caller's connection. Single
        /// throws when no SOF definition exists or when more than one does.
        /// </summary>
        public static DataFormDefinition FormDefinition
        {
            get
            {
                if (formDefinition_ == null)
                {
                    var dataFormDefinition = DataFormDefinitionFacade.Instance.Query.Where(x => x.FormCode == "SOF");
                    formDefinition_ = DataFormDefinitionFacade.Instance.List(Environment.ConnectToCloud, dataFormDefinition).Single();
                }
                return formDefinition_;
            }
        }
        /// <summary>
        /// Depends on FormDefinition. Throws unless exactly one field of that form has the code
        /// "data".
        /// </summary>
        public static DataFormFieldDefinition FieldDefinition
        {
            get
            {
                if (fieldDefinition_ == null)
                {
                    var fieldDefinition = DataFormFieldDefinitionFacade.Instance.Query.Where(x => x.DataFormDefinitionId == FormDefinition.DataFormDefinitionId);
                    var list = DataFormFieldDefinitionFacade.Instance.List(Environment.ConnectToCloud, fieldDefinition);
                    fieldDefinition_ = list.Single(s => s.Code == "data");
                }
                return fieldDefinition_;
            }
        }
        /// <summary>
        /// If the form has no field of the data definition, nothing is written and no error is
        /// raised. Otherwise the field and the form's update stamp are saved in one transaction.
        /// </summary>
        public static void UpdateForm(IDbConnection conn, int formId, SOF sof)
        {
            var form = DataFormFacade.GetById(conn, formId);
            var fieldQuery = DataFormFieldFacade.Instance.Query.Where(x => x.DataFormId == formId);
            var field = DataFormFieldFacade.Instance.List(conn, fieldQuery).FirstOrDefault(x => x.DataFormFieldDefinitionId == FieldDefinition.DataFormFieldDefinitionId);

            if (field != null)
            {
                field.Value = sof.ToJSon();
                form.DateUpdate = DateTime.Now;
                form.UserUpdate = CMN.User.Current.Name;
                var process = new DBMapper.Service.TransactorWC.InTranProcess((c, t) =>
                {
                    DataFormFieldFacade.Instance.Save(c, t, field);
                    DataFormFacade.Instance.Save(c, t, form);
                });
                DBMapper.Service.TransactorWC.Run(conn, process);
            }
        }

        public static void CreateFormList(IDbConnection conn, List<SOF> list)
        {
            // All forms in the list share one transaction.
            var process = new DBMapper.Service.TransactorWC.InTranProcess((c, t) =>
            {
                foreach (var sof in list)
                {
                    var form = new DataForm()
                    {
                        DataFormDefinitionId = FormDefinition.DataFormDefinitionId,
                        DateCreate = DateTime.Now,
                        UserCreate = CMN.User.Current.Name,
                        DateUpdate = DateTime.Now,
                        UserUpdate = CMN.User.Current.Name,
                        EffectiveDate = sof.DateSigned,
                        ClientId = sof.RemoteId,
                        IsActive = true
                    };
                    var field = new DataFormField()
                    {
                        DataFormFieldDefinitionId = FieldDefinition.DataFormFieldDefinitionId,
                        Value = sof.ToJSon()
                    };
                    DataFormFacade.Instance.Save(c,t, form);
                    // The field is linked through the id the form has after its save, so the form
                    // must be saved before the field.
                    field.DataFormId = form.DataFormId;
                    DataFormFieldFacade.Instance.Save(c, t, field);
                }
            });
            DBMapper.Service.TransactorWC.Run(conn, process);
        }

        public static void CreateForm(IDbConnection conn, SOF sof)
        {
            CreateFormList(conn, new List<SOF>() { sof });
        }

        public static SOF CreateNewSOF(Client client, DateTime effectiveDate)
        {
            // Returns null when there is no client, no remote id, or no client state on the
            // effective date.
            if (client == null || client.RemoteId == null)
                return null;
            var state = client.GetState(effectiveDate);
            if (state == null)
                return null;

            var sof = new SOF()
            {
                RemoteId = client.RemoteId.Value,
                ClientName = client.LastName + ", " + client.FirstMidName,
                ManagerName = Company.Current.TransportManager != null && Company.Current.TransportManager.Length > 0 ? Company.Current.TransportManager : CMN.User.Current.Name,
                ManagerPhone = Company.Current.Phone,
                ManagerFax = Company.Current.Fax,
                Email = Company.Current.EMail,
                ScheduleDate = client.GetScheduleFromDate(state).Date,
                DateSigned = effectiveDate,
                Location = SOFLocation.Locations.FirstOrDefault(l => l.Facility == Company.Current.Facility),
                Comment = "This is an updated SOF.",
                ClientPhone1 = client.Phone1,
                ClientPhone2 = client.Phone2,
                ClientMedicaid = client.Medicaid,
                ClientBirthday = client.BirthDate,
                ClientSex = client.SexId == 1 ? "M" : "F",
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
                Mobility = SOFMobilityType.Ambulatory,
                RoundTrip = true,
                Type = SOFType.SchedChange,
                UsePublic = false,
                WhyNotUsePublic = DefaultReason,
                TransportProvider = client.TransportProvider
            };

            var schedule = state.Schedule;
            if (schedule != null) {
                // i runs 0 to 6 and is cast to DayOfWeek, so 0 is Sunday.
                for (var i = 0; i < 7; i++) {
                    var wp = schedule.WeekPlan(i).Trim();
                    // Only a single-character plan code after trimming makes a visit day. Days
                    // with the same code share one shift. For example, if Monday and Wednesday
                    // both have "A", Monday creates shift A and Wednesday is added to it.
                    if (wp.Length == 1) {
                        var times = Versions.Current.VisitTimes(wp, state);
                        SOFShift shift = sof.Shifts == null ? null : sof.Shifts.FirstOrDefault(s => s.Shift == wp);

                        if (shift == null) {
                            // times[0] is the appointment time and times[1] the return time. An
                            // appointment at 9:30 and a return at 15:00 give Breakfast true,
                            // because 9 ≤ 10, and Supper false, because 15 < 17.
                            shift = new SOFShift() { Shift = wp, Breakfast = times[0].Hours <= 10, Supper = times[1].Hours >= 17, Apointment = times[0], Return = times[1] };
                            sof.Shifts.Add(shift);
                        }
                        shift.WeekDays.Add((DayOfWeek)i);
                        // Runs again each time a day is added, so the shift's first visit day is
                        // set from its full set of weekdays so far.
                        shift.DefaultFirstVisitDay(sof.DateSigned, sof.ScheduleDate);
                    }
                }
            }

            return sof;
        }

        public static List<SOF> CreateNewSOFList(List<int> clientIds, DateTime effectiveDate)
        {
            var clients = Client.GetList(clientIds, false);

            // Clients that CreateNewSOF rejects are dropped, so the result can be shorter than
            // clientIds.
            return clients.Select(c => CreateNewSOF(c, effectiveDate)).Where(x => x != null).ToList();
        }
    }
}
