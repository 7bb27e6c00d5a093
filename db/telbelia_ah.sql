create database if not exists telbelia_ah; use telbelia_ah;

-- CMN.User (CONTRACT.md); roles: comma separated super, nurse, clientadmin, admin
create table if not exists users (
  id int unsigned auto_increment primary key,
  login varchar(64), name varchar(255), email varchar(255), initials varchar(16),
  roles varchar(255), developer tinyint unsigned default 0,
  unique key (login)
);
-- the login that src/App.config names
insert ignore into users(login, name, initials, roles) values('admin', 'Administrator', 'AD', 'super,admin,nurse,clientadmin');

-- Client (all reports and forms); Reports/Reports.cs, ClientsByDoctor.cs, ClientsByLocation.cs, DischargeReport.cs, EnrollReport.cs
create table if not exists clients (
  id int unsigned auto_increment primary key,
  lastname varchar(255), firstname varchar(255), MidName varchar(255),
  medicaid varchar(32), Medicare varchar(32), SSN varchar(16), PrivateInsurance varchar(255),
  MedicaidA tinyint unsigned default 0, MedicaidB tinyint unsigned default 0,
  MedicaidC tinyint unsigned default 0, MedicaidD tinyint unsigned default 0,
  PrivatePay tinyint unsigned default 0, Indigent tinyint unsigned default 0,
  DBirth date, RealBirthday date, Sex int unsigned, Marital int unsigned, Race int unsigned,
  Address varchar(255), Room varchar(32), City varchar(255), State varchar(32), Zip varchar(16), County int unsigned,
  r_address varchar(255), r_room varchar(32), r_city varchar(255), r_state varchar(32), r_zip varchar(16), r_county int unsigned,
  mapaddress varchar(255),
  Phone1 varchar(32), PhoneExt1 varchar(16), Phone2 varchar(32), PhoneExt2 varchar(16),
  EmName1 varchar(255), EmPhone1H varchar(32), EmPhone1C varchar(32),
  Doctor int unsigned, Nurse int unsigned, Nurse1 int unsigned, CaseManager int unsigned, Pharmacy int unsigned,
  location int unsigned, GroupId int unsigned, Transport int unsigned,
  TransportProvider varchar(255), TransportationMemberId varchar(64),
  allergies text, AdvanceDirectives varchar(255), LivingWill varchar(255), admission varchar(13),
  DReferral date, DContact date, DSOF date, xray date, remoteId int
);

-- CMN.Operation: ClientState.cs, ClientICD.cs, OldClientICDService.cs, MemberVersion.cs, DayCareWeekSchedule.cs, DischargeReport.cs, EnrollReport.cs, SVVisitEntryForm.cs
create table if not exists operations (
  id int unsigned auto_increment primary key,
  client int unsigned, oper int unsigned, date date, realdate date,
  program int unsigned, level int unsigned, evnenialevel int unsigned,
  data text, comment text, sort int unsigned default 0
);

-- DayCareWeekSchedule.cs (weekPlan/pss keep 7 characters, so varchar: char drops trailing blanks)
create table if not exists schedule_daycare_week (
  id int unsigned auto_increment primary key,
  operation int unsigned, weekDaysMin int unsigned, weekDaysMax int unsigned, monthDaysMax int unsigned,
  sundayUse int unsigned, saturdayUse int unsigned, weekPlan varchar(7), pss varchar(7), text varchar(255)
);

-- CCP.cs, DayCare/CCPForm.cs, Reports/CCPReport.cs
create table if not exists client_ccp (
  id int unsigned auto_increment primary key,
  client int unsigned, oper int unsigned, dTo date,
  a1 text, a2 text, a3 text, r1 text, r2 text, r3 text, discharge text,
  checks varchar(32), type int unsigned
);

-- ClientICD.cs
create table if not exists client_codes (
  id int unsigned auto_increment primary key,
  oper int unsigned, sort int unsigned, client int unsigned, code varchar(16), billing tinyint unsigned default 0
);

