#!/usr/bin/env bash
# Builds the tool and runs all its tests against the sample service, started on 127.0.0.1 and
# stopped afterwards. Installs Mono and Xvfb with apt-get when they are missing.
set -eu
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v mcs >/dev/null || ! command -v xvfb-run >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth
fi
port=${SAMPLE_SERVICE_PORT:-5123}
dotnet build stubs/SampleService
dotnet stubs/SampleService/bin/Debug/net10.0/SampleService.dll --urls "http://127.0.0.1:$port" > "${TMPDIR:-/tmp}/sample-service.log" 2>&1 &
service=$!
trap 'kill $service' EXIT
for i in $(seq 60); do
    (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    sleep 1
done
export SAMPLE_SERVICE_WSDL="http://127.0.0.1:$port/SampleService.asmx?wsdl"
xvfb-run -a dotnet test tests/WebServiceGenericTool.Tests
