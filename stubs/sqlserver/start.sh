#!/usr/bin/env bash
# Stand-in for SQL Server (not the real server): starts PostgreSQL (Debian package `postgresql`) with the
# role of appsettings.json and two databases, the site's (Database) and the tests' (Database_tests, made anew), or
# those named as arguments, then the TDS listener in the background, waits until it accepts connections, and loads
# 005's schema and seed into each through it (load-schema.csx). Run as root: bash stubs/sqlserver/start.sh [database ...]
set -euo pipefail
cd "$(dirname "$0")"
setting() { sed -n "s/^ *\"$1\": *\"\{0,1\}\([^\",]*\).*/\1/p" appsettings.json; }
part() { setting Postgres | tr ';' '\n' | sed -n "s/^$1=//p"; }
PORT=$(setting Port); DB=$(setting Database); ROLE=$(part Username); ROLE_PASSWORD=$(part Password); PG_PORT=$(part Port)

VERSION=$(ls /usr/lib/postgresql | sort -n | tail -1)
[ -d "/etc/postgresql/$VERSION/main" ] || pg_createcluster -p "$PG_PORT" "$VERSION" main
pg_ctlcluster "$VERSION" main status >/dev/null 2>&1 || pg_ctlcluster "$VERSION" main start
psql_su() { (cd / && su postgres -c "PGOPTIONS='-c client_min_messages=warning' psql -v ON_ERROR_STOP=1 -q -tA -p $PG_PORT $*"); }
[ "$(psql_su "-c \"SELECT 1 FROM pg_roles WHERE rolname = '$ROLE'\"")" = 1 ] || psql_su "-c \"CREATE ROLE $ROLE LOGIN PASSWORD '$ROLE_PASSWORD'\""
# the tests' database is made anew at each start, so every test run begins from the schema and seed alone
[ $# -gt 0 ] && DATABASES="$*" || { DATABASES="$DB ${DB}_tests"; psql_su "-c \"DROP DATABASE IF EXISTS ${DB}_tests WITH (FORCE)\""; }
for DB in $DATABASES; do
  [ "$(psql_su "-c \"SELECT 1 FROM pg_database WHERE datname = '$DB'\"")" = 1 ] || psql_su "-c \"CREATE DATABASE $DB OWNER $ROLE\""
  psql_su "-d $DB" < compat.sql >/dev/null
  psql_su "-d $DB -c \"ALTER SCHEMA dbo OWNER TO $ROLE; GRANT USAGE ON SCHEMA sys TO $ROLE; GRANT SELECT ON ALL TABLES IN SCHEMA sys TO $ROLE; ALTER DATABASE $DB SET search_path TO dbo, public\"" >/dev/null
done

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; }
if ! listening; then
  dotnet build SqlServerStandIn.csproj -c Release -nologo -v q
  nohup dotnet bin/Release/SqlServerStandIn.dll > /tmp/sqlserver-standin.log 2>&1 &
  for _ in $(seq 60); do listening && break; sleep 1; done
fi
listening || { cat /tmp/sqlserver-standin.log; exit 1; }
# 005's schema and the first site's seed, through the listener (tables and rows already there are kept)
for DB in $DATABASES; do
  STANDIN_SQL="Server=127.0.0.1,$PORT;Database=$DB;User Id=$(setting Login);Password=$(setting Password);Encrypt=false" csharp -r:System.Data load-schema.csx
  echo "SQL Server stand-in on 127.0.0.1,$PORT (PostgreSQL database $DB)"
done
