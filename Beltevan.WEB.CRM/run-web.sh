#!/bin/bash
# Starts the CRM web application (the web root src/Beltevan.WEB.CRM/Beltevan.WEB.CRM/) on
# http://127.0.0.1:8080: fastcgi-mono-server4 on a loopback port, nginx in front of it.
# Installs nothing. Needs the Debian packages mono-fastcgi-server4 and nginx, a built 008
# (`dotnet build Beltevan.WEB.CRM.csproj` fills the web root's bin/) and, for the sites to start,
# the SQL Server stand-in (stubs/sqlserver/start.sh) that Web.config points at.
# The FastCGI server runs with LANG=it_IT.UTF-8: on Mono each site's AppDomain takes its culture from it (Web.config's
# globalization reaches only the web app's own domain), and the code reads numbers as it-IT.
# The first request runs Application_Start; a failing site start retries 10 x 60 s (Endpoints.StartSafe)
# before the request is answered.
#   run-web.sh        start, then wait until the site answers
#   run-web.sh stop   stop both servers
# WEBROOT, PORT, FASTCGI_PORT, RUNDIR override the defaults (a copy of the web root keeps a
# running site from restarting when a build rewrites bin/).
set -u

HERE=$(cd "$(dirname "$0")" && pwd)
WEBROOT=${WEBROOT:-$HERE/src/Beltevan.WEB.CRM/Beltevan.WEB.CRM}
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
RUNDIR=${RUNDIR:-/tmp/beltevan-web-crm}

if [ "${1:-}" = "stop" ]; then
  [ -f "$RUNDIR/nginx.pid" ] && kill "$(cat "$RUNDIR/nginx.pid")"
  [ -f "$RUNDIR/fastcgi.pid" ] && kill "$(cat "$RUNDIR/fastcgi.pid")"
  rm -f "$RUNDIR/nginx.pid" "$RUNDIR/fastcgi.pid"
  exit 0
fi

if [ ! -f "$WEBROOT/bin/Beltevan.WEB.CRM.dll" ]; then
  echo "no $WEBROOT/bin/Beltevan.WEB.CRM.dll: build 008 first" >&2
  exit 1
fi

mkdir -p "$RUNDIR/logs"

cat > "$RUNDIR/nginx.conf" <<EOF
daemon on;
pid $RUNDIR/nginx.pid;
error_log $RUNDIR/logs/nginx-error.log;
events { }
http {
  access_log $RUNDIR/logs/nginx-access.log;
  client_body_temp_path $RUNDIR/client_body;
  fastcgi_temp_path $RUNDIR/fastcgi_temp;
  proxy_temp_path $RUNDIR/proxy_temp;
  uwsgi_temp_path $RUNDIR/uwsgi_temp;
  scgi_temp_path $RUNDIR/scgi_temp;
  server {
    listen 127.0.0.1:$PORT;
    root $WEBROOT;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_read_timeout 900s;
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
    }
  }
}
EOF

LANG=it_IT.UTF-8 fastcgi-mono-server4 --applications=/:"$WEBROOT" --socket=tcp:127.0.0.1:$FASTCGI_PORT \
  --printlog --loglevels=Standard > "$RUNDIR/logs/fastcgi.log" 2>&1 &
echo $! > "$RUNDIR/fastcgi.pid"

nginx -c "$RUNDIR/nginx.conf" -p "$RUNDIR" || exit 1

# Answered: any HTTP status but none (000) or nginx's own 502/504 while the FastCGI server is not up.
for aTry in $(seq 1 60); do
  aCode=$(curl -s -o /dev/null -w '%{http_code}' --max-time 900 "http://127.0.0.1:$PORT/")
  case "$aCode" in
    000|502|504) sleep 2 ;;
    *) echo "CRM web app answers on http://127.0.0.1:$PORT/ (HTTP $aCode); logs in $RUNDIR/logs"; exit 0 ;;
  esac
done
echo "CRM web app did not answer; see $RUNDIR/logs" >&2
exit 1
