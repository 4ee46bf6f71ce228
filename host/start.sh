#!/usr/bin/env bash
# Starts the service on http://127.0.0.1:8080/ : builds src/ if needed, creates the data folders and
# the SQLite database named in src/Web.config (from src/Schema.sql) when missing, then runs
# fastcgi-mono-server4 (127.0.0.1:9000) and nginx (127.0.0.1:8080). Ctrl-C stops both.
set -euo pipefail
cd "$(dirname "$0")/.."
ROOT=$(pwd)
WEBROOT=$ROOT/src
STATE=${SELMELOR_HOST_STATE:-/tmp/selmelor-host}

# Build when the DLL is missing or older than a source file.
if [ ! -f "$WEBROOT/bin/SelmeLor.dll" ] || \
   [ -n "$(find "$WEBROOT" -path "$WEBROOT/bin" -prune -o -path "$WEBROOT/obj" -prune -o \
           -type f \( -name '*.cs' -o -name '*.csproj' -o -name 'Model.*' \) -newer "$WEBROOT/bin/SelmeLor.dll" -print -quit)" ]; then
    dotnet build "$WEBROOT"
fi

# Every folder named in appSettings, and the database of the WELDETECEntities connection string.
for dir in $(sed -n '/<appSettings>/,/<\/appSettings>/s/.*value="\([^"]*\)".*/\1/p' "$WEBROOT/Web.config"); do
    mkdir -p "$dir"
done
DB=$(sed -n 's/.*name="WELDETECEntities".*data source=\([^&;"]*\).*/\1/p' "$WEBROOT/Web.config")
mkdir -p "$(dirname "$DB")"
if [ ! -f "$DB" ]; then
    sqlite3 "$DB" < "$WEBROOT/Schema.sql"
    echo "Created $DB"
fi

mkdir -p "$STATE"/{client_body,fastcgi,proxy}
sed -e "s|@STATE@|$STATE|g" -e "s|@WEBROOT@|$WEBROOT|g" "$ROOT/host/nginx.conf" > "$STATE/nginx.conf"

export MONO_IOMAP=all
# ASP.NET shadow-copies bin/*.dll, so System.Data.SQLite would not find SQLite.Interop.dll beside it.
export LD_LIBRARY_PATH="$WEBROOT/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
fastcgi-mono-server4 /applications=/:"$WEBROOT" /socket=tcp:127.0.0.1:9000 &
FASTCGI=$!
nginx -c "$STATE/nginx.conf" &
NGINX=$!
trap 'kill $FASTCGI $NGINX 2>/dev/null || true' EXIT
trap 'exit 0' INT TERM
echo "Service: http://127.0.0.1:8080/WELDETECOutsourcingService.svc (logs in $STATE)"
# Runs until either process ends or the script is stopped; then both are stopped.
wait -n
