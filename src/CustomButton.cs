/*
 * Setup clones the HUD's kill button, gives the clone a sprite from an embedded resource and
 * points its click at OnClickAction. Update is then called with a position each frame: it shows or
 * hides the clone, runs Timer down and sets its colour and countdown text.
 * CustomButtonManager.HudUpdate makes these calls, with the place it works out. Subclasses choose
 * visibility, usability and the click through ButtonEnabled, CanUse and OnClickAction. Setup must
 * run before the first Update, because Update uses KillButtonManager.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace TownOfImpostors
{
    /// <summary>
    /// A HUD button made from a copy of the kill button, with its own sprite, cooldown and click.
    /// </summary>
    public abstract class CustomButton
    {
        public ButtonCategory Category;
        public HudManager HudManager;
        public OptionTitle CooldownReference;
        public string ResourcePath;
        public KillButtonManager KillButtonManager;
        /// <summary>
        /// Run each time the button turns shown.
        /// </summary>
        public Action OnEnabled;
        /// <summary>
        /// Run when a running timer reaches 0.
        /// </summary>
        public Action OnCooldownEnd;
        /// <summary>
        /// The timer counts an effect's length, and the button stays usable while it runs.
        /// </summary>
        public bool IsEffectTimer;
        public bool UseColorOverride;
        public Color ColorOverride = Palette.EnabledColor;
        public bool OverrideTimerText;
        public string TextOverride;
        public float Timer;
        private bool shown;

        public bool InCooldown => Timer > 0f;

        public CustomButton(ButtonCategory category, HudManager hudManager, OptionTitle cooldownReference, string resourcePath, Vector2 positionOffset)
        {
            Category = category;
            HudManager = hudManager;
            CooldownReference = cooldownReference;
            ResourcePath = resourcePath;
        }

        public virtual void Setup()
        {
            // The clone is parented to the HUD's transform, so the localPosition that Update
            // receives is in the same space as the kill button it was copied from.
            KillButtonManager = UnityEngine.Object.Instantiate(HudManager.KillButton, HudManager.transform);
            KillButtonManager.name = GetType().Name;
            Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            using System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourcePath);
            RestoredMethods.LoadImage(texture, Util.ReadFully(stream), false);
            // The rect covers the whole texture at its size after loading, the pivot is its
            // centre, and 100 pixels make one unit.
            KillButtonManager.renderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
            PassiveButton button = KillButtonManager.GetComponent<PassiveButton>();
            // A fresh click event replaces the one copied with the kill button, so listeners
            // copied from it are dropped and a click reaches only OnClickAction.
            button.OnClick = new UnityEngine.UI.Button.ButtonClickedEvent();
            button.OnClick.AddListener((Action)OnClickAction);
        }

        public abstract void OnClickAction();

        public virtual bool ButtonEnabled()
        {
            GameData.PlayerInfo data = PlayerControl.LocalPlayer?.Data;
            // A missing local player, or a dead one, sees no custom button, whatever the category.
            if (data == null || data.IsDead) return false;
            switch (Category)
            {
                case ButtonCategory.OnlyCrewmate: return !data.IsImpostor;
                case ButtonCategory.OnlyImpostor: return data.IsImpostor;
                case ButtonCategory.OnlyDoctor: return data.PlayerId.IsDoctor();
                case ButtonCategory.OnlyAgent: return data.PlayerId.IsAgent();
                // Any other category shows the button to every living player.
                default: return true;
            }
        }

        public virtual bool CanUse()
        {
            return true;
        }

        public void StartCooldown()
        {
            // The option's byte is the cooldown in whole seconds. For ZeroCooldown it is 0, so
            // InCooldown stays false and the button is ready at once.
            Timer = CustomGameOptions.GetValueFromReference(CooldownReference);
        }

        /// <summary>
        /// Each frame: shows or hides the button, runs its timer, greys it while it can't be used.
        /// </summary>
        public void Update(Vector3 localPosition)
        {
            bool enabled = ButtonEnabled();
            KillButtonManager.gameObject.SetActive(enabled);
            // OnEnabled runs only on the step from hidden to shown, because shown is updated after
            // the check. So it runs once each time the button appears, including the first frame.
            if (enabled && !shown) OnEnabled?.Invoke();
            shown = enabled;
            // A hidden button keeps its Timer, so the countdown pauses until the button is shown
            // again.
            if (!enabled) return;
            KillButtonManager.transform.localPosition = localPosition;
            if (InCooldown)
            {
                // Clamped at 0 so no Timer goes negative. For example, Timer 0.01 with deltaTime
                // 0.016 gives 0, and OnCooldownEnd runs in that frame only once, since the next
                // frame finds InCooldown false.
                Timer = Math.Max(0f, Timer - Time.deltaTime);
                if (!InCooldown) OnCooldownEnd?.Invoke();
            }
            bool usable = CanUse() && (IsEffectTimer || !InCooldown);
            KillButtonManager.renderer.color = !usable ? Palette.DisabledClear : UseColorOverride ? ColorOverride : Palette.EnabledColor;
            KillButtonManager.SetCoolDown(Timer, CustomGameOptions.GetValueFromReference(CooldownReference));
            // This comes after SetCoolDown so that the override replaces the countdown text
            // SetCoolDown just wrote.
            if (OverrideTimerText) KillButtonManager.TimerText.Text = TextOverride;
        }
    }
}
