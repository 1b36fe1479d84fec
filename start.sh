#!/bin/bash
# Builds, makes the database from ixlelin.sql when it is missing, starts fastcgi-mono-server4 and
# nginx on 127.0.0.1 and prints the address to open. Ctrl-C stops both.
set -euo pipefail
cd "$(dirname "$0")"
ROOT="$PWD"
PORT="${PORT:-8080}"
FCGI_PORT="${FCGI_PORT:-9000}"
RUN="$ROOT/.run"
dotnet build src/UID02188A.csproj -nologo -v quiet
[ -f src/App_Data/ixlelin.db ] || sqlite3 src/App_Data/ixlelin.db < src/App_Data/ixlelin.sql
mkdir -p "$RUN"
sed -e "s#@ROOT@#$ROOT#g" -e "s#@RUN@#$RUN#g" -e "s#@PORT@#$PORT#g" -e "s#@FCGI_PORT@#$FCGI_PORT#g" nginx.conf > "$RUN/nginx.conf"
fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
FCGI=$!
nginx -p "$RUN" -c "$RUN/nginx.conf" &
NGINX=$!
echo "$FCGI $NGINX" > "$RUN/pids"
trap 'kill $FCGI $NGINX 2>/dev/null || true' EXIT
echo "Open http://127.0.0.1:$PORT/UID02188A.ashx?ZZLiveBlock=DEMO-ADMIN"
wait
