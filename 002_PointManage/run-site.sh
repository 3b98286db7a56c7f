#!/bin/sh
# Builds and starts the points site on http://127.0.0.1:8080/: the points-server stand-in (stubs/PointServer) on 8090,
# Debian's fastcgi-mono-server4 serving 002_PointManage/src on 9000 and Debian's nginx-light in front of it.
# Ctrl-C stops all three; with a command given, the script runs it once the site answers, then stops them.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/All.slnx"
tmp=$(mktemp -d)
ln -s "$root/002_PointManage/src" "$tmp/site"
mono "$root/stubs/PointServer/bin/Debug/net48/PointServer.exe" & pids=$!
fastcgi-mono-server4 --socket=tcp:127.0.0.1:9000 --applications=/:"$root/002_PointManage/src" & pids="$pids $!"
nginx -p "$tmp/" -c "$root/002_PointManage/nginx.conf" & pids="$pids $!"
trap 'kill $pids' EXIT
trap 'exit 130' INT TERM
until curl -s -d method=nosuch http://127.0.0.1:8080/Api.ashx | grep -q "函数无效"; do sleep 1; done
echo "site: http://127.0.0.1:8080/Login.aspx"
if [ $# -gt 0 ]; then "$@"; else wait; fi
