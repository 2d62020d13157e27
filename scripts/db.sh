#!/usr/bin/env bash
# Banco descartável (PostgreSQL no papel do Oracle) em 127.0.0.1:5439: recria o cluster do zero,
# inicia-o, cria o banco redevendapos e carrega os esquemas e os dados, na ordem de dependência.
set -euo pipefail
cd "$(dirname "$0")/.."
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
PGDIR=${PGDIR:-/tmp/redevendapos-pg}
PORTA=5439
if [ -f "$PGDIR/PG_VERSION" ]; then
    su postgres -c "$PGBIN/pg_ctl -D $PGDIR -m fast stop" > /dev/null 2>&1 || true
fi
rm -rf "$PGDIR"
mkdir -p "$PGDIR"
chown postgres "$PGDIR"
su postgres -c "$PGBIN/initdb -D $PGDIR -A trust -U postgres -E UTF8 --locale=C" > /dev/null
su postgres -c "$PGBIN/pg_ctl -D $PGDIR -o '-p $PORTA -k /tmp -c listen_addresses=127.0.0.1' -l $PGDIR.log -w start" > /dev/null
PSQL="psql -h 127.0.0.1 -p $PORTA -U postgres -v ON_ERROR_STOP=1 -q"
$PSQL -d postgres -c "CREATE DATABASE redevendapos"
for arquivo in stubs/ControleAcesso/ControleAcesso.sql stubs/Configuracoes/Configuracoes.sql \
               src/Database/RedeVendaPos.sql src/Database/Dados.sql; do
    $PSQL -d redevendapos -f "$arquivo" > /dev/null
done