-- ClientICD.cs (ICDCode.LoadCodes keys by code)
create table if not exists icd9 (
  id int unsigned auto_increment primary key,
  code varchar(16), description varchar(255),
  unique key (code)
);

-- Visit.cs, EVNENIA/Visit.cs, DayCare/MSRFForm.cs, Reports/AppointmentReport.cs, DriverMonthlyReport.cs
-- (date is a day: EVNENIA/Visit.cs compares date <= day and DriverMonthlyReport groups by it)
create table if not exists client_visits (
  id int unsigned auto_increment primary key,
  date date, client int unsigned, shift varchar(16), status int unsigned default 0,
  driver int unsigned, driversign1 tinyint unsigned, driversign2 tinyint unsigned, menu varchar(255),
  absentMIF int unsigned, absentCCNF int unsigned, cancelComment varchar(255)
);

-- APRRecord (Visit.cs)
create table if not exists apr_records (
  id int unsigned auto_increment primary key,
  visit int unsigned, apr int unsigned, user int unsigned, date datetime
);

-- CustomVisit.cs
create table if not exists visits_custom (
  id int unsigned auto_increment primary key,
  client int unsigned, date date, userId int unsigned
);

-- PrintRecord.cs, MIFReport.cs, CCNFReport.cs (insert leaves out date)
create table if not exists print_records (
  id int unsigned auto_increment primary key,
  type varchar(16), printId int unsigned, printCode varchar(64), userId int unsigned,
  date datetime default current_timestamp
);

-- MIF: MIFReport.cs, LettersListForm.cs, DayCare/MSRFForm.cs (checks: one character per CCheck(0..8))
create table if not exists mif (
  id int unsigned auto_increment primary key,
  client int unsigned, date date,
  direction int unsigned, type int unsigned, resp int unsigned, serviceType int unsigned,
  provider varchar(255), member varchar(255), medicaid varchar(32), cmname varchar(255),
  i_offered int unsigned, i_no_reason varchar(255), i_yes_date date, i_yes_units varchar(255),
  c_text text, c_date date, d_text text, d_date date, comment text, checks varchar(16)
);

-- CCNF: CCNFReport.cs, LettersListForm.cs (checks: one character per CCheck(0..8))
create table if not exists ccnf (
  id int unsigned auto_increment primary key,
  client int unsigned, date date, type int unsigned, serviceType int unsigned,
  sTo varchar(255), sFrom varchar(255), clientName varchar(255), clientPhone varchar(32),
  clientAddress varchar(255), room varchar(32), city varchar(255), state varchar(32), zip varchar(16),
  county varchar(255), newAddress int unsigned, casemanager varchar(255),
  i_offered int unsigned, i_date date, i_accepted int unsigned, i_yes_date date,
  i_no_reason varchar(255), i_yes_units varchar(255),
  yes_date date, no_reason varchar(255), yes_units varchar(255),
  c_date date, c_text text, d_sent date, d_date date, d_text text,
  ask12 int unsigned, reason12 text, cc_text text, comment text, checks varchar(16)
);

-- MSRF notes n1..n9: DayCare/MSRFForm.cs, Reports/CareMSRFReport.cs, Reports/ClientsEligibility.cs
create table if not exists msrf (
  id int unsigned auto_increment primary key,
  client int unsigned, year int unsigned, month int unsigned, code varchar(8),
  date date, comment text, user int unsigned,
  tt varchar(16), bp varchar(16), hr varchar(16), rr varchar(16), bg varchar(16), psox varchar(16), bw varchar(16),
  ff tinyint unsigned default 0
);

-- SVVisit.cs, DayCare/SVVisitEntryForm.cs, Reports/SVVisitReport.cs, Reports/AppointmentReport.cs, MSRFSpec.cs
create table if not exists sv_visits (
  id int unsigned auto_increment primary key,
  date date, client int unsigned, isPSS tinyint unsigned default 0,
  userrecord int unsigned, daterecord datetime, nurse int unsigned,
  pssSchedule varchar(16), pssSaturdays int unsigned,
  general int unsigned, activityLevel int unsigned, assistanceNeeded int unsigned,
  vital1 varchar(32), vital2 varchar(32), vital3 varchar(32), vital4 varchar(32),
  vital5 varchar(32), vital6 varchar(32), vital7 varchar(32),
  comments text, signature varchar(255), signDate date, datePCP date, dateSV date
);

