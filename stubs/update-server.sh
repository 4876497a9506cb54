#!/usr/bin/env bash
# Stand-in for the update server, which is not part of this project: serves a fresh folder over
# HTTP on 127.0.0.1 with python3's http.server. Usage: update-server.sh [port], port 5000 by default.
# Files: `version` holds $VERSION (0.1.0 when unset; set empty, the reply is blank), and the
# placeholder components that Install downloads, `Updater.exe` and `packages.zip` (holding
# `PluginUpdater.exe`).
set -eu
port=${1:-5000}
dir=$(mktemp -d)
cd "$dir"
printf '%s' "${VERSION-0.1.0}" >version
echo 'placeholder Updater.exe' >Updater.exe
echo 'placeholder PluginUpdater.exe' >PluginUpdater.exe
python3 -m zipfile -c packages.zip PluginUpdater.exe
rm PluginUpdater.exe
exec python3 -m http.server "$port" --bind 127.0.0.1
