#!/usr/bin/env bash
# Makes the self-signed certificates that SampleServiceProxy looks up, and adds them to Mono's
# stores once: CN=localhost to the machine's My store, CN=testuser to the user's My store.
set -eu
dir=$(mktemp -d)
add() { # subject, certmgr store options
  if ! certmgr -list -c $2 | grep "Subject Name: *CN=$1$" >/dev/null; then
    openssl req -x509 -newkey rsa:2048 -nodes -keyout "$dir/$1.key" -out "$dir/$1.pem" -subj "/CN=$1" -days 3650 2>/dev/null
    openssl x509 -in "$dir/$1.pem" -outform der -out "$dir/$1.cer"
    certmgr -add -c $2 "$dir/$1.cer" >/dev/null
  fi
}
add localhost "-m My"
add testuser My
rm -rf "$dir"
