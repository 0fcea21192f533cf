#!/usr/bin/env bash
# Builds everything, starts the SQL Server stand-in (stubs/SqlServer) with the project's schema and
# the sample data on 127.0.0.1:14330 (the port of App.config), and runs the example under Mono.
set -e
cd "$(dirname "$0")/.."
dotnet build TelleLin.Dss.slnx -nologo -v q
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll 14330 TelleLin.Dss.Db/sql/Schema.sql Example/SampleData.sql &
standin=$!
trap 'kill $standin' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null; do sleep 0.2; done
mono Example/bin/Debug/net48/Example.exe
