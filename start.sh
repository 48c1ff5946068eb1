#!/usr/bin/env bash
# Starts the game: builds, serves the hot resources (hotres/ on 127.0.0.1:20080, as hotres.example),
# starts the game server stand-in (127.0.0.1:8000) and runs the player in the foreground with this
# script's stdin; the two servers started here are stopped when the player exits.
set -e
cd "$(dirname "$0")"

dotnet build Game.sln -nologo -v q -clp:ErrorsOnly

grep -q '[[:space:]]hotres\.example\([[:space:]]\|$\)' /etc/hosts || echo '127.0.0.1 hotres.example' >> /etc/hosts

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
await() { for _ in $(seq 100); do listening "$1" && return; sleep 0.1; done; echo "nothing listens on port $1" >&2; }

pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
if ! listening 20080; then
  (cd hotres && exec python3 -m http.server 20080 --bind 127.0.0.1 >/dev/null 2>&1) &
  pids+=($!)
fi
if ! listening 8000; then
  # a coprocess: the server reads commands on stdin and quits at its end, so its stdin stays open
  coproc GAMESERVER { exec mono stubs/GameServer/bin/Debug/net48/GameServer.exe >/dev/null 2>&1; }
  pids+=("$GAMESERVER_PID")
fi
await 20080
await 8000

set +e
GAME_SERVER_IP=127.0.0.1 mono example/bin/Debug/net48/Player.exe
