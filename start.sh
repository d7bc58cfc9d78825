#!/bin/bash
# Builds and starts melnerex.exe under Mono: starts the cloud stand-in from stubs/ on 127.0.0.1:8765 when it
# isn't running, and runs the window under Xvfb when there is no display.
set -eu
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build melnerex.slnx >/dev/null
if ! (exec 3<>/dev/tcp/127.0.0.1/8765) 2>/dev/null; then
  setsid nohup mono stubs/CloudServer/bin/Debug/net48/CloudServer.exe 8765 >/tmp/melnerex-cloud.log 2>&1 </dev/null &
  sleep 2
fi
if [ -n "${DISPLAY:-}" ]; then
  exec mono melnerex/bin/Debug/net48/melnerex.exe
else
  exec xvfb-run -a -s "-screen 0 1400x900x24" mono melnerex/bin/Debug/net48/melnerex.exe
fi
