create database if not exists telbelia_local; use telbelia_local;

-- EVNENIA/Chart/ChartTypeModel.cs, EVNENIA/Chart/ClientChart.cs
create table if not exists commonclient (
  id int unsigned auto_increment primary key,
  medicaid varchar(32), eligibilitydate date
);
