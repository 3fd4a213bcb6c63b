#!/bin/sh
# Starts the game: builds it and runs the host (example/), which plays the Unity player's part.
# Commands are read from standard input, one a line; see README.md.
cd "$(dirname "$0")" || exit 1
dotnet build example/Host.csproj -nologo -v q >&2 || exit 1
exec dotnet example/bin/Debug/net10.0/Host.dll "$@"
