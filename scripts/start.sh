#!/usr/bin/env bash
# Starts the game (host/) with its loopback stand-ins; commands are read from standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/cert.sh .run
export SSL_CERT_FILE="$PWD/.run/smtp-cert.pem" GAME_SMTP_CERT="$PWD/.run/smtp-cert.pem" GAME_SMTP_KEY="$PWD/.run/smtp-key.pem"
export GAME_DATA_DIR="${GAME_DATA_DIR:-$PWD/data}"
dotnet build host/Host.csproj -v q -nologo >&2
exec dotnet host/bin/Debug/net10.0/Host.dll "$@"