-- SVVisit.DField (SVVisit.cs, Care/CareRecordForm.cs)
create table if not exists sv_visits_d (
  id int unsigned auto_increment primary key,
  visit int unsigned, member varchar(64), value int unsigned
);

-- SVVisit.SField (SVVisit.cs)
create table if not exists sv_visits_s (
  id int unsigned auto_increment primary key,
  visit int unsigned, member varchar(64), value text
);

-- ServicePlan (ServicePlanManager.cs, enddate) and SPlan (SPlan.cs, dateto): ServicePlanForm.cs, Reports/ServicePlanReport.cs
create table if not exists client_sp (
  id int unsigned auto_increment primary key,
  client int unsigned, date date, enddate date, dateto date,
  pcp varchar(255), smi text, symp text, userrecord int unsigned, daterecord datetime
);

-- DataRecord.cs via CCPRecordManager (ServicePlanManager.cs); owner = client_sp.id
create table if not exists client_sp_records (
  id int unsigned auto_increment primary key,
  owner int unsigned, code varchar(64), text text, sort int unsigned
);

-- Care/CareSchedule.cs; plan = client_sp.id
create table if not exists care_schedule (
  id int unsigned auto_increment primary key,
  plan int unsigned, type int unsigned, schedule varchar(8)
);

-- Care/CareType.cs
create table if not exists care_types (
  id int unsigned auto_increment primary key,
  parent int unsigned default 0, sort int, name varchar(255), comment varchar(255), code varchar(32),
  schedule varchar(16), apr varchar(32), sv varchar(64), msrf varchar(32), csp varchar(16)
);
-- Fixed care types: CareType.IDs, the LANVONIXVersion *Item()/ReportCareItems() ids, diets 1003-1007 (MSRFSpec),
-- group 900 rows found by sv (CareRecordForm); apr/msrf non-empty = row of that grid
insert ignore into care_types(id, parent, sort, name, apr, sv, msrf) values
  (1200, 0, 1, 'Activities', 'Y', '', ''), (300, 0, 2, 'Ambulation', 'Y', '', 'Y'), (500, 0, 3, 'Nutrition and monitoring', 'Y', '', 'Y'),
  (700, 0, 4, 'Housekeeping', '', '', ''), (900, 0, 5, 'Staff notification', 'Y', '', 'Y'), (1000, 0, 6, 'Meals', 'Y', '', 'Y'),
  (823, 500, 1, 'Eating', 'Y', '', 'Y'), (816, 500, 2, 'Foot observation', '', '', 'Y'), (834, 500, 3, 'Record weight', '', '', 'Y'),
  (1228, 500, 4, 'Pulse oximetry', '', '', 'Y'), (1231, 500, 5, 'Condition observation', '', '', 'Y'),
  (1232, 500, 6, 'Skin observation', '', '', 'Y'), (1233, 500, 7, 'Foot changes observation', '', '', 'Y'),
  (901, 900, 1, 'Skin integrity changed', '', 'c13_skin', ''), (902, 900, 2, 'Medication regimen changed', '', 'c13_m_reg', ''),
  (903, 900, 3, 'Diagnosis changed', '', 'diag', ''), (1001, 1000, 1, 'Meal on site', 'Y', '', 'Y'), (1002, 1000, 2, 'Snack', 'Y', '', 'Y'),
  (1003, 1000, 3, 'Diabetic diet', '', 'diet_1', 'Y'), (1004, 1000, 4, 'Low sodium diet', '', 'diet_2', 'Y'),
  (1005, 1000, 5, 'Low fat / low cholesterol diet', '', 'diet_3', 'Y'), (1006, 1000, 6, 'Renal diet', '', 'diet_4', 'Y'),
  (1007, 1000, 7, 'Regular diet', '', 'diet_5', 'Y');

