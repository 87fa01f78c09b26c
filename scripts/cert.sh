#!/usr/bin/env bash
# Makes (once) the certificate for localhost that the loopback SMTP server offers over STARTTLS,
# in the folder given ($1). The runs trust it through SSL_CERT_FILE, set before .NET starts.
set -euo pipefail
dir="$1"
mkdir -p "$dir"
if [ ! -f "$dir/smtp-cert.pem" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 30 -subj "/CN=localhost" \
    -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" -addext "basicConstraints=critical,CA:TRUE" \
    -keyout "$dir/smtp-key.pem" -out "$dir/smtp-cert.pem" 2>/dev/null
fi
