#!/usr/bin/env bash
# Sobe o site: fastcgi-mono-server4 em 127.0.0.1:9000 com a aplicação / em src/, atrás do nginx em
# 127.0.0.1:8080. Reinicia os dois se já estiverem no ar. Espera a página inicial responder.
set -euo pipefail
cd "$(dirname "$0")/.."
RAIZ=$(pwd)/src
RUN=${RUNDIR:-/tmp/redevendapos-site}
mkdir -p "$RUN"
if [ -f "$RUN/fastcgi.pid" ]; then kill "$(cat "$RUN/fastcgi.pid")" 2> /dev/null || true; sleep 1; fi
if [ -f "$RUN/nginx.pid" ]; then nginx -c "$RUN/nginx.conf" -s stop 2> /dev/null || true; sleep 1; fi
sed -e "s#@RAIZ@#$RAIZ#g" -e "s#@RUN@#$RUN#g" scripts/nginx.conf > "$RUN/nginx.conf"
MONO_IOMAP=all nohup fastcgi-mono-server4 --applications=/:"$RAIZ" --socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
nginx -c "$RUN/nginx.conf"
for i in $(seq 1 120); do
    if curl -sf -o /dev/null -m 60 http://127.0.0.1:8080/Default.aspx; then exit 0; fi
    sleep 1
done
echo "o site não respondeu: veja $RUN/fastcgi.log" >&2
exit 1