-- Care/CareRecord.cs, Care/CareRecordForm.cs (ugroup 1 Medical, 2 APR)
create table if not exists care_items (
  id int unsigned auto_increment primary key,
  client int unsigned, type int unsigned, date date, status varchar(1),
  userrec int unsigned, daterec datetime, ugroup int unsigned
);

-- Narratives.cs (APRMonthly), Care/CareRecordForm.cs
create table if not exists apr_monthly (
  id int unsigned auto_increment primary key,
  client int unsigned, year int unsigned, month int unsigned, comment text,
  maintained tinyint unsigned default 0, improved tinyint unsigned default 0, declined tinyint unsigned default 0,
  user int unsigned, date datetime
);

-- MemberVersion.cs
create table if not exists member_versions (
  id int unsigned auto_increment primary key,
  client int unsigned, year int unsigned, date date, code varchar(16), text varchar(255)
);

-- MedProfile.cs
create table if not exists client_medication (
  id int unsigned auto_increment primary key,
  client int unsigned, date date, daterecord datetime, userrecord int unsigned
);

-- MedicationRecord.cs; owner = client_medication.id
create table if not exists client_medication_records (
  id int unsigned auto_increment primary key,
  owner int unsigned, name varchar(255), dose varchar(255), route varchar(255), comment varchar(255),
  control tinyint unsigned default 0
);

-- TBTest.cs
create table if not exists tb_tests (
  id int unsigned auto_increment primary key,
  client int unsigned, date date, xray tinyint unsigned default 0, result tinyint unsigned default 0
);

-- EmergencyRoom.cs
create table if not exists emergency_rooms (
  id int unsigned auto_increment primary key,
  client int unsigned, date date, hospital varchar(255), notes text
);

-- EVNENIA/DailyEmployee.cs, DailyEmployeesForm.cs (title/lastname/firstname come with the loaded rows)
create table if not exists daily_employees (
  id int unsigned auto_increment primary key,
  ssn varchar(16), date date, title varchar(255), lastname varchar(255), firstname varchar(255)
);

-- EVNENIA/Chart/ChartTypeModel.cs (ids 35 MedicaidEligibility, 38 ClientPicture)
create table if not exists evnenia_chart_types (
  id int unsigned auto_increment primary key,
  title varchar(255)
);

-- SettingValue.cs, DayCare/MSRFForm.cs, Care/CareRecordForm.cs ("criticalcodes")
create table if not exists settings (
  id int unsigned auto_increment primary key,
  code varchar(64), value text,
  unique key (code)
);

-- DataModel/Comment.cs, UI/CommentsForm.cs (type = Comment.Type)
create table if not exists comments (
  id int unsigned auto_increment primary key,
  text text, type int, gr int
);

-- Nurse.cs
create table if not exists nurse (
  id int unsigned auto_increment primary key,
  name varchar(255), userId int unsigned
);

-- Doctor.cs (via LocalCloud.BCS.SelectQuery("doctors"))
create table if not exists doctors (
  id int unsigned auto_increment primary key,
  name varchar(255), phone varchar(32), fax varchar(32), phoneext varchar(16), faxext varchar(16),
  upin varchar(32), address varchar(255)
);

-- Narratives.cs (CaseManager)
create table if not exists casemanagers (
  id int unsigned auto_increment primary key,
  name varchar(255), phone varchar(32), fax varchar(32), phoneext varchar(16), faxext varchar(16)
);

-- Pharmacy (Reports/MedProfileReport1.cs)
create table if not exists pharmacy (
  id int unsigned auto_increment primary key,
  name varchar(255), phone varchar(32)
);

-- Driver.cs, Reports/DriverMonthlyReport.cs
create table if not exists drivers (
  id int unsigned auto_increment primary key,
  name varchar(255), initials varchar(16), code varchar(16)
);

-- Narratives.cs (CancelReason)
create table if not exists cancel_reasons (
  id int unsigned auto_increment primary key,
  code varchar(16), name varchar(255), mcode int
);

