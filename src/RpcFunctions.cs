/*
 * Each Rpc method writes its CustomRPC id and a few bytes through SendRpc, then runs the matching
 * apply method here, so the sender's state changes at once. The other clients run the same apply
 * methods when the messages arrive. The apply methods change static state shared with the role
 * plug-ins: role lists, stored looks and disguises, and dragged bodies. Clients therefore agree as
 * long as each applies the same messages. Most payloads are player ids; RpcSetRoles and
 * RpcSyncSettings pack lists of bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hazel;
using UnityEngine;

namespace TownOfImpostors
{
    /// <summary>
    /// Each Rpc method sends its RPC to the other clients and applies it here; the other methods
    /// apply an RPC that PlayerControlPatch's switch has received.
    /// </summary>
    public static class RpcFunctions
    {
        private static void SendRpc(CustomRPC rpc, params byte[] data)
        {
            // Every message goes out from the local player's NetId with Reliable delivery, and the
            // bytes follow the RPC id as they are given.
            MessageWriter writer = AmongUsClient.Instance.StartRpc(PlayerControl.LocalPlayer.NetId, (byte)rpc, SendOption.Reliable);
            writer.Write(data);
            writer.EndMessage();
        }

        private static DeadBody FindBody(byte playerId)
        {
            // The body is found by the id of the player who died. The result is null when that
            // player has no body left, for example after a revive or a disposal.
            return UnityEngine.Object.FindObjectsOfType<DeadBody>().FirstOrDefault(body => body.ParentId == playerId);
        }

        /// <summary>
        /// Each call builds a new array, but it holds the plug-ins' own list objects, so SetRoles
        /// fills those lists directly. Its order must match the counts in RpcSetRoles.
        /// </summary>
        private static List<byte>[] RoleLists => new[] { SheriffPlugin.Sheriffs, DoctorPlugin.Doctors, JesterPlugin.Jesters, AgentPlugin.Agents };

        /// <summary>
        /// Gives the roles at random, in the order of RoleLists, one role at most per crewmate.
        /// </summary>
        public static void RpcSetRoles(List<PlayerControl> crewmates)
        {
            // One count per RoleLists entry, in the same order; the Jester toggle gives 0 or 1.
            int[] counts =
            {
                CustomGameOptions.GetValueFromReference(OptionTitle.SheriffCount),
                CustomGameOptions.GetValueFromReference(OptionTitle.DoctorCount),
                CustomGameOptions.GetBoolFromReference(OptionTitle.JesterToggle) ? 1 : 0,
                CustomGameOptions.GetValueFromReference(OptionTitle.AgentCount),
            };
            System.Random random = new System.Random();
            // Shuffled by ordering on random keys. Dequeuing from the front then gives out
            // distinct players, so no crewmate gets two roles.
            Queue<PlayerControl> pool = new Queue<PlayerControl>(crewmates.OrderBy(x => random.Next()));
            List<byte> data = new List<byte>();
            foreach (int count in counts)
            {
                // Roles that come later get fewer players once the pool runs out. For example, 3
                // crewmates with Sheriff 1, Doctor 1, Jester on and Agent 1 leave the Agent with
                // min(1, 0) = 0.
                int given = Math.Min(count, pool.Count);
                // The payload holds, for each role, a count byte followed by that many player ids;
                // for example, one Sheriff and no Doctor starts [1, id, 0, ...].
                data.Add((byte)given);
                for (int i = 0; i < given; i++)
                {
                    data.Add(pool.Dequeue().PlayerId);
                }
            }
            SendRpc(CustomRPC.SetRoles, data.ToArray());
            // The sender applies its own roles by reading back the same bytes it sent.
            SetRoles(new MessageReader(data.ToArray()));
        }

        public static void SetRoles(MessageReader reader)
        {
            foreach (List<byte> roleList in RoleLists)
            {
                // Each list is cleared before it is read, so a new assignment replaces the old
                // roles rather than adding to them.
                roleList.Clear();
                int count = reader.ReadByte();
                for (int i = 0; i < count; i++)
                {
                    roleList.Add(reader.ReadByte());
                }
            }
            // Only the first Jester is kept as PlayerControlJester. It is null when the toggle was
            // off or no crewmate was left for the role.
            JesterPlugin.PlayerControlJester = JesterPlugin.Jesters.Count > 0 ? Util.GetPlayerById(JesterPlugin.Jesters[0]) : null;
        }

        public static void RpcSyncSettings()
        {
            // One byte per option, in GameOptions order, with no count, so both sides must hold
            // the same table.
            SendRpc(CustomRPC.SyncSettings, CustomGameOptions.GameOptions.Select(option => option.byteValue).ToArray());
        }

        public static void SyncSettings(MessageReader reader)
        {
            // Reads exactly GameOptions.Length bytes, so the table's length and order must match
            // the sender's.
            for (int i = 0; i < CustomGameOptions.GameOptions.Length; i++)
            {
                CustomGameOptions.GameOptions[i].byteValue = reader.ReadByte();
            }
        }

        public static void RpcSheriffKill()
        {
            // The target is whoever SheriffPlugin holds as closest right now, so that field must
            // be set before this call.
            byte[] data = { PlayerControl.LocalPlayer.PlayerId, SheriffPlugin.closestTargetPlayer.PlayerId };
            SendRpc(CustomRPC.SheriffKill, data);
            SheriffKill(new MessageReader(data));
        }

        /// <summary>
        /// An impostor target dies; otherwise the Sheriff dies, after the target when
        /// SheriffCanKillNonImpostors is on. MurderPlayer lets a Sheriff kill through its patches.
        /// </summary>
        public static void SheriffKill(MessageReader reader)
        {
            PlayerControl sheriff = Util.GetPlayerById(reader.ReadByte());
            PlayerControl target = Util.GetPlayerById(reader.ReadByte());
            // Three outcomes. An impostor target dies. A non-impostor target with the option on
            // dies, and then the Sheriff dies. With the option off, only the Sheriff dies.
            if (target.Data.IsImpostor || CustomGameOptions.GetBoolFromReference(OptionTitle.SheriffCanKillNonImpostors))
            {
                sheriff.MurderPlayer(target);
            }
            if (!target.Data.IsImpostor)
            {
                sheriff.MurderPlayer(sheriff);
            }
            // Each client stamps this time with its own clock, in UTC.
            SheriffPlugin.lastKilled = DateTime.UtcNow;
        }

        public static void RpcRevivePlayer(byte playerId, byte doctorId)
        {
            SendRpc(CustomRPC.RevivePlayer, playerId, doctorId);
            RevivePlayer(playerId, doctorId);
        }

        /// <summary>
        /// The player lives again where its body lay, and the body goes.
        /// </summary>
        public static void RevivePlayer(byte playerId, byte doctorId)
        {
            PlayerControl player = Util.GetPlayerById(playerId);
            DeadBody body = FindBody(playerId);
            // Nothing happens when the player is unknown or its body is gone, so a second revive
            // of the same player is ignored.
            if (player == null || body == null) return;
            player.Revive();
            player.transform.position = body.transform.position;
            UnityEngine.Object.Destroy(body.gameObject);
        }

        public static void RpcActivateDisguise()
        {
            // Sends both ids; each receiver looks them up and runs ActivateDisguise as this client
            // does.
            SendRpc(CustomRPC.StartDisguise, PlayerControl.LocalPlayer.PlayerId, DisguisePlugin.targetPlayer.PlayerId);
            ActivateDisguise(PlayerControl.LocalPlayer, DisguisePlugin.targetPlayer);
        }

        public static void RpcDeactivateDisguise(byte playerId)
        {
            // Undoing a disguise is a disguise as oneself: both ids are the player's own, so the
            // player's stored look is put back.
            SendRpc(CustomRPC.StartDisguise, playerId, playerId);
            PlayerControl player = Util.GetPlayerById(playerId);
            ActivateDisguise(player, player);
        }

        /// <summary>
        /// The player takes the target's real look; disguised as itself, it shows its own again.
        /// </summary>
        public static void ActivateDisguise(PlayerControl player, PlayerControl target)
        {
            // Both looks are stored the first time a player is seen, before any change, and an
            // entry is never overwritten here. So the stored look stays the player's real one even
            // while the player is disguised.
            foreach (PlayerControl p in new[] { player, target })
            {
                if (!DisguisePlugin.storedPlayerLooks.ContainsKey(p.PlayerId))
                {
                    DisguisePlugin.storedPlayerLooks[p.PlayerId] = new DisguisePlugin.DisguiseProperty
                    {
                        ColorId = p.Data.ColorId, SkinId = p.Data.SkinId, HatId = p.Data.HatId, PetId = p.Data.PetId,
                        Name = p.Data.PlayerName, NameColor = p.nameText.Color
                    };
                }
            }
            // The stored look is the target's real one, so copying someone who is already
            // disguised copies who they really are.
            DisguisePlugin.DisguiseProperty look = DisguisePlugin.storedPlayerLooks[target.PlayerId];
            player.SetColor(look.ColorId);
            player.SetSkin(look.SkinId);
            player.SetHat(look.HatId, look.ColorId);
            player.SetPet(look.PetId);
            player.SetName(look.Name, false);
            player.nameText.Color = look.NameColor;
            // Records whom each player now looks like; a player disguised as itself records its
            // own id.
            DisguisePlugin.currentDisguises[player.PlayerId] = target.PlayerId;
            if (player == PlayerControl.LocalPlayer)
            {
                // Only the local player's flag is kept; it is true while that player looks like
                // someone else.
                DisguisePlugin.disguiseActivated = player != target;
            }
        }

        public static void RpcClearAllDisguises()
        {
            // Only the id is sent; each client then clears the disguises it holds.
            SendRpc(CustomRPC.ClearAllDisguises);
            DisguisePlugin.ClearAllDisguises();
        }

        public static void RpcDragBody(byte playerId, byte bodyId)
        {
            SendRpc(CustomRPC.DragBody, playerId, bodyId);
            DragBody(playerId, bodyId);
        }

        /// <summary>
        /// The player drags the body of the player whose id is bodyId.
        /// </summary>
        public static void DragBody(byte playerId, byte bodyId)
        {
            PlayerControl player = Util.GetPlayerById(playerId);
            DeadBody body = FindBody(bodyId);
            // Ignored when the player or body cannot be found, or when the player already drags a
            // body, so a repeated message does not start a second drag.
            if (player == null || body == null || DragBodyPlugin.dragBodyProperties.ContainsKey(playerId)) return;
            DragBodyPlugin.AddDragBodyProperty(playerId, player, Util.GetPlayerById(bodyId), body, player.transform.position);
        }

        public static void RpcDropBody(byte playerId)
        {
            SendRpc(CustomRPC.DropBody, playerId);
            DropBody(playerId);
        }

        public static void DropBody(byte playerId)
        {
            // Dropping while not dragging does nothing.
            if (DragBodyPlugin.dragBodyProperties.ContainsKey(playerId))
            {
                DragBodyPlugin.RemoveDragBodyProperty(playerId);
            }
        }

        public static void RpcDisposeBody(byte playerId)
        {
            SendRpc(CustomRPC.DisposeBody, playerId);
            DisposeBody(playerId);
        }

        /// <summary>
        /// The body that the player drags is removed, and the drag ends.
        /// </summary>
        public static void DisposeBody(byte playerId)
        {
            if (!DragBodyPlugin.dragBodyProperties.ContainsKey(playerId)) return;
            // The body is read from the drag record before the record is removed, because that
            // record is where the body comes from.
            DeadBody body = DragBodyPlugin.GetDragBodyProperty(playerId).deadBody;
            DragBodyPlugin.RemoveDragBodyProperty(playerId);
            UnityEngine.Object.Destroy(body.gameObject);
        }

        public static void RpcDropAllBodies()
        {
            // Only the id is sent; each client drops every drag it holds.
            SendRpc(CustomRPC.DropAllBodies);
            DragBodyPlugin.DropAllBodies();
        }
    }
}
