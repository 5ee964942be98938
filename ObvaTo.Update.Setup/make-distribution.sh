#!/usr/bin/env bash
# Makes the distribution folder the setup wizard runs from, out of Release builds of this checkout:
#   <dist>/Program Files/Bin          shared libraries of the wizard, the services console, the service programs
#                                     under the names of the wizard's file table (SetupPathHelper), the client, the
#                                     data reader, the report viewer and the adapter setup programs (a server install
#                                     always takes the adapters component)
#   <dist>/Program Files/Bin/x64, x86 the wizard itself (it climbs one folder to Program Files; AssemblyResolver
#                                     loads the shared libraries from Bin)
#   <dist>/Program Files/Data         table rows SyncBase loads (ObvaTo.Update/install/Data)
#   <dist>/Program Files/Schemes      system connection schemes, Reports: system report forms (ObvaTo.Update/install)
#   <dist>/Setup.exe, <dist>/Install  the Windows installer and prerequisites the wizard packs into the update package
#                                     (Update/SetupPackage.zip); on Linux they are empty files.
# Usage: ObvaTo.Update.Setup/make-distribution.sh <dist>
set -euo pipefail
dist="$(realpath -m "${1:?usage: $0 <distribution folder>}")"
cd "$(dirname "$0")/.."

dotnet build ObvaTo.Update.Setup/ObvaTo.Update.Setup.csproj -c Release -m:2 -nr:false
dotnet build ObvaTo.Services.Console/ObvaTo.Services.Console.csproj -c Release -m:2 -nr:false
dotnet build ObvaTo.Adapters.Modem/ObvaTo.Adapters.Modem.csproj -c Release -m:2 -nr:false
dotnet build ObvaTo.Adapters.Setup/ObvaTo.Adapters.Setup.csproj -c Release -m:2 -nr:false
for p in ObvaTo.Client/ObvaTo.Client ObvaTo.DataReader/ObvaTo.DataReader ObvaTo.ReportViewer/ObvaTo.ReportViewer; do
  dotnet build "$p.csproj" -c Release -m:2 -nr:false
done
for p in ObvaTo.Services.AppService/ObvaTo.Services.AppService ObvaTo.Services.DataService/ObvaTo.Services.DataService ObvaTo.Services.TransportService/ObvaTo.Services.TransportService; do
  dotnet build "$p.csproj" -c Release -m:2 -nr:false
done

bin="$dist/Program Files/Bin"
mkdir -p "$bin/x64" "$bin/x86"
cp -r ObvaTo.Update.Setup/bin/Release/net48/. "$bin/"
# The wizard reads its settings files (RegistrySettings.cfg, VspServerConfiguration.cfg) from its own folder on Linux; the
# ones an install recorded there are kept, so a newer distribution made into the same folder finds the installation.
mv -f "$bin"/ObvaTo.Update.Setup.exe* "$bin/x64/"
mv -n "$bin"/*.cfg "$bin/x64/"
rm -f "$bin"/*.cfg
cp "$bin"/x64/* "$bin/x86/"
cp ObvaTo.Services.Console/bin/Release/net48/ObvaTo.Services.Console.exe "$bin/"
for a in ObvaTo.Adapters.Modem/bin/Release/net48/ObvaTo.Adapters.Modem ObvaTo.Adapters.Setup/bin/Release/net48/ObvaTo.Adapters.Setup \
         ObvaTo.Client/bin/Release/net48/ObvaTo.Client ObvaTo.DataReader/bin/Release/net48/ObvaTo.DataReader ObvaTo.ReportViewer/bin/Release/net48/ObvaTo.ReportViewer; do
  cp -n "$(dirname "$a")"/*.dll "$bin/"
  cp "$a.exe" "$bin/"
done
for s in ObvaTo.Services.AppService/bin/Release/net10.0/ObvaTo.Services.AppService ObvaTo.Services.DataService/bin/Release/net10.0/ObvaTo.Services.DataService \
         ObvaTo.Services.TransportService/bin/Release/net10.0/ObvaTo.Services.TransportService; do
  cp "$s" "$bin/$(basename "$s").exe"
  cp "$s.dll" "$s.runtimeconfig.json" "$bin/"
done
cp -r ObvaTo.Update/install/. "$dist/Program Files/"

mkdir -p "$dist/Install/Driver ASSV-030 v2.0/Win7" "$dist/Install/Driver ASSV-030 v2.0/Win8"
cd "$dist"
touch Setup.exe Install/aspnetcore-runtime-5.0.13-win-x64.exe Install/aspnetcore-runtime-5.0.13-win-x86.exe Install/VC_redist.x64.exe \
  Install/VC_redist.x86.exe Install/Windows6.1-KB3063858-x64.msu Install/Windows6.1-KB3063858-x86.msu \
  Install/windowsdesktop-runtime-5.0.13-win-x64.exe Install/windowsdesktop-runtime-5.0.13-win-x86.exe \
  "Install/Driver ASSV-030 v2.0/readme.txt" "Install/Driver ASSV-030 v2.0/version.txt"
for w in 7 8; do
  touch "Install/Driver ASSV-030 v2.0/Win$w/"{dpinst_amd64.exe,dpinst_x86.exe,stmcdc.cat,stmcdc.inf,w${w}_install.bat}
done
echo "Distribution: $dist (start the wizard from \"$bin/x64\")"
