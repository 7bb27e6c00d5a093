#!/bin/bash
# Starts a MariaDB server on 127.0.0.1:3306 (unless one already answers there) and creates the
# program's databases from db/*.sql, with the login evnenia/evnenia that src/App.config names.
set -e
cd "$(dirname "$0")"
DATA=${EVNENIA_DB_DIR:-/tmp/evnenia-db}
SOCK=$DATA/sock
if ! mysqladmin --protocol=tcp -h 127.0.0.1 -P 3306 -u root ping >/dev/null 2>&1 &&
   ! mysqladmin --socket=$SOCK ping >/dev/null 2>&1; then
    if [ ! -d $DATA/data/mysql ]; then
        mkdir -p $DATA/data
        mysql_install_db --user=root --datadir=$DATA/data >/dev/null
    fi
    (mariadbd --user=root --datadir=$DATA/data --socket=$SOCK --port=3306 \
        --bind-address=127.0.0.1 >$DATA/server.log 2>&1 &)
    for i in $(seq 60); do
        mysqladmin --socket=$SOCK ping >/dev/null 2>&1 && break
        sleep 1
    done
fi
if [ -S $SOCK ]; then MYSQL="mysql --socket=$SOCK -u root"; else MYSQL="mysql -u root"; fi
for f in setup.sql $(ls *.sql | grep -v '^setup.sql$'); do
    $MYSQL < $f
done
echo "databases created"
