#!/usr/bin/env bash
# Compila, recria o banco local, sobe o site (os testes HTTP usam-no) e roda os testes.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build src/RedeVendaPos.csproj -nologo -v q
bash scripts/db.sh
bash scripts/site.sh
SAIDA=$(mktemp)
dotnet test tests/RedeVendaPos.Tests/RedeVendaPos.Tests.csproj -nologo | tee "$SAIDA"
# resumo numa linha simples: "N passed, N failed"
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/\2 passed, \1 failed/p' "$SAIDA"
