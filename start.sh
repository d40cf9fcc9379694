#!/usr/bin/env bash
# Starts the storage and compression stand-in (stubs/PdfService) in the background, then the stand-in
# phone (stubs/Host) with the app, both settings pointing at that server. PORT picks its port (5080).
set -e
cd "$(dirname "$0")"
port="${PORT:-5080}"
dotnet build stubs/Host -v q -nologo
dotnet build stubs/PdfService -v q -nologo
dotnet stubs/PdfService/bin/Debug/net10.0/PdfService.dll --urls "http://127.0.0.1:$port" &
server=$!
trap 'kill $server' EXIT
export FIREBASE_STORAGE_URL="http://127.0.0.1:$port"
export ALPHA_SERVICE_URL="http://127.0.0.1:$port/api/alpha/"
dotnet run --no-build --project stubs/Host
