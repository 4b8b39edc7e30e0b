#!/usr/bin/env bash
# Builds the document register page and brings up what it needs: PostgreSQL with the database,
# its role and the schema, fastcgi-mono-server4 serving the web root, and nginx in front of it.
#   bash run.sh        starts the program, prints the URL to open and runs until stopped (Ctrl+C)
#   bash run.sh test   starts it on a database of the tests' own, runs the tests, then stops it
set -euo pipefail
cd "$(dirname "$0")"
mode=${1:-start}
if [ "$mode" = test ]; then db=docreg_test port=8081; else db=docreg port=8080; fi
fcgi=$((port + 1000))
state=$PWD/.run/$mode
rm -rf "$state" && mkdir -p "$state"

dotnet build src -c Release -nologo -v q

# PostgreSQL, with the role, the database and the schema created when missing.
pg_ctlcluster 15 main status >/dev/null 2>&1 || pg_ctlcluster 15 main start
admin() { runuser -u postgres -- psql -qtA -v ON_ERROR_STOP=1 -c "$1"; }
[ "$(admin "SELECT 1 FROM pg_roles WHERE rolname = 'docreg'")" = 1 ] || admin "CREATE ROLE docreg LOGIN PASSWORD 'docreg'"
[ "$(admin "SELECT 1 FROM pg_database WHERE datname = '$db'")" = 1 ] || admin "CREATE DATABASE $db OWNER docreg"
PGPASSWORD=docreg PGOPTIONS='-c client_min_messages=warning' \
  psql -q -h 127.0.0.1 -U docreg -d "$db" -v ON_ERROR_STOP=1 -f db/schema.sql

# The web root is src/ itself; the tests get a copy of it whose Web.config names their database.
# Either way the sign-in stand-in is copied in, so that it shares the page's application and session.
root=$PWD/src
if [ "$mode" = test ]; then
  root=$state/web && mkdir -p "$root"
  cp -r src/Default.aspx src/bin "$root/"
  sed "s/Database=docreg;/Database=$db;/" src/Web.config > "$root/Web.config"
fi
cp stubs/Login.aspx "$root/"

cat > "$state/nginx.conf" <<EOF
daemon off;
pid $state/nginx.pid;
error_log $state/nginx-error.log;
events {}
http {
    access_log off;
    client_body_temp_path $state/body;
    fastcgi_temp_path $state/fastcgi;
    proxy_temp_path $state/proxy;
    uwsgi_temp_path $state/uwsgi;
    scgi_temp_path $state/scgi;
    server {
        listen 127.0.0.1:$port;
        root $root;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_pass 127.0.0.1:$fcgi;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
EOF
trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
trap 'exit 130' INT TERM
fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$fcgi > "$state/fastcgi.log" 2>&1 &
nginx -c "$state/nginx.conf" -p "$state" &
url=http://127.0.0.1:$port/Login.aspx
# The first request compiles the page, so wait until it answers.
for _ in $(seq 90); do curl -sf -o /dev/null "$url" && break; sleep 1; done

if [ "$mode" = test ]; then
  status=0
  DOCREG_URL=http://127.0.0.1:$port/ DOCREG_DB="Host=127.0.0.1;Database=$db;Username=docreg;Password=docreg" \
    dotnet test tests -nologo 2>&1 | tee "$state/test.log" || status=$?
  grep -oE 'Failed: +[0-9]+, Passed: +[0-9]+' "$state/test.log" | tail -1 | awk '{ print $4 " passed, " $2+0 " failed" }'
  exit $status
fi
echo "Open $url"
wait
