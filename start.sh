#!/bin/bash
# Builds the site and starts it: fastcgi-mono-server4 behind nginx, both on 127.0.0.1.
# Ctrl-C stops both.
set -e
root="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$root/stubs/AppServer/AppServer.csproj"
mkdir -p "$root/.run" "$root/web/UserFiles" "$root/web/Templates"
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$root/web/" /socket=tcp:127.0.0.1:9001 &
fastcgi=$!
nginx -p "$root/.run/" -c "$root/nginx.conf" &
nginx=$!
trap 'kill $fastcgi $nginx 2>/dev/null' INT TERM EXIT
echo "http://127.0.0.1:8080/Login.aspx"
wait
