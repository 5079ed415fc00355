#!/usr/bin/env bash
# Builds everything, then runs all tests inside the agent's network namespace (stubs/netns.sh), where the
# "gateway" that Ping LAN finds is the project's own host. Needs root (namespaces, tcpdump).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build CoreWlcClient.slnx
install -D -m 755 stubs/PacketCapture/PacketCapture "/Gardafen Agent/PacketCapture"
bash stubs/netns.sh up
DOTNET_CLI_TELEMETRY_OPTOUT=1 ip netns exec gfagent dotnet test CoreWlcClient.slnx --no-build
