#!/usr/bin/env bash
# Builds the site, serves it through start.sh with an empty Mono registry of its own and checks the
# HTML that the pages write for chosen browsers and platform settings.
cd "$(dirname "$0")/.." || exit 1
dotnet build src/ClientDeploy.csproj -nologo -v q || exit 1

cab=src/Packages/Video_Engine/VE_Loader.cab
[ -e $cab ] && { echo "$cab is there: the tests need a site without it"; exit 1; }
export MONO_REGISTRY_PATH=$(mktemp -d)
./start.sh > "$MONO_REGISTRY_PATH.log" 2>&1 &
server=$!
trap 'kill $server; wait $server; rm -rf "$MONO_REGISTRY_PATH" "$MONO_REGISTRY_PATH.log" $cab; rmdir -p ${cab%/*} 2>/dev/null' EXIT
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/check.aspx && break; sleep 1; done

passed=0 failed=0
# page FILE USER-AGENT: fetches the page with its headers into $html, without line breaks and tabs.
page() { html=$(curl -s -i -A "$2" "http://127.0.0.1:8080/$1" | tr -d '\r\n\t'); group="$1 ($2)"; }
check() {
    if [ "$1" = "$(grep -qF -- "$2" <<< "$html" && echo has || echo lacks)" ]; then
        passed=$((passed + 1))
    else
        failed=$((failed + 1)); echo "FAIL $group: $1 $2"
    fi
}
# reg KEY NAME VALUE: sets a string value under HKLM\SOFTWARE\Security Systems\KEY.
reg() {
    csharp -e "var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\\Security Systems\\$1\");
               k.SetValue(\"$2\", \"$3\"); k.Close();"
}

IE11='Mozilla/5.0 (Windows NT 10.0; Trident/7.0; rv:11.0) like Gecko'
NOT_SUPPORTED='Ihr Browser unterstützt den Client nicht'
USE_IE='Bitte verwenden Sie einen aktuellen Internet Explorer.'

# loader.aspx: a supported IE gets the loader control, its codebase and parameters from HKLM.
page loader.aspx "$IE11"
check has '<title>ClientDeploy 1,0,0,0 -</title>'
check has 'Cache-Control: no-cache'
check has 'Browser IE , Version 11'
check has "<script>blinkText('textLoaderHeader3')</script>"
check has 'codebase="Packages/loader.cab"><param name="CanLog" value="True"><param name="IsSSL" value="False"><param name="IsLayerOnStates" value="False"></object>'
reg 'Platform' ProductVersion 2.5.0.1
reg 'Platform' LayerOnStates True
reg 'Platform\ITSec' LogDisabled True
page loader.aspx "$IE11"
check has 'codebase="Packages/loader.cab#version=2,5,0,1"><param name="CanLog" value="False"><param name="IsSSL" value="False"><param name="IsLayerOnStates" value="True">'
# The keys are closed after each read, so a changed setting shows on the next load.
reg 'Platform' LayerOnStates False
reg 'Platform\ITSec' LogDisabled False
page loader.aspx "$IE11"
check has '<param name="CanLog" value="True"><param name="IsSSL" value="False"><param name="IsLayerOnStates" value="False">'

# loader.aspx: a too old IE gets both browser errors and the reason, but no control.
page loader.aspx 'Mozilla/4.0 (compatible; MSIE 4.01; Windows 98)'
check has "$NOT_SUPPORTED"
check has "$USE_IE"
check has 'Sie verwenden treten Internet Explorer 4.x'
check lacks '<object'
page loader.aspx 'Mozilla/4.0 (compatible; MSIE 5.0; Windows 98)'
check has 'Sie verwenden Internet Explorer 5.01 oder höher erwartet'
check lacks '<object'

# loader.aspx: other browsers are named with the version after their token, and get no control.
page loader.aspx 'Mozilla/5.0 (Windows NT 10.0) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/58.0 Safari/537.36 OPR/45.0.2552.888'
check has 'Browser Opera , Version 45.0.2552.888'
check has "$USE_IE"
check has 'Kein Internet Explorer entdeckt'
check lacks "$NOT_SUPPORTED"
check lacks '<object'
page loader.aspx 'Mozilla/5.0 (Windows NT 10.0) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/52.0 Safari/537.36 Edge/15.15063'
check has 'Browser Edge , Version 15.15063'
check has 'Kein Internet Explorer entdeckt'
check lacks '<object'

# check.aspx: only the three headers, with nothing to blink.
page check.aspx "$IE11"
check has 'Bitte warten Sie</font>'
check has 'Überprüfung der ActiveX Komponente auf dem Client.'
check has '<p align=center id=><font face="Arial" size="4">Installationen und Prüfungen im Gange'
check lacks "blinkText('"
check lacks '<object'

# custom.aspx: the Access Engine update only for an installed Access Engine, versioned by CAB-Version.
page custom.aspx "$IE11"
check has 'Bitte warten Sie auf das Laden der ActiveX Komponenten'
check has 'Einige ActiveX Komponenten benötigen höhere Rechte.'
check lacks '<OBJECT'
reg 'Platform\InstalledProducts' 'Access Engine' 0
page custom.aspx "$IE11"
check lacks 'textAccessEngineUpdate'
reg 'Platform\InstalledProducts' 'Access Engine' 1
page custom.aspx "$IE11"
check has "codebase='./Packages/DlgMgrAX-IE.cab' >"
reg 'Access Engine\DialogManager' CAB-Version 1.2.3
page custom.aspx "$IE11"
check has '<p align=center id=textAccessEngineUpdate><font face="Arial" size="4">Zugriffsmodul-Aktualisierung</font>'
check has "<script>blinkText('textAccessEngineUpdate')</script><OBJECT"
check has "codebase='./Packages/DlgMgrAX-IE.cab#version=1,2,3' >"
check has "</OBJECT><script>blink(false)</script><script>setText('textAccessEngineUpdate', 'Zugriffsmodul-Aktualisierung ist abgeschlossen')</script>"

# custom.aspx: the Video Engine loader once the server holds its cab, versioned by the application.
mkdir -p ${cab%/*} && touch $cab
page custom.aspx "$IE11"
check has "<div id=divUpdateinfo align=center style='font:bold 14px Arial'></div><script>document.all.divUpdateinfo.innerText='Aktualisierung der Komponente <VE_Loader.cab> ...';</script>"
check has 'codebase="./Packages/Video_Engine/VE_Loader.cab#Version=1,0,0,0"'

# error.aspx: the failure and a link back to loader.aspx.
page error.aspx "$IE11"
check has 'Laden der ActiveX Komponenten fehlgeschlagen'
check has 'Bitte schalten Sie zeitweise den Popup-Blocker aus'
check has "<a href=\"loader.aspx\" style='color:#ffffff;font:bold 14 Arial'>noch einmal versuchen</a>"

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
