#!/usr/bin/env bash
# Starts the game: builds, starts the stand-in servers (stubs/GameServer), then the player
# (stubs/UnityPlayer) with this script's arguments (e.g. a command file); stops the servers when
# the player quits. Ports: GAME_SERVER_PORT, GAME_CHAT_PORT, GAME_HTTP_PORT (9000, 9001, 8080).
set -euo pipefail
cd "$(dirname "$0")"

export GAME_SERVER_PORT="${GAME_SERVER_PORT:-9000}"
export GAME_CHAT_PORT="${GAME_CHAT_PORT:-9001}"
export GAME_HTTP_PORT="${GAME_HTTP_PORT:-8080}"
export GAME_RESOURCES="${GAME_RESOURCES:-$PWD/src/Resources}"
# The fixed web address in the code reaches the local web server (the version file names the game servers).
export GAME_HOSTMAP="${GAME_HOSTMAP:-203.0.113.10:80=127.0.0.1:$GAME_HTTP_PORT}"
SERVER_LOG="${SERVER_LOG:-${TMPDIR:-/tmp}/gameserver.log}"

echo "start: building ..." >&2
for project in stubs/GameServer/GameServer.csproj stubs/UnityPlayer/UnityPlayer.csproj; do
	if ! out="$(dotnet build "$project" -nologo -v q 2>&1)"; then
		echo "$out" >&2
		exit 1
	fi
done

dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll >"$SERVER_LOG" 2>&1 &
SERVER_PID=$!
trap 'kill "$SERVER_PID" 2>/dev/null || true; wait "$SERVER_PID" 2>/dev/null || true' EXIT

for port in "$GAME_SERVER_PORT" "$GAME_CHAT_PORT" "$GAME_HTTP_PORT"; do
	for _ in $(seq 1 100); do
		if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
			break
		fi
		if ! kill -0 "$SERVER_PID" 2>/dev/null; then
			echo "start: the server stopped, see $SERVER_LOG" >&2
			exit 1
		fi
		sleep 0.2
	done
done
if ! kill -0 "$SERVER_PID" 2>/dev/null; then
	echo "start: the server stopped (port in use?), see $SERVER_LOG" >&2
	exit 1
fi
echo "start: servers up (log: $SERVER_LOG)" >&2

dotnet stubs/UnityPlayer/bin/Debug/net10.0/UnityPlayer.dll "$@"
