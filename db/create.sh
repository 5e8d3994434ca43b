#!/usr/bin/env bash
# Starts the local Firebird server when nothing listens on localhost:3050, then creates the
# Apollo demo database afresh: the login user of Apollo_Sample.Cfg, the schema and the demo data.
# With --keep an existing database is left as it is.
set -e
here=$(cd "$(dirname "$0")" && pwd)
DB=/var/lib/firebird/3.0/data/apollo.fdb
DBUSER=APOLLO
DBPWD=apollo
. /etc/firebird/3.0/SYSDBA.password

if ! (exec 3<>/dev/tcp/127.0.0.1/3050) 2>/dev/null; then
  /usr/sbin/firebird > /dev/null 2>&1 &
  for i in $(seq 1 30); do
    (exec 3<>/dev/tcp/127.0.0.1/3050) 2>/dev/null && break
    sleep 1
  done
fi

[ "${1:-}" = "--keep" ] && [ -f "$DB" ] && exit 0
rm -f "$DB"
# The login user is made through a scratch database, then owns the demo database it creates.
isql-fb -q -user SYSDBA -password "$ISC_PASSWORD" <<SQL
CREATE DATABASE 'localhost:$DB';
CREATE OR ALTER USER $DBUSER PASSWORD '$DBPWD';
GRANT CREATE DATABASE TO USER $DBUSER;
COMMIT;
DROP DATABASE;
SQL
isql-fb -q -user $DBUSER -password $DBPWD <<SQL
CREATE DATABASE 'localhost:$DB' DEFAULT CHARACTER SET NONE;
COMMIT;
SQL
isql-fb -q -bail -user $DBUSER -password $DBPWD "localhost:$DB" -i "$here/schema.sql"
isql-fb -q -bail -user $DBUSER -password $DBPWD "localhost:$DB" -i "$here/demo.sql"
echo "Database $DB ready."
