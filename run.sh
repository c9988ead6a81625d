#!/usr/bin/env bash
# Builds the site, prepares its data files when missing, and serves it on http://127.0.0.1:$PORT/
# (default 8080) through fastcgi-mono-server4 behind nginx. Stays in the foreground; Ctrl-C stops both.
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1000))}
WEB=$PWD/WebUI/src/WebUI
TMP=$(mktemp -d)
chmod 755 "$TMP"  # the nginx workers (not root) write request bodies and replies under it

dotnet build WebUI.csproj -nologo -v q
mkdir -p "$WEB/App_Data"
DB=$(sed -n 's/.*key="xn_ConnectionString".*database *= *\([^;"]*\).*/\1/p' "$WEB/web.config")
[ -f "$WEB/App_Data/$DB.db" ] || sqlite3 "$WEB/App_Data/$DB.db" < "$WEB/App_Data/schema.sql" >/dev/null
[ -f "$WEB/xn/db/Keywords.mdb" ] || sqlite3 "$WEB/xn/db/Keywords.mdb" < "$WEB/xn/db/Keywords.sql"
[ -f "$WEB/xn/IP/IPAddress.mdb" ] || sqlite3 "$WEB/xn/IP/IPAddress.mdb" < "$WEB/xn/IP/IPAddress.sql"

sed -e "s|TMP|$TMP|g" -e "s|FCGI_PORT|$FCGI_PORT|g" -e "s|PORT|$PORT|g" -e "s|WEB|$WEB|g" host/nginx.conf > "$TMP/nginx.conf"
export MONO_IOMAP=all
fastcgi-mono-server4 --applications=/:"$WEB" --socket=tcp:127.0.0.1:"$FCGI_PORT" --printlog &
MONO_PID=$!
nginx -c "$TMP/nginx.conf" -p "$TMP" -g 'daemon off;' &
NGINX_PID=$!
trap 'kill $NGINX_PID $MONO_PID 2>/dev/null; wait; rm -rf "$TMP"' INT TERM EXIT
echo "Site: http://127.0.0.1:$PORT/xn/login.aspx"
wait
