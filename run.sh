#!/usr/bin/env bash
# Installs what is missing, builds, and starts the TransApi stand-in and the site at
# http://127.0.0.1:8080/. `bash run.sh test` runs the tests against them instead, then stops them.
set -eu
cd "$(dirname "$0")"
if ! command -v fastcgi-mono-server4 nginx > /dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mono-fastcgi-server4 nginx-light
fi
npm ci
n=node_modules
mkdir -p src/Scripts
cp $n/jquery/dist/jquery.js src/Scripts/jquery-3.1.1.js
cp $n/jquery-ui-dist/jquery-ui.js src/Scripts/jquery-ui-1.12.1.js
cp $n/jquery-ajax-unobtrusive/dist/jquery.unobtrusive-ajax.js $n/jquery-validation/dist/jquery.validate.js \
    $n/bootstrap/dist/js/bootstrap.js src/Scripts/
cp $n/bootstrap/dist/css/bootstrap.css $n/bootstrap-datepicker/dist/css/bootstrap-datepicker.css src/Content/
dotnet build --disable-build-servers src
dotnet build --disable-build-servers stubs/TransApi
[ "${1:-}" != test ] || dotnet build --disable-build-servers tests
(cd stubs/TransApi && exec dotnet bin/Debug/net10.0/TransApi.dll --urls http://127.0.0.1:5000 > /dev/null) &
fastcgi-mono-server4 /applications=/:"$PWD"/src/ /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD" -c stubs/nginx.conf &
trap 'kill $(jobs -p) 2> /dev/null' EXIT
if [ "${1:-}" != test ]; then
    wait
    exit
fi
curl -sf --retry 60 --retry-delay 2 --retry-connrefused -o /dev/null -o /dev/null \
    http://127.0.0.1:5000/TransApi/api/Transport/Get/?userid= http://127.0.0.1:8080/bundles/style
mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe tests/bin/Debug/net48/TransPortal.Tests.dll
