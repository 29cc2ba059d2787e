-- Stand-in for SQL Server (not the real server): what T-SQL needs in the PostgreSQL database that
-- stands in for a SQL Server database. Run by start.sh as the PostgreSQL superuser; safe to run again.
CREATE SCHEMA IF NOT EXISTS dbo;
CREATE SCHEMA IF NOT EXISTS sys;

-- string + string
CREATE OR REPLACE FUNCTION tsql_concat(text, text) RETURNS text AS 'SELECT $1 || $2' LANGUAGE sql IMMUTABLE STRICT;
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'text'::regtype) THEN
    CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = tsql_concat);
  END IF;
END $$;

-- bit columns are boolean: compare them with 0/1 and store 0/1 in them
CREATE OR REPLACE FUNCTION tsql_bool_eq(boolean, integer) RETURNS boolean AS 'SELECT $1 = ($2 <> 0)' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION tsql_bool_ne(boolean, integer) RETURNS boolean AS 'SELECT $1 <> ($2 <> 0)' LANGUAGE sql IMMUTABLE;
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '=' AND oprleft = 'boolean'::regtype AND oprright = 'integer'::regtype) THEN
    CREATE OPERATOR = (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = tsql_bool_eq, NEGATOR = <>);
    CREATE OPERATOR <> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = tsql_bool_ne, NEGATOR = =);
  END IF;
END $$;
UPDATE pg_cast SET castcontext = 'a' WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype;

-- functions
CREATE OR REPLACE FUNCTION len(text) RETURNS integer AS 'SELECT length(rtrim($1))' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION charindex(text, text, integer DEFAULT 1) RETURNS integer
  AS 'SELECT CASE WHEN strpos(substr($2, greatest($3, 1)), $1) = 0 THEN 0 ELSE strpos(substr($2, greatest($3, 1)), $1) + greatest($3, 1) - 1 END' LANGUAGE sql IMMUTABLE;
-- FORMAT(number, '#,##0[.00]', culture): .NET-style groups and decimals; it/de/es/pt/nl swap the separators
CREATE OR REPLACE FUNCTION format(numeric, text, text DEFAULT 'en-us') RETURNS text AS $$
  SELECT CASE WHEN lower(left($3, 2)) IN ('it', 'de', 'es', 'pt', 'nl') THEN translate(s, ',.', '.,') ELSE s END
  FROM (SELECT to_char($1, 'FM' || CASE WHEN position(',' IN $2) > 0 THEN '999,999,999,999,990' ELSE '9999999999999990' END
    || CASE WHEN position('.' IN $2) > 0 THEN '.' || repeat('0', length(substr($2, position('.' IN $2) + 1))) ELSE '' END) AS s) AS f
$$ LANGUAGE sql IMMUTABLE;
-- FORMAT(date, '.NET custom pattern', culture): dd, MM, yyyy, yy, HH, hh, mm, ss and the separators as written
CREATE OR REPLACE FUNCTION format(timestamp, text, text DEFAULT 'en-us') RETURNS text AS $$
  SELECT to_char($1, replace(replace(replace(replace(replace(replace(replace(replace($2,
    'yyyy', 'YYYY'), 'yy', 'YY'), 'dd', 'DD'), 'HH', 'HH24'), 'hh', 'HH12'), 'mm', 'MI'), 'ss', 'SS'), 'tt', 'AM'))
$$ LANGUAGE sql IMMUTABLE;
-- TRY_CONVERT(uniqueidentifier, text): NULL where the text is no GUID
CREATE OR REPLACE FUNCTION tsql_try_uuid(text) RETURNS uuid
  AS $$SELECT CASE WHEN $1 ~* '^\s*\{?[0-9a-f]{8}-?[0-9a-f]{4}-?[0-9a-f]{4}-?[0-9a-f]{4}-?[0-9a-f]{12}\}?\s*$' THEN trim($1)::uuid END$$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION tsql_square(double precision) RETURNS double precision AS 'SELECT $1 * $1' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION space(integer) RETURNS text AS 'SELECT repeat('' '', $1)' LANGUAGE sql IMMUTABLE;
