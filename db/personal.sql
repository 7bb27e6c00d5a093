create database if not exists personal; use personal;

-- EVNENIA/DailyEmployee.cs
create table if not exists employees (
  id int unsigned auto_increment primary key,
  ssn varchar(16), lastname varchar(255), firstname varchar(255)
);

-- EVNENIA/DailyEmployee.cs (department 1 = day care)
create table if not exists dep_enroll (
  id int unsigned auto_increment primary key,
  employee int unsigned, date date, dateto date, department int unsigned, title varchar(255)
);
