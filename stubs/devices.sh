#!/usr/bin/env bash
# Stand-in for the board's serial ports: links COM1 to COM7 in the folder it is run from to ptys
# (socat), each with its device's stand-in on the far end, runs the command it is given, then ends
# what it started. COM1, the Bluetooth console: the command in $BT_PEER (a sink when unset).
# COM2, the Iridium modem: modem.py.
# COM3 to COM7 (SBE41, Elmo, FLBB, Optode, GPS): sinks.
pids=""
link() { socat -lf /dev/null "pty,link=$1,raw,echo=0" "SYSTEM:$2" & pids="$pids $!"; }
export BT_PEER=${BT_PEER:-cat >/dev/null 2>&1}
link COM1 'eval "$BT_PEER",pty,setsid,ctty,echo=0'
link COM2 "python3 $(dirname "$0")/modem.py"
for n in 3 4 5 6 7; do link COM$n "cat >/dev/null"; done
for n in 1 2 3 4 5 6 7; do
  t=0; while [ ! -e COM$n ] && [ $t -lt 100 ]; do sleep 0.1; t=$((t + 1)); done
done
"$@"; rc=$?
tree() { echo "$1"; for kid in $(pgrep -P "$1"); do tree "$kid"; done; }
kill $(for pid in $pids; do tree "$pid"; done) 2>/dev/null
wait
rm -f COM[1-7]
exit $rc