-- Common.Letter, Reports/TripCancellationReport.cs (leg: A, B or RT; reason: transport_cancel_reasons.id)
create table if not exists transport_letters (
  id int unsigned auto_increment primary key,
  client int unsigned, date date, confirmation1 varchar(64), leg varchar(8), reason int unsigned
);

-- Narratives.cs (TransportCancelReason)
create table if not exists transport_cancel_reasons (
  id int unsigned auto_increment primary key,
  code varchar(16), name varchar(255)
);

-- MSRFType.cs
create table if not exists msrf_types (
  id int unsigned auto_increment primary key,
  `group` int unsigned, name varchar(255)
);

-- Narratives.cs (APRType)
create table if not exists apr_types (
  id int unsigned auto_increment primary key,
  `group` int unsigned, name varchar(255)
);

-- Narratives.cs (SpecMark)
create table if not exists specialmarks (
  id int unsigned auto_increment primary key,
  name varchar(255)
);

-- Hospital.cs
create table if not exists hospital (
  id int unsigned auto_increment primary key,
  name varchar(255)
);

-- stubs/CloudServices.cs: the stand-in's data for the cloud client services. The hospitals a client
-- prefers (n 1 and 2, hospital = hospital.id) and the emergency contacts after the one in clients (n 2)
create table if not exists client_hospitals (
  id int unsigned auto_increment primary key,
  client int unsigned, n int unsigned, hospital int unsigned
);
create table if not exists client_contacts (
  id int unsigned auto_increment primary key,
  client int unsigned, n int unsigned, name varchar(255), homephone varchar(32), workphone varchar(32),
  address varchar(255), relation varchar(255)
);

-- Company.cs (County, via LocalCloud.BCS.SelectQuery("county"))
create table if not exists county (
  id int unsigned auto_increment primary key,
  name varchar(255)
);

-- Marital.cs (via LocalCloud.BCS.SelectQuery("marital"))
-- Client.RaceName / RaceShortName
create table if not exists race (
  id int unsigned auto_increment primary key,
  name varchar(255), short varchar(8)
);
insert ignore into race(id, name, short) values(1, 'Hispanic', 'H'), (2, 'Asian', 'A'), (3, 'White', 'W'),
  (4, 'Black', 'B'), (5, 'American Indian', 'AI');

create table if not exists marital (
  id int unsigned auto_increment primary key,
  name varchar(255)
);

-- Company.cs (Group)
create table if not exists `groups` (
  id int unsigned auto_increment primary key,
  name varchar(255)
);

-- EVNENIA/ReportRunner.cs (location filter of ClientsByLocation; clients.location)
create table if not exists locations (id int unsigned auto_increment primary key, name varchar(255));

-- Tab.cs (Transport)
create table if not exists transport (
  id int unsigned auto_increment primary key,
  name varchar(255)
);

-- Narratives.cs (APRMonthly.Create): returns the new id as a one-row result
drop procedure if exists apr_monthly_createnew;
drop procedure if exists apr_monthly_update;
delimiter //
create procedure apr_monthly_createnew(in client int unsigned, in year int unsigned, in month int unsigned,
  in comment text, in maintained tinyint unsigned, in improved tinyint unsigned, in declined tinyint unsigned,
  in user int unsigned, in d datetime)
begin
  insert into apr_monthly(client, year, month, comment, maintained, improved, declined, user, date)
    values(client, year, month, comment, maintained, improved, declined, user, d);
  select last_insert_id() as id;
end//
-- Narratives.cs (APRMonthly.Update); columns are qualified, parameters share their names
create procedure apr_monthly_update(in comment text, in maintained tinyint unsigned, in improved tinyint unsigned,
  in declined tinyint unsigned, in user int unsigned, in id int unsigned, in d datetime)
begin
  update apr_monthly a set a.comment = comment, a.maintained = maintained, a.improved = improved,
    a.declined = declined, a.user = user, a.date = d
    where a.id = id;
end//
delimiter ;
