#!/usr/bin/env bash
# Serves the site at http://127.0.0.1:$PORT/ (default 8080) with nginx in front of
# fastcgi-mono-server4, both on 127.0.0.1 only. Builds the site folder when it is missing and
# creates its database with the example data on the first start. Stop it with Ctrl+C.
# SITE names another site folder (a copy of site/, as the tests use); FCGI_PORT the inner port.
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1))}
SITE=$(realpath -m "${SITE:-site}")
[ -f "$SITE/bin/garmeLia.dll" ] || bash build.sh
[ -f "$SITE/bin/garmeLia.dll" ] || cp -r site/. "$SITE"
data="$SITE/App_Data"
[ -f "$data/site.db" ] || cat "$data/host.sql" "$data/SwirlingQuestion.sql" "$data/example.sql" | sqlite3 "$data/site.db"

run="$SITE/.nginx"
mkdir -p "$run/logs" "$run/temp"
cat > "$run/nginx.conf" <<CONF
$( [ "$(id -u)" = 0 ] && echo "user root;" )
daemon off;
worker_processes 1;
pid $run/nginx.pid;
error_log $run/logs/error.log;
events { worker_connections 64; }
http {
    access_log $run/logs/access.log;
    client_body_temp_path $run/temp/body;
    fastcgi_temp_path $run/temp/fastcgi;
    proxy_temp_path $run/temp/proxy;
    uwsgi_temp_path $run/temp/uwsgi;
    scgi_temp_path $run/temp/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        location / {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:"$FCGI_PORT" > "$run/logs/mono.log" 2>&1 &
mono_pid=$!
nginx -c "$run/nginx.conf" -p "$run" &
nginx_pid=$!
trap 'kill $nginx_pid $mono_pid 2>/dev/null; wait' EXIT INT TERM
echo "Serving http://127.0.0.1:$PORT/ (Ctrl+C stops it)"
wait -n
