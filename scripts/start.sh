#!/usr/bin/env bash
# Compila, recria o banco local e sobe o site em http://127.0.0.1:8080/.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build src/RedeVendaPos.csproj -nologo -v q
bash scripts/db.sh
bash scripts/site.sh
echo "RedeVendaPos no ar: http://127.0.0.1:8080/Default.aspx"
