#!/bin/bash
# Builds the site and the tests, starts a site of their own (its own web root copy, port and fresh
# database), runs the tests against it and ends with "N passed, N failed". Extra arguments go to
# dotnet test (e.g. --filter PageOpenTests).
cd "$(dirname "$0")"
id=$$
export RUN_DIR=/tmp/challan-test-$id SITE_PORT=$((18000 + id % 1000)) DB_NAME=challan_test_$id
export SITE_ROOT=$RUN_DIR/web
# Builds and copies under one lock, so runs side by side never copy a half-written build.
mkdir -p "$RUN_DIR"
flock /tmp/challan-build.lock bash -c 'dotnet build ChallanPayment.csproj -nologo -v q &&
    dotnet build tests/ChallanPayment.Tests.csproj -nologo -v q &&
    cp -r web "$SITE_ROOT" && cp -r tests/bin/Debug/net48 "$RUN_DIR/tests"' || exit 1
rm -rf "$SITE_ROOT/UserFiles"/*
stop() {
    kill "$(cat "$RUN_DIR/mono.pid" 2>/dev/null)" "$(cat "$RUN_DIR/nginx.pid.sh" 2>/dev/null)" 2>/dev/null
    su postgres -c "dropdb --if-exists $DB_NAME" 2>/dev/null
}
trap stop EXIT
bash scripts/site.sh || exit 1
export SITE_URL=http://127.0.0.1:$SITE_PORT TEST_DB="Host=127.0.0.1;Database=$DB_NAME;Username=challan;Password=challan"
dotnet test "$RUN_DIR/tests/ChallanPayment.Tests.dll" "$@" 2>&1 | tee "$RUN_DIR/test.log"
code=${PIPESTATUS[0]}
awk '/(Passed|Failed)!/ { for (i = 1; i <= NF; i++) { if ($i == "Failed:") f += $(i+1); if ($i == "Passed:") p += $(i+1) } }
     END { printf "%d passed, %d failed\n", p, f }' FS='[ ,]+' "$RUN_DIR/test.log"
exit $code
