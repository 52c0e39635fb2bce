/*
 * Static helpers for spatial queries over the current players, dead bodies and vents, plus a
 * stream reader and a list of sabotage task types. The nearest-object searches share one pattern.
 * They scan the candidates and can drop any blocked by Ship or Objects colliders through
 * AnyObjectsBetween. They keep only a strictly smaller distance and return null when nothing
 * qualifies. Distances are 2D Euclidean: players are measured by GetTruePosition, and bodies and
 * vents by their transforms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TownOfImpostors.CustomOptions;
using UnhollowerBaseLib;
using UnityEngine;

namespace TownOfImpostors
{
    public static class Util
    {
        /// <summary>
        /// Copies the stream in 16 KB chunks into a MemoryStream until Read returns 0, then returns
        /// everything read. Reading starts at the stream's current position, and the input is not
        /// disposed here.
        /// </summary>
        public static byte[] ReadFully(System.IO.Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
        
        /// <summary>
        /// Casts from refPlayer's true position toward the target over exactly their distance,
        /// testing only the Ship and Objects layers. For positions (0,0) and (3,4), the direction
        /// is (0.6,0.8) and the length is 5. True means a non-trigger collider lies in the way.
        /// </summary>
        public static bool AnyObjectsBetween(PlayerControl refPlayer, PlayerControl targetPlayer)
        {
            Vector2 origin = refPlayer.GetTruePosition();
            Vector2 diff = targetPlayer.GetTruePosition() - origin;
            float distance = diff.magnitude;
            return PhysicsHelpers.AnyNonTriggersBetween(origin, diff.normalized, distance, ShipAndObjectsMask);
        }

        /// <summary>
        /// Same test toward a fixed point; the body and vent searches use it.
        /// </summary>
        public static bool AnyObjectsBetween(PlayerControl refPlayer, Vector2 targetPos)
        {
            Vector2 origin = refPlayer.GetTruePosition();
            Vector2 diff = targetPos - origin;
            float distance = diff.magnitude;
            return PhysicsHelpers.AnyNonTriggersBetween(origin, diff.normalized, distance, ShipAndObjectsMask);
        }

        /// <summary>
        /// Layer mask of the Ship and Objects layers, computed once when Util is initialised.
        /// </summary>
        public static readonly int ShipAndObjectsMask = LayerMask.GetMask("Ship", "Objects");

        /// <summary>
        /// The five sabotage repair task types, held in one static list shared by all callers.
        /// </summary>
        public static List<TaskTypes> SabotageTasks = new List<TaskTypes>()
        {
            TaskTypes.FixComms,
            TaskTypes.FixLights,
            TaskTypes.ResetReactor,
            TaskTypes.ResetSeismic,
            TaskTypes.RestoreOxy
        };

        /// <summary>
        /// Returns every player whose id is absent from the infection array, in AllPlayerControls
        /// order; with an empty array, everyone is returned. Each entry's Object must be non-null,
        /// since its PlayerId is read directly.
        /// </summary>
        public static List<PlayerControl> GetCrewMates(Il2CppReferenceArray<GameData.PlayerInfo> infection)
        {
            List<PlayerControl> crewmates = new List<PlayerControl>();
            for (int i = 0; i < PlayerControl.AllPlayerControls.Count; i++)
            {
                bool isImpostor = false;
                for (int j = 0; j < infection.Count; j++)
                {
                    if (PlayerControl.AllPlayerControls[i].PlayerId == infection[j].Object.PlayerId)
                    {
                        isImpostor = true;
                        break;
                    }
                }
                if (isImpostor == false)
                {
                    crewmates.Add(PlayerControl.AllPlayerControls[i]);
                }
            }
            return crewmates;
        }

        /// <summary>
        /// Skips null, dataless, dead and vented players, players blocked from view when
        /// raycastObjects is set, and refPlayer itself. Because the comparison is strict, of two
        /// players at the same distance the earlier one in AllPlayerControls wins. Returns null
        /// when none remain.
        /// </summary>
        public static PlayerControl GetClosestPlayer(PlayerControl refplayer, bool raycastObjects)
        {
            double mindist = double.MaxValue;
            PlayerControl closestplayer = null;
            for (int i = 0; i < PlayerControl.AllPlayerControls.Count; i++)
            {
                if (PlayerControl.AllPlayerControls[i] == null || PlayerControl.AllPlayerControls[i].Data == null || PlayerControl.AllPlayerControls[i].Data.IsDead || PlayerControl.AllPlayerControls[i].inVent)
                {
                    continue;
                }
                if (raycastObjects && AnyObjectsBetween(refplayer, PlayerControl.AllPlayerControls[i]))
                {
                    continue;
                }

                if (PlayerControl.AllPlayerControls[i].PlayerId != refplayer.PlayerId)
                {
                    double dist = GetTrueDistBetweenPlayers(PlayerControl.AllPlayerControls[i], refplayer);
                    if (dist < mindist)
                    {
                        mindist = dist;
                        closestplayer = PlayerControl.AllPlayerControls[i];
                    }
                }
            }
            return closestplayer;
        }

        /// <summary>
        /// Uses the same scan, self-exclusion and tie rule as GetClosestPlayer, with its own filter
        /// on the candidates, and returns null when none qualify.
        /// </summary>
        public static PlayerControl GetClosestDeadPlayer(PlayerControl refplayer, bool raycastObjects)
        {
            double mindist = double.MaxValue;
            PlayerControl closestPlayer = null;
            for (int i = 0; i < PlayerControl.AllPlayerControls.Count; i++)
            {
                if (PlayerControl.AllPlayerControls[i] == null || PlayerControl.AllPlayerControls[i].Data == null || !PlayerControl.AllPlayerControls[i].Data.IsImpostor)
                {
                    continue;
                }
                if (raycastObjects && AnyObjectsBetween(refplayer, PlayerControl.AllPlayerControls[i]))
                {
                    continue;
                }

                if (PlayerControl.AllPlayerControls[i].PlayerId != refplayer.PlayerId)
                {
                    double dist = GetTrueDistBetweenPlayers(PlayerControl.AllPlayerControls[i], refplayer);
                    if (dist < mindist)
                    {
                        mindist = dist;
                        closestPlayer = PlayerControl.AllPlayerControls[i];
                    }
                }
            }
            return closestPlayer;
        }

        /// <summary>
        /// Searches every DeadBody in the scene, measuring from its transform.localPosition to
        /// refPlayer's true position. A body counts only if its ParentId resolves to a player with
        /// Data and that player is not refPlayer; returns null when none qualify.
        /// </summary>
        public static DeadBody GetClosestDeadBody(PlayerControl refPlayer, bool raycastObjects)
        {
            double mindist = double.MaxValue;
            DeadBody closestBody = null;
            List<DeadBody> bodies = UnityEngine.Object.FindObjectsOfType<DeadBody>().ToList();
            if (bodies != null && bodies.Count > 0)
            {
                for (int k = 0; k < bodies.Count; k++)
                {
                    if (raycastObjects && AnyObjectsBetween(refPlayer, bodies[k].transform.localPosition))
                    {
                        continue;
                    }
                    PlayerControl player = GetPlayerById(bodies[k].ParentId);
                    if (player != null && player.Data != null)
                    {
                        if (player.PlayerId != refPlayer.PlayerId)
                        {
                            double dist = Vector2.Distance(bodies[k].transform.localPosition, refPlayer.GetTruePosition());
                            if (dist < mindist)
                            {
                                mindist = dist;
                                closestBody = bodies[k];
                            }
                        }
                    }
                }
            }
            return closestBody;
        }

        /// <summary>
        /// Linear scan of AllPlayerControls that returns the first player with that id, or null
        /// when none has it.
        /// </summary>
        public static PlayerControl GetPlayerById(byte id)
        {
            for (int i = 0; i < PlayerControl.AllPlayerControls.Count; i++)
            {
                if (PlayerControl.AllPlayerControls[i].PlayerId == id)
                {
                    return PlayerControl.AllPlayerControls[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the nearest vent by transform.position, filtered only by the optional
        /// line-of-sight test. Returns null only if the scene has no vents or all of them are
        /// blocked.
        /// </summary>
        public static Vent GetClosestVent(PlayerControl refPlayer, bool raycastObjects)
        {
            double mindist = double.MaxValue;
            Vent closestvent = null;
            List<Vent> vents = UnityEngine.Object.FindObjectsOfType<Vent>().ToList();
            if (vents != null && vents.Count > 0)
            {
                for (int k = 0; k < vents.Count; k++)
                {
                    if (raycastObjects && AnyObjectsBetween(refPlayer, vents[k].transform.position))
                    {
                        continue;
                    }
                    double dist = Vector2.Distance(vents[k].transform.position, refPlayer.GetTruePosition());
                    if (dist < mindist)
                    {
                        mindist = dist;
                        closestvent = vents[k];
                    }
                }
            }
            return closestvent;
        }

        /// <summary>
        /// Plain 2D distance that ignores z: a player at (1,1) and a body at (4,5) give sqrt(9+16)
        /// = 5. It uses the body's localPosition, as GetClosestDeadBody does.
        /// </summary>
        public static double GetDistBetweenBodyAndPlayer(DeadBody body, PlayerControl refPlayer)
        {
            Vector2 pos = refPlayer.GetTruePosition();
            Vector3 objPos = body.transform.localPosition;

            return Math.Sqrt((pos[0] - objPos[0]) * (pos[0] - objPos[0]) + (pos[1] - objPos[1]) * (pos[1] - objPos[1]));
        }

        /// <summary>
        /// Same formula between two players' true positions; swapping the arguments gives the same
        /// result.
        /// </summary>
        public static double GetTrueDistBetweenPlayers(PlayerControl player, PlayerControl refPlayer)
        {
            Vector2 pos = refPlayer.GetTruePosition();
            Vector2 otherPos = player.GetTruePosition();

            return Math.Sqrt((pos[0] - otherPos[0]) * (pos[0] - otherPos[0]) + (pos[1] - otherPos[1]) * (pos[1] - otherPos[1]));
        }
    }
}
