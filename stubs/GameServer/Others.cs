// Stand-in for the game server: events, rewards, messages, allies and the debug cheats. Rewards
// that the seed does not describe come back empty.
using System;
using System.Collections.Generic;
using System.Linq;
using Protos;

namespace GameServer
{
    public sealed partial class Rpcs
    {
        private void OtherHandlers()
        {
            On<InterstitialMessageRequest, InterstitialMessageResponse>("PlayerRpc", "InterstitialMessage", r =>
            {
                var reply = new InterstitialMessageResponse();
                reply.Messages.AddRange(Player.InterstitialMessages);
                return reply;
            });
            On<ClaimRequest, ClaimResponse>("PlayerRpc", "Claim", r => new ClaimResponse
            {
                Id = r.Id, InventoryDelta = new InventoryDelta(), CurrentServerTime = NowSeconds(), EnergyFullTime = Player.EnergyFullTime, StaminaFullTime = Player.StaminaFullTime
            });
            On<SetAllowPushNotificationsRequest, SetAllowPushNotificationsResponse>("PlayerRpc", "SetAllowPushNotifications", r =>
            {
                Player.AllowPushNotifications = r.AllowPushNotifications;
                return new SetAllowPushNotificationsResponse();
            });
            On<UnlockNexusEventRequest, UnlockNexusEventResponse>("PlayerRpc", "UnlockNexusEvent", r =>
            {
                NexusMapEvent nexusEvent = Player.NexusMapEvent.FirstOrDefault(e => e.Id == r.NexusEventId);
                if (nexusEvent == null)
                {
                    throw new RpcException(400, "INVALID_DATA no nexus event " + r.NexusEventId);
                }
                Pay(r.InvItemId, r.InvItemQty);
                nexusEvent.LastUnlockedUnixTimestamp = NowSeconds();
                return new UnlockNexusEventResponse { NexusEventId = r.NexusEventId, InvItemId = r.InvItemId, InvItemQty = r.InvItemQty, TimeUnlockedUnixTime = nexusEvent.LastUnlockedUnixTimestamp };
            });

            // Allies: the list is kept in the state.
            On<AllyListRequest, AllyListResponse>("AllyListRpc", "GetAllyList", r => AllyList());
            On<AllyListRequest, AllyListResponse>("AllyListRpc", "GrantRandomAllies", r => AllyList());
        }

        private AllyListResponse AllyList()
        {
            var reply = new AllyListResponse { AllyList = new AllyList { MaxSize = State.AllyMaxSize } };
            reply.AllyList.Ally.AddRange(State.Allies);
            return reply;
        }
    }
}
