#!/usr/bin/env bash
# Starts the LorvaVan site (/) and the QuickLMSws stand-in (/QuickLMSws) at http://127.0.0.1:8181/:
# fastcgi-mono-server4 on 127.0.0.1:9181 behind nginx. Build first (dotnet build LMS.sln). Stop with Ctrl-C
# or by sending TERM to this script's process.
here=$(cd "$(dirname "$0")" && pwd)
run=$(mktemp -d)
fastcgi-mono-server4 /applications=/:"$here/002_LorvaVan/src",/QuickLMSws:"$here/stubs/QuickLMSws" /socket=tcp:127.0.0.1:9181 &
fcgi=$!
nginx -p "$run" -c "$here/nginx.conf" -e stderr &
ngx=$!
trap 'kill $fcgi $ngx 2>/dev/null; wait; rm -rf "$run"; exit' TERM INT
wait
