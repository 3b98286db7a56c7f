#!/bin/sh
# Runs a whole update on this machine: the example built as 1.0.0.0 into WORK/app, as 2.0.0.0 zipped into WORK/server
# with update.xml, both served by python3's http.server on 127.0.0.1:8081 (the stand-in for the real update server).
# Ctrl-C stops the file server (and the Xvfb display started here when there is no DISPLAY).
set -e
cd "$(dirname "$0")"
work=${1:-$(mktemp -d)}
mkdir -p "$work/server"
dotnet build Example.csproj -p:FileVersion=2.0.0.0 -o "$work/v2"
python3 -m zipfile -c "$work/server/Example.zip" "$work/v2/Example.exe"
dotnet build Example.csproj -p:FileVersion=1.0.0.0 -o "$work/app"
md5=$(md5sum "$work/v2/Example.exe" | cut -d' ' -f1 | tr a-f A-F)
cat > "$work/server/update.xml" <<XML
<?xml version="1.0" encoding="utf-8"?>
<Update>
  <Version>2.0.0.0</Version>
  <Url>http://127.0.0.1:8081/Example.zip</Url>
  <Msg>新版本 2.0.0.0</Msg>
  <Title>Example</Title>
  <FileMd5>$md5</FileMd5>
</Update>
XML
python3 -m http.server 8081 --bind 127.0.0.1 --directory "$work/server" & pids=$!
if [ -z "$DISPLAY" ]; then
  Xvfb :81 -nolisten tcp & pids="$pids $!"
  export DISPLAY=:81
fi
trap 'kill $pids' EXIT
trap 'exit 130' INT TERM
sleep 1
echo "app folder: $work/app"
# Client starts "app\Update.exe": MONO_IOMAP finds the file, MONO_PATH lets Mono find the libraries beside it.
MONO_IOMAP=all MONO_PATH="$work/app" mono "$work/app/Example.exe" http://127.0.0.1:8081/update.xml &
wait
