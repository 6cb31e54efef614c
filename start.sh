#!/usr/bin/env bash
# Serves the site (src/, built beforehand) on http://127.0.0.1:8080: Mono's FastCGI server with
# nginx in front of it. Both stop when this script ends. The platform settings are read from the
# Mono registry that MONO_REGISTRY_PATH names.
cd "$(dirname "$0")" || exit 1
mkdir -p run
trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT
trap exit INT TERM
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c nginx.conf &
wait -n
