#!/usr/bin/env bash
# Instala (Debian, como root) o que o projeto usa: Mono com o ASP.NET e o xsd, o servidor FastCGI do
# Mono, o nginx e o PostgreSQL. O SDK dotnet já vem na máquina.
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive
apt-get update -q
apt-get install -y -q mono-complete mono-fastcgi-server4 nginx-light postgresql curl
