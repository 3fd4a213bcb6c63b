#!/usr/bin/env bash
# Starts the game: the game-server stand-in on 127.0.0.1 (port GAME_SERVER_PORT, 8089 unless set),
# then the host (example/), which plays the Unity player's part, with http_proxy pointing at the
# server; the server stops when the host ends. Commands are read from standard input (README.md).
cd "$(dirname "$0")" || exit 1
dotnet build example/Host.csproj -nologo -v q >&2 || exit 1
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q >&2 || exit 1
export GAME_SERVER_PORT=${GAME_SERVER_PORT:-8089}
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do
  (exec 3<>/dev/tcp/127.0.0.1/"$GAME_SERVER_PORT") 2>/dev/null && break
  sleep 0.2
done
http_proxy=http://127.0.0.1:$GAME_SERVER_PORT dotnet example/bin/Debug/net10.0/Host.dll "$@"
