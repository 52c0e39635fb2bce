/*
 * Tracks bodies being dragged, keyed by a byte id. DragBodySearchUpdate stores the body within
 * reach of the local impostor in closestDeadBody and closestDeadPlayer. AddDragBodyProperty
 * registers a drag and caches its transforms and rigidbodies. DragBodyMoveUpdate then steers every
 * registered body toward its dragger. RemoveDragBodyProperty and DropAllBodies stop a body and
 * delete its entry, and IsNearVent applies the same reach to vents.
 */
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace TownOfImpostors
{
    public static class DragBodyPlugin
    {
        public static PlayerControl closestDeadPlayer = null;
        public static DeadBody closestDeadBody = null;
        public static bool inVent = false;
        public static Dictionary<byte, DragBodyProperty> dragBodyProperties = new Dictionary<byte, DragBodyProperty>();
        /// <summary>
        /// How near a body or a vent must be, in units.
        /// </summary>
        public const float Reach = 1f;
        /// <summary>
        /// How fast a dragged body closes the gap to its dragger, per second.
        /// </summary>
        public const float DragSpeed = 5f;
        public static void Reset()
        {
            // A new empty map replaces the old one. Unlike DropAllBodies, this does not zero any
            // body's velocity.
            dragBodyProperties = new Dictionary<byte, DragBodyProperty>();
            closestDeadPlayer = null;
            closestDeadBody = null;
            inVent = false;
        }
        public static void AddDragBodyProperty(byte id, PlayerControl draggingPlayer, PlayerControl deadPlayer, DeadBody deadBody, Vector3 targetPos)
        {

            // Components are looked up once here, so the per-frame move needs no lookups.
            Transform draggingPlayerTransform = draggingPlayer.transform;
            Transform deadBodyTransform = deadBody.transform;
            Rigidbody2D draggingPlayerRb = draggingPlayer.GetComponent<Rigidbody2D>();
            Rigidbody2D deadBodyRb = deadBody.GetComponent<Rigidbody2D>();

            // A body without a Rigidbody2D gets one, so DragBodyMoveUpdate has something to move.
            if (deadBodyRb == null)
            {
                deadBodyRb = deadBody.gameObject.AddComponent<Rigidbody2D>();
            }

            if (deadBodyRb != null)
            {
                // With gravity off, only the velocity set each frame moves the body. Otherwise
                // Unity's 2D gravity would also pull it along -y.
                deadBodyRb.gravityScale = 0;
            }

            // Dictionary.Add throws ArgumentException if the id already has an entry, so an old
            // drag must be removed before reusing its id.
            dragBodyProperties.Add(id, new DragBodyProperty
            {
                draggingPlayer = draggingPlayer,
                deadPlayer = deadPlayer,
                deadBody = deadBody,
                draggingPlayerTransform = draggingPlayerTransform,
                deadBodyTransform = deadBodyTransform,
                draggingPlayerRb = draggingPlayerRb,
                deadBodyRb = deadBodyRb,
                targetPos = targetPos
            });
        }

        public static void RemoveDragBodyProperty(byte id)
        {
            // The indexer throws KeyNotFoundException for an unknown id. The entry goes even when
            // its body has been destroyed.
            if (dragBodyProperties[id] != null && dragBodyProperties[id].deadBodyRb != null)
            {
                // The body stops here instead of sliding on at its last drag velocity once no
                // frame updates it.
                dragBodyProperties[id].deadBodyRb.velocity = Vector3.zero;
            }
            dragBodyProperties.Remove(id);
        }
        /// <summary>
        /// An unknown id throws KeyNotFoundException, as in RemoveDragBodyProperty.
        /// </summary>
        public static DragBodyProperty GetDragBodyProperty(byte id)
        {
            return dragBodyProperties[id];
        }
        /// <summary>
        /// Each HUD frame: the nearest body within reach of a living local impostor, and its player.
        /// </summary>
        public static void DragBodySearchUpdate()
        {
            // Both fields are cleared first, so a frame that fails any check leaves no stale
            // target.
            closestDeadBody = null;
            closestDeadPlayer = null;
            // Only a living impostor local player searches. Anyone else keeps both fields null.
            if (PlayerControl.LocalPlayer?.Data == null || PlayerControl.LocalPlayer.Data.IsDead || !PlayerControl.LocalPlayer.Data.IsImpostor) return;
            DeadBody body = Util.GetClosestDeadBody(PlayerControl.LocalPlayer, true);
            // The limit is strictly below Reach. A body 0.8 units away is taken, while one 1.2
            // units away leaves both fields null.
            if (body != null && Util.GetDistBetweenBodyAndPlayer(body, PlayerControl.LocalPlayer) < Reach)
            {
                closestDeadBody = body;
                // The body's ParentId gives the id of the player it belongs to.
                closestDeadPlayer = Util.GetPlayerById(body.ParentId);
            }
        }

        /// <summary>
        /// Each physics frame: every dragged body moves toward its dragger.
        /// </summary>
        public static void DragBodyMoveUpdate()
        {
            foreach (DragBodyProperty property in dragBodyProperties.Values)
            {
                // An entry whose rigidbody is null or destroyed is skipped but stays in the map.
                if (property.deadBodyRb == null) continue;
                property.targetPos = property.draggingPlayerTransform.position;
                // The velocity is proportional to the gap. A body at (0,0) with its dragger at
                // (2,1) gets velocity (10,5), and at a gap of 0.1 it moves at 0.5 units per
                // second, slowing as it closes in. Assigning to velocity drops z.
                property.deadBodyRb.velocity = (property.targetPos - property.deadBodyTransform.position) * DragSpeed;
            }
        }

        public static void DropAllBodies()
        {
            // The keys are copied, because RemoveDragBodyProperty changes the dictionary and
            // changing it while enumerating Keys throws InvalidOperationException.
            foreach (byte id in dragBodyProperties.Keys.ToList())
            {
                RemoveDragBodyProperty(id);
            }
        }

        public static bool IsNearVent(PlayerControl player)
        {
            // A player already inside a vent counts as near.
            if (player.inVent) return true;
            Vent vent = Util.GetClosestVent(player, true);
            // The distance is measured from the vent to GetTruePosition and must be under Reach,
            // which is one unit.
            return vent != null && Vector2.Distance(vent.transform.position, player.GetTruePosition()) < Reach;
        }

        /// <summary>
        /// One drag record. targetPos is overwritten with the dragger's position each physics
        /// frame.
        /// </summary>
        public class DragBodyProperty
        {
            public PlayerControl draggingPlayer = null;
            public PlayerControl deadPlayer = null;
            public DeadBody deadBody = null;
            public Transform draggingPlayerTransform = null;
            public Transform deadBodyTransform = null;
            public Rigidbody2D draggingPlayerRb = null;
            public Rigidbody2D deadBodyRb = null;
            public Vector3 targetPos = Vector3.zero;
        }
    }
}
