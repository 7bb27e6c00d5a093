-- Login for the program and tests (CONTRACT.md). Load first, as root, then the db/<database>.sql files.
create user if not exists 'evnenia'@'127.0.0.1' identified by 'evnenia';
grant all privileges on *.* to 'evnenia'@'127.0.0.1';
flush privileges;
