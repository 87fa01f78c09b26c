#!/usr/bin/env bash
# Builds everything and runs the tests; the last line counts them ("N passed, N failed").
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/cert.sh .run
export SSL_CERT_FILE="$PWD/.run/smtp-cert.pem" GAME_SMTP_CERT="$PWD/.run/smtp-cert.pem" GAME_SMTP_KEY="$PWD/.run/smtp-key.pem" GAME_QUIET_LOG=1
out=.run/test-output.txt
set +e
dotnet test tests/Tests.csproj --logger "console;verbosity=normal" "$@" 2>&1 | tee "$out"
status=${PIPESTATUS[0]}
set -e
passed=$(grep -oP '^\s+Passed:\s+\K[0-9]+' "$out" | tail -1 || true)
failed=$(grep -oP '^\s+Failed:\s+\K[0-9]+' "$out" | tail -1 || true)
echo "${passed:-0} passed, ${failed:-0} failed"
exit "$status"
