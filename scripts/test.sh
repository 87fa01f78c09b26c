#!/usr/bin/env bash
# Builds everything and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/cert.sh .run
export SSL_CERT_FILE="$PWD/.run/smtp-cert.pem" GAME_SMTP_CERT="$PWD/.run/smtp-cert.pem" GAME_SMTP_KEY="$PWD/.run/smtp-key.pem" GAME_QUIET_LOG=1
dotnet test tests/Tests.csproj --logger "console;verbosity=normal" "$@"
