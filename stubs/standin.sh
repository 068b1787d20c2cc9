#!/usr/bin/env bash
# Runs the plain ADMA stand-in (stubs/AdmaStandIn, for test runs only) in a network namespace of its own, joined to this
# machine by a veth pair: the stand-in at 10.231.0.30/24 in namespace "admastandin", this machine's side 10.231.0.1/24.
# Needs root (ip netns), iproute2, curl and the .NET SDK.
#   stubs/standin.sh start   build, set up, start in the background, wait until its HTTP answers
#   stubs/standin.sh stop    stop the stand-in, remove veth pair and namespace
set -euo pipefail
NS=admastandin HOST_IF=admasi-host DEV_IF=admasi-dev HOST_IP=10.231.0.1 DEV_IP=10.231.0.30
HERE=$(cd "$(dirname "$0")" && pwd)
ART=/tmp/art-standin PIDFILE=/tmp/admastandin.pid LOG=/tmp/admastandin.log
DLL=$ART/bin/AdmaStandIn/debug/AdmaStandIn.dll

stop() {
  if [ -f "$PIDFILE" ]; then kill "$(cat "$PIDFILE")" 2>/dev/null || true; rm -f "$PIDFILE"; fi
  ip link del "$HOST_IF" 2>/dev/null || true
  ip netns del "$NS" 2>/dev/null || true
}

case "${1:-}" in
  start)
    stop
    dotnet build "$HERE/AdmaStandIn" --artifacts-path "$ART" -v q -nologo >/dev/null
    ip netns add "$NS"
    ip link add "$HOST_IF" type veth peer name "$DEV_IF"
    ip link set "$DEV_IF" netns "$NS"
    ip addr add "$HOST_IP/24" dev "$HOST_IF"
    ip link set "$HOST_IF" up
    ip netns exec "$NS" ip addr add "$DEV_IP/24" dev "$DEV_IF"
    ip netns exec "$NS" ip link set "$DEV_IF" up
    ip netns exec "$NS" ip link set lo up
    ip netns exec "$NS" dotnet "$DLL" "$HERE/AdmaStandIn/standin.gsci" >"$LOG" 2>&1 &
    echo $! >"$PIDFILE"
    for _ in $(seq 60); do
      curl -s -m 1 -o /dev/null "http://$DEV_IP/FWNo" && { cat "$LOG"; exit 0; }
      sleep 0.5
    done
    echo "the stand-in does not answer, see $LOG" >&2; stop; exit 1 ;;
  stop) stop ;;
  *) sed -n '2,6p' "$0" >&2; exit 2 ;;
esac
