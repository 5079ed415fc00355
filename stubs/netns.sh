#!/bin/bash
# Stand-in for the agent's LAN: network namespace "gfagent" (the agent) and "gfgateway" (its gateway host),
# joined by a veth pair, so the gateway that Ping LAN finds and pings is the project's own, and nothing
# sent inside gfagent can leave the machine.
# Usage: stubs/netns.sh up|down; run a command inside with: ip netns exec gfagent COMMAND
set -e
case "$1" in
up)
    for ns in gfagent gfgateway; do
        [ -e /var/run/netns/$ns ] || ip netns add $ns
        ip -n $ns link set lo up
    done
    ip -n gfagent link show gfa0 >/dev/null 2>&1 || ip link add gfa0 netns gfagent type veth peer name gfg0 netns gfgateway
    ip -n gfagent addr replace 10.77.0.2/24 dev gfa0
    ip -n gfgateway addr replace 10.77.0.1/24 dev gfg0
    ip -n gfagent link set gfa0 up
    ip -n gfgateway link set gfg0 up
    ip -n gfagent route replace default via 10.77.0.1
    ;;
down)
    for ns in gfagent gfgateway; do
        [ ! -e /var/run/netns/$ns ] || ip netns del $ns
    done
    ;;
*)
    echo "usage: $0 up|down" >&2
    exit 2
    ;;
esac
