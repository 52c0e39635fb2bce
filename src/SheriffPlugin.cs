/*
 * Holds Sheriff player ids, the current target, the time of the last kill and the kill-button
 * sprite. CreateKillButtonSprite loads the sprite from an embedded resource. SheriffKillTimer
 * turns lastKilled and the cooldown option into the seconds left.
 */
using UnityEngine;

namespace TownOfImpostors
{
    public static class SheriffPlugin
    {
        public static System.Collections.Generic.List<byte> Sheriffs = new System.Collections.Generic.List<byte>();
        public static PlayerControl closestTargetPlayer = null;
        /// <summary>
        /// Before any kill is recorded this holds the default DateTime. The elapsed time is then
        /// huge, so the timer reads 0.
        /// </summary>
        public static System.DateTime lastKilled;
        public static Sprite KillButtonSprite;
        public static void CreateKillButtonSprite()
        {
            Texture2D _texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            using System.IO.Stream stream = assembly.GetManifestResourceStream(ResourcePaths.SheriffKillButton);
            byte[] img = Util.ReadFully(stream); // Reads the stream to a byte array.
            RestoredMethods.LoadImage(_texture, img, false);
            KillButtonSprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), new Vector2(0.5f, 0.5f), 100f);
        }
        public static float SheriffKillTimer()
        {
            var timeSpan = System.DateTime.UtcNow - lastKilled;
            // The option is in seconds and is converted to milliseconds.
            var cooldown = CustomGameOptions.GetValueFromReference(OptionTitle.SheriffKillCooldown) * 1000f;
            // With a 30 s cooldown and 12.5 s elapsed, 30000 − 12500 = 17500 ms, which returns
            // 17.5. After 31 s the difference is negative, so 0 is returned.
            if (cooldown - (float)timeSpan.TotalMilliseconds < 0f)
            {
                return 0f;
            }
            return (cooldown - (float)timeSpan.TotalMilliseconds) / 1000;
        }
        public static bool IsSheriff(this byte playerId)
        {
            return Sheriffs.Contains(playerId);
        }
        /// <summary>
        /// lastKilled and KillButtonSprite are left as they are.
        /// </summary>
        public static void Reset()
        {
            Sheriffs.Clear();
            closestTargetPlayer = null;
        }
    }
}
