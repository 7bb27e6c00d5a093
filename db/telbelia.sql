create database if not exists telbelia; use telbelia;

-- Narratives.cs (SpecMark.LoadAll)
create table if not exists specialmarks (
  id int unsigned auto_increment primary key,
  name varchar(255)
);
