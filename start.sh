#!/usr/bin/env bash
# Starts the site on 127.0.0.1: fastcgi-mono-server4 behind nginx.
#   ./start.sh [port]    (default 8080; the FastCGI port defaults to port + 1)
# GALLERY_WEBROOT picks another copy of the web root (default 004_GalleryWebUI).
# Builds the site when it has not been built and makes the database from the schema when there is none.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")" && pwd)"
PORT="${1:-${PORT:-8080}}"
FASTCGI_PORT="${FASTCGI_PORT:-$((PORT + 1))}"
WEBROOT="$(cd "${GALLERY_WEBROOT:-$ROOT/004_GalleryWebUI}" && pwd)"

[ -f "$WEBROOT/bin/Gallery.WebUI.dll" ] || dotnet build "$ROOT/Gallery.sln"
[ -f "$WEBROOT/App_Data/gallery.db" ] || sqlite3 "$WEBROOT/App_Data/gallery.db" < "$WEBROOT/App_Data/schema.sql"

RUN="$(mktemp -d /tmp/gallery-run-XXXXXX)"
cat > "$RUN/nginx.conf" <<CONF
user $(id -un); worker_processes 1; pid $RUN/nginx.pid; error_log $RUN/error.log;
events { worker_connections 64; }
http {
  include /etc/nginx/mime.types;
  access_log off;
  client_max_body_size 20m;
  client_body_temp_path $RUN/body; fastcgi_temp_path $RUN/fcgi; proxy_temp_path $RUN/proxy;
  uwsgi_temp_path $RUN/uwsgi; scgi_temp_path $RUN/scgi;
  server {
    listen 127.0.0.1:$PORT; root $WEBROOT;
    location /static/ { }
    location = /favicon.ico { }
    location = / { rewrite ^ /Default.aspx last; }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
    }
  }
}
CONF

fastcgi-mono-server4 /applications=/:"$WEBROOT" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" > "$RUN/fastcgi.log" 2>&1 &
FASTCGI_PID=$!
nginx -c "$RUN/nginx.conf"
while [ ! -s "$RUN/nginx.pid" ]; do sleep 0.1; done
NGINX_PID="$(cat "$RUN/nginx.pid")"
trap 'set +e; kill "$NGINX_PID" "$FASTCGI_PID" 2>/dev/null; wait "$FASTCGI_PID" 2>/dev/null; rm -rf "$RUN"' EXIT
trap 'exit 0' INT TERM
echo "Gallery is running at http://127.0.0.1:$PORT/ (Ctrl-C stops it)"
wait "$FASTCGI_PID"
