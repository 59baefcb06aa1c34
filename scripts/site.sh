#!/bin/bash
# Starts PostgreSQL (creating the role, database and schema when missing), fastcgi-mono-server4 and
# nginx for the web root $SITE_ROOT on 127.0.0.1:$SITE_PORT. Used by start.sh and test.sh.
# Needs: SITE_ROOT, SITE_PORT, DB_NAME, RUN_DIR.
set -e
here=$(cd "$(dirname "$0")/.." && pwd)
pg_ctlcluster 15 main start 2>/dev/null || true
for i in $(seq 30); do su postgres -c "psql -qtAc 'select 1'" >/dev/null 2>&1 && break; sleep 1; done
su postgres -c "psql -qtAc \"select 1 from pg_roles where rolname='challan'\"" | grep -q 1 ||
    su postgres -c "psql -qc \"create role challan login password 'challan'\""
su postgres -c "psql -qtAc \"select 1 from pg_database where datname='$DB_NAME'\"" | grep -q 1 ||
    su postgres -c "psql -qc 'create database $DB_NAME owner challan'"
PGPASSWORD=challan psql -q -h 127.0.0.1 -U challan -d "$DB_NAME" -f "$here/db/schema.sql"
sed -i "s/Database=[^;]*;/Database=$DB_NAME;/" "$SITE_ROOT/Web.config"
mkdir -p "$RUN_DIR" "$SITE_ROOT/UserFiles"
mono_port=$((SITE_PORT + 1000))
cat > "$RUN_DIR/nginx.conf" <<CONF
daemon off;
pid $RUN_DIR/nginx.pid;
error_log $RUN_DIR/nginx-error.log;
events { worker_connections 64; }
http {
    include /etc/nginx/mime.types;
    types { application/vnd.ms-excel xls; }
    access_log off;
    client_body_temp_path $RUN_DIR/body;
    fastcgi_temp_path $RUN_DIR/fastcgi;
    proxy_temp_path $RUN_DIR/proxy;
    uwsgi_temp_path $RUN_DIR/uwsgi;
    scgi_temp_path $RUN_DIR/scgi;
    server {
        listen 127.0.0.1:$SITE_PORT;
        root $SITE_ROOT;
        location ~ \.(aspx|asmx|axd|ashx)$ {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$mono_port;
        }
        location / { }
    }
}
CONF
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$SITE_ROOT" /socket=tcp:127.0.0.1:$mono_port \
    > "$RUN_DIR/mono.log" 2>&1 &
echo $! > "$RUN_DIR/mono.pid"
nohup nginx -c "$RUN_DIR/nginx.conf" > "$RUN_DIR/nginx.log" 2>&1 &
echo $! > "$RUN_DIR/nginx.pid.sh"
for i in $(seq 120); do
    curl -sf -o /dev/null "http://127.0.0.1:$SITE_PORT/Challan/ChallansPaymentIntegration.aspx" && exit 0
    sleep 1
done
echo "the page did not answer; see $RUN_DIR/mono.log" >&2
exit 1
