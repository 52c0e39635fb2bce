/*
 * A Harmony postfix on LobbyBehaviour.Start builds a lobby button in code. Each click advances
 * CustomGameOptions.HudPage through 0, 1, 2. The button is a new GameObject with a sprite,
 * ButtonBehavior, a trigger collider and an AspectPosition pinned near the top-left edge, and its
 * image comes from an embedded resource. The static field holds the single instance, so a later
 * Start or DestroyOptionsCycleButton can remove it.
 */
using System;
using System.IO;
using System.Reflection;
using HarmonyLib;
using UnhollowerBaseLib;
using UnityEngine;
using UnityEngine.UI;

namespace TownOfImpostors
{
    [HarmonyPatch]
    public static class LobbyBehaviourPatch
    {
        public static GameObject cycleOptionsButton = null;


        public static void DestroyOptionsCycleButton()
        {
            if (cycleOptionsButton != null)
            {
                UnityEngine.Object.DestroyImmediate(cycleOptionsButton);
                cycleOptionsButton = null;
                DebugLogger.Logger.LogMessage("CycleOptionsButton Destroyed.");
            }
        }

        public static void HandleCustomOptionsButtonToggle()
        {
            // Wraps around: 0→1, 1→2, and 2→0 because 3 > 2. Any value above 2, such as 5, also
            // goes to 0.
            CustomGameOptions.HudPage = CustomGameOptions.HudPage + 1 > 2 ? 0 : CustomGameOptions.HudPage + 1;
        }

        [HarmonyPatch(typeof(LobbyBehaviour), nameof(LobbyBehaviour.Start))]
        public static class LobbyBehaviour_Start
        {
            public static void Postfix()
            {
                // Removes a button left from an earlier lobby start, so at most one exists.
                if (LobbyBehaviourPatch.cycleOptionsButton != null)
                {
                    UnityEngine.Object.DestroyImmediate(LobbyBehaviourPatch.cycleOptionsButton);
                    LobbyBehaviourPatch.cycleOptionsButton = null;
                }

                Transform _parentTransform = GameObject.Find("MenuButton").transform;
                // Instantiate copies the new GameObject, so the template is destroyed after.
                GameObject _template = new GameObject();
                // The button is first placed under MenuButton so that the grandparent lookup a few
                // steps on can work.
                LobbyBehaviourPatch.cycleOptionsButton = UnityEngine.Object.Instantiate(_template, _parentTransform);
                UnityEngine.Object.Destroy(_template);
                SpriteRenderer _renderer = LobbyBehaviourPatch.cycleOptionsButton.AddComponent<SpriteRenderer>();
                ButtonBehavior _button = LobbyBehaviourPatch.cycleOptionsButton.AddComponent<ButtonBehavior>();
                BoxCollider2D _collider = LobbyBehaviourPatch.cycleOptionsButton.AddComponent<BoxCollider2D>();
                AspectPosition _aspect = LobbyBehaviourPatch.cycleOptionsButton.AddComponent<AspectPosition>();
                // Moves the button up to MenuButton's grandparent.
                LobbyBehaviourPatch.cycleOptionsButton.transform.SetParent(cycleOptionsButton.transform.parent.parent);
                _aspect.Alignment = AspectPosition.EdgeAlignments.LeftTop;
                _aspect.DistanceFromEdge = new Vector3(0.6f, 0.65f);
                // Applies the edge offset at once rather than waiting for the component's own
                // update.
                _aspect.AdjustPosition();
                _collider.isTrigger = true;
                // The 0.7 by 0.7 trigger area is what takes the clicks.
                _collider.size = new Vector2(0.7f, 0.7f);

                // Layer 5 is Unity's built-in UI layer.
                LobbyBehaviourPatch.cycleOptionsButton.layer = 5;

                // The 2x2 size is only a starting point; loading the PNG resizes the texture to
                // the image.
                Texture2D _texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                Assembly assembly = Assembly.GetExecutingAssembly();
                using Stream stream = assembly.GetManifestResourceStream(ResourcePaths.CycleOptionsButton);
                byte[] img = Util.ReadFully(stream); // Reads the stream to a byte array.
                RestoredMethods.LoadImage(_texture, img, false);
                // With 175 pixels per unit, this sprite draws smaller than the 100-unit sheriff
                // sprite of the same pixel size; the pivot is centred.
                _renderer.sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), new Vector2(0.5f, 0.5f), 175f);

                // A new event object means the only listener is the toggle added next.
                _button.OnClick = new Button.ButtonClickedEvent();
                _button.OnClick.AddListener((Action)(() => LobbyBehaviourPatch.HandleCustomOptionsButtonToggle()));
                _button.OnEnable();
                LobbyBehaviourPatch.cycleOptionsButton.gameObject.SetActive(true);
                DebugLogger.Logger.LogMessage("CycleOptionsButton Instantiated.");
            }
        }
    }
}
