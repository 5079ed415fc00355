#!/usr/bin/env bash
# Starts the agent on this machine with its stand-ins, inside the project's network namespace "gfagent"
# (stubs/netns.sh), where every stand-in listens on 127.0.0.1:
#   stubs/ManagerServer (manager server + CloudShark, https://localhost:8443), stubs/SpeedTestServer (47801/47802),
#   dnsmasq (DNS on 53535, knows agent.gardafen.test), moto_server (S3 on 5055), netcat as the UI (13000),
#   stubs/PacketCapture (capture program), stubs/lib/ManagedWifi/sample-radio.txt (the Wi-Fi radio).
# Type ServiceCommands numbers (128 Enter_UI ... 135 StartManualTest) at the prompt; Ctrl-D stops everything.
# Needs root. Work files go to /tmp/gardafen-run.
set -euo pipefail
cd "$(dirname "$0")/.."
run=/tmp/gardafen-run
bin=bin/Debug/net48
dotnet build CoreWlcClient.slnx -v q -nologo
bash stubs/netns.sh up
in_ns() { ip netns exec gfagent "$@"; }

mkdir -p "$run"
[ -f "$run/state.txt" ] || cp -r stubs/ManagerServer/profiles stubs/ManagerServer/state.txt "$run/"
install -D -m 755 stubs/PacketCapture/PacketCapture "/Gardafen Agent/PacketCapture"
data="/usr/share/Gardafen Agent"
mkdir -p "$data"
cp stubs/gardafen_do_not_delete.txt "$data/"
cp stubs/lib/ManagedWifi/sample-radio.txt "$bin/wlan-radio.txt"

pids=()
trap 'kill "${pids[@]}" 2>/dev/null' EXIT INT TERM
ip netns exec gfagent mono stubs/ManagerServer/bin/Debug/net48/ManagerServer.exe 8443 "$run" & pids+=($!)
ip netns exec gfagent mono stubs/SpeedTestServer/bin/Debug/net48/SpeedTestServer.exe 47801 47802 "Local Speed Server" Gardafen 52.5 13.4 > "$run/speedtest.log" & pids+=($!)
ip netns exec gfagent dnsmasq --keep-in-foreground --conf-file=/dev/null --no-resolv --no-hosts --bind-interfaces --listen-address=127.0.0.1 \
    --port=53535 --address=/agent.gardafen.test/10.77.0.5 --pid-file= 2> "$run/dnsmasq.log" & pids+=($!)
ip netns exec gfagent moto_server -H 127.0.0.1 -p 5055 > "$run/s3.log" 2>&1 & pids+=($!)
ip netns exec gfagent nc -dlk 127.0.0.1 13000 & pids+=($!)
sleep 5
in_ns curl -s -X PUT http://127.0.0.1:5055/gardafen-captures > /dev/null
cert-sync --quiet --user "$run/localhost.pem"
in_ns mono "$bin/CoreWlcClient.exe"