-- the UTF-16 LE bytes of a text, as SQL Server keeps nvarchar (HASHBYTES of an nvarchar value)
CREATE OR REPLACE FUNCTION tsql_utf16le_unit(integer) RETURNS bytea AS 'SELECT decode(lpad(to_hex($1 & 255), 2, ''0'') || lpad(to_hex($1 >> 8), 2, ''0''), ''hex'')' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION tsql_utf16le(text) RETURNS bytea AS $$
  SELECT coalesce(string_agg(CASE WHEN u < 65536 THEN tsql_utf16le_unit(u)
    ELSE tsql_utf16le_unit(55296 + (u - 65536) / 1024) || tsql_utf16le_unit(56320 + (u - 65536) % 1024) END, ''::bytea ORDER BY i), ''::bytea)
  FROM (SELECT i, ascii(substr($1, i, 1)) AS u FROM generate_series(1, length($1)) AS i) AS c $$ LANGUAGE sql IMMUTABLE STRICT;
CREATE OR REPLACE FUNCTION object_id(text) RETURNS integer AS 'SELECT to_regclass($1)::oid::integer' LANGUAGE sql STABLE;
CREATE OR REPLACE FUNCTION dateadd(text, double precision, timestamp) RETURNS timestamp AS $$
  SELECT CASE lower($1)
    WHEN 'year' THEN $3 + make_interval(years => $2::int) WHEN 'yy' THEN $3 + make_interval(years => $2::int) WHEN 'yyyy' THEN $3 + make_interval(years => $2::int)
    WHEN 'quarter' THEN $3 + make_interval(months => 3 * $2::int) WHEN 'qq' THEN $3 + make_interval(months => 3 * $2::int)
    WHEN 'month' THEN $3 + make_interval(months => $2::int) WHEN 'mm' THEN $3 + make_interval(months => $2::int) WHEN 'm' THEN $3 + make_interval(months => $2::int)
    WHEN 'week' THEN $3 + make_interval(weeks => $2::int) WHEN 'wk' THEN $3 + make_interval(weeks => $2::int) WHEN 'ww' THEN $3 + make_interval(weeks => $2::int)
    WHEN 'hour' THEN $3 + make_interval(hours => $2::int) WHEN 'hh' THEN $3 + make_interval(hours => $2::int)
    WHEN 'minute' THEN $3 + make_interval(mins => $2::int) WHEN 'mi' THEN $3 + make_interval(mins => $2::int) WHEN 'n' THEN $3 + make_interval(mins => $2::int)
    WHEN 'second' THEN $3 + make_interval(secs => $2::int) WHEN 'ss' THEN $3 + make_interval(secs => $2::int) WHEN 's' THEN $3 + make_interval(secs => $2::int)
    WHEN 'millisecond' THEN $3 + make_interval(secs => $2::int / 1000.0) WHEN 'ms' THEN $3 + make_interval(secs => $2::int / 1000.0)
    ELSE $3 + make_interval(days => $2::int) END $$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION datediff(text, timestamp, timestamp) RETURNS integer AS $$
  SELECT CASE lower($1)
    WHEN 'year' THEN date_part('year', $3) - date_part('year', $2) WHEN 'yy' THEN date_part('year', $3) - date_part('year', $2) WHEN 'yyyy' THEN date_part('year', $3) - date_part('year', $2)
    WHEN 'month' THEN (date_part('year', $3) - date_part('year', $2)) * 12 + date_part('month', $3) - date_part('month', $2)
    WHEN 'mm' THEN (date_part('year', $3) - date_part('year', $2)) * 12 + date_part('month', $3) - date_part('month', $2)
    WHEN 'hour' THEN floor(date_part('epoch', date_trunc('hour', $3)) / 3600) - floor(date_part('epoch', date_trunc('hour', $2)) / 3600)
    WHEN 'hh' THEN floor(date_part('epoch', date_trunc('hour', $3)) / 3600) - floor(date_part('epoch', date_trunc('hour', $2)) / 3600)
    WHEN 'minute' THEN floor(date_part('epoch', date_trunc('minute', $3)) / 60) - floor(date_part('epoch', date_trunc('minute', $2)) / 60)
    WHEN 'mi' THEN floor(date_part('epoch', date_trunc('minute', $3)) / 60) - floor(date_part('epoch', date_trunc('minute', $2)) / 60)
    WHEN 'second' THEN floor(date_part('epoch', date_trunc('second', $3))) - floor(date_part('epoch', date_trunc('second', $2)))
    WHEN 'ss' THEN floor(date_part('epoch', date_trunc('second', $3))) - floor(date_part('epoch', date_trunc('second', $2)))
    WHEN 'millisecond' THEN floor(date_part('epoch', $3) * 1000) - floor(date_part('epoch', $2) * 1000)
    ELSE $3::date - $2::date END::integer $$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION datepart(text, timestamp) RETURNS integer AS $$
  SELECT date_part(CASE lower($1) WHEN 'yy' THEN 'year' WHEN 'yyyy' THEN 'year' WHEN 'mm' THEN 'month' WHEN 'm' THEN 'month'
    WHEN 'dd' THEN 'day' WHEN 'd' THEN 'day' WHEN 'hh' THEN 'hour' WHEN 'mi' THEN 'minute' WHEN 'n' THEN 'minute' WHEN 'ss' THEN 'second'
    WHEN 'weekday' THEN 'dow' WHEN 'dw' THEN 'dow' WHEN 'dayofyear' THEN 'doy' WHEN 'dy' THEN 'doy' ELSE lower($1) END, $2)::integer
    + CASE WHEN lower($1) IN ('weekday', 'dw') THEN 1 ELSE 0 END $$ LANGUAGE sql IMMUTABLE;

