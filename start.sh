#!/bin/bash
# Builds the site and starts PostgreSQL, fastcgi-mono-server4 and nginx on 127.0.0.1:8080.
set -e
cd "$(dirname "$0")"
dotnet build ChallanPayment.csproj -nologo -v q
SITE_ROOT=$PWD/web SITE_PORT=8080 DB_NAME=challan RUN_DIR=/tmp/challan-site bash scripts/site.sh
echo "Challan payment page: http://127.0.0.1:8080/Challan/ChallansPaymentIntegration.aspx"
