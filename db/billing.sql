create database if not exists billing; use billing;

-- CALSAVIA/Eligibility.cs, Reports/ClientsEligibility.cs
create table if not exists eligibility (
  id int unsigned auto_increment primary key,
  member varchar(32), dob date, lastname varchar(255), firstname varchar(255), middle varchar(255),
  address1 varchar(255), address2 varchar(255), city varchar(255), state varchar(32), zip varchar(16),
  eligible tinyint unsigned default 0, provider_name varchar(255),
  date datetime default current_timestamp
);

-- MapDistance.cs (Load throws on a repeated address pair)
create table if not exists distances (
  id int unsigned auto_increment primary key,
  address1 varchar(255), address2 varchar(255), info varchar(255),
  alt1 varchar(255), alt2 varchar(255), alt3 varchar(255),
  unique key (address1, address2)
);

-- Billing.MedicaidProvider (DBId = id = operations.program; type = MedicaidProviderType name)
create table if not exists medicaid_providers (
  id int unsigned auto_increment primary key,
  name varchar(255), alias varchar(255), type varchar(32)
);
insert ignore into medicaid_providers(id, name, alias, type) values(1, 'CCSP', 'CCSP', 'CCSP'),
  (2, 'SOURCE', 'SOURCE', 'SOURCE'), (3, 'Private pay', 'Private', 'Private');