-- the dynamic management views the code reads
CREATE OR REPLACE VIEW sys.dm_exec_sessions AS
  SELECT pid AS session_id, usename::text AS login_name, application_name::text AS program_name FROM pg_stat_activity WHERE backend_type = 'client backend';
CREATE OR REPLACE VIEW sys.dm_exec_connections AS
  SELECT pid AS session_id, 'FALSE'::text AS encrypt_option, 'TCP'::text AS net_transport, client_addr::text AS client_net_address FROM pg_stat_activity WHERE backend_type = 'client backend';
CREATE OR REPLACE VIEW sys.sysprocesses AS
  SELECT pid AS spid, coalesce(client_hostname, host(client_addr), 'localhost')::text AS hostname, host(client_addr)::text AS net_address,
    application_name::text AS program_name, usename::text AS loginame, backend_start AS login_time FROM pg_stat_activity WHERE backend_type = 'client backend';

-- uniqueidentifier LIKE 'text' compares its text form
CREATE OR REPLACE FUNCTION tsql_uuid_ilike(uuid, text) RETURNS boolean AS 'SELECT $1::text ILIKE $2' LANGUAGE sql IMMUTABLE;
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '~~*' AND oprleft = 'uuid'::regtype) THEN
    CREATE OPERATOR ~~* (LEFTARG = uuid, RIGHTARG = text, FUNCTION = tsql_uuid_ilike);
  END IF;
END $$;

-- uniqueidentifier as text is upper-case, as SQL Server writes it
CREATE OR REPLACE FUNCTION tsql_uuid_text(uuid) RETURNS text AS 'SELECT upper(textin(uuid_out($1)))' LANGUAGE sql IMMUTABLE STRICT;
CREATE OR REPLACE FUNCTION tsql_uuid_varchar(uuid) RETURNS varchar AS 'SELECT upper(textin(uuid_out($1)))::varchar' LANGUAGE sql IMMUTABLE STRICT;
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_cast WHERE castsource = 'uuid'::regtype AND casttarget = 'text'::regtype) THEN
    CREATE CAST (uuid AS text) WITH FUNCTION tsql_uuid_text(uuid) AS ASSIGNMENT;
    CREATE CAST (uuid AS varchar) WITH FUNCTION tsql_uuid_varchar(uuid) AS ASSIGNMENT;
  END IF;
END $$;
