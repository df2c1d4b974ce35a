using EntityStates.Huntress;
using EntityStates.Huntress.HuntressWeapon;
using R2API;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.AddressableAssets;
using RoR2.Projectile;
using HarmonyLib;
using BepInEx;
using MonoMod.RuntimeDetour;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using ValreRex.Modules;
using RoR2.UI;

namespace ValreRex.Changes
{
    /// <summary>
    /// Applies the Huntress rebalance. Initialize must run once. Each call adds the hooks again, so
    /// effects like the blink buff would stack.
    /// </summary>
    public class HuntressChanges
    {
        public static GameObject scaledHuntressVFX;

        /// <summary>
        /// Loaded synchronously when the class first initializes. Every edit here changes the
        /// shared game asset, so all spawned Huntress bodies inherit it.
        /// </summary>
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Huntress.HuntressBody_prefab).WaitForCompletion();
        private static SkillDef cycloneSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Huntress.ThrowCyclone_Kick_asset).WaitForCompletion();
        public void Initialize()
        {
            CharacterBody component = survivorPrefab.GetComponent<CharacterBody>();
            if (component)
            {
                component.baseCrit = 5f;
            }

            // Pairs with OnBlinkExit. That hook grants the buff, and this one turns it into
            // movement speed.
            RecalculateStatsAPI.GetStatCoefficients += OnRecalcStats;
            On.EntityStates.Huntress.HuntressWeapon.FireSeekingArrow.OnEnter += OnFireArrow;
            On.EntityStates.Huntress.ArrowRain.OnEnter += OnArrowRainEnter;

            On.EntityStates.Huntress.BlinkState.OnExit += OnBlinkExit;

            RoR2Application.onLoad += OnLoad;

            UpdateLang();
        }

        /// <summary>
        /// Runs after the game finishes loading, so these edits apply on top of the game's own
        /// setup of these assets.
        /// </summary>
        public void OnLoad()
        {
            cycloneSkill.baseRechargeInterval = 2.5f;

            //ArrowRain stuff below. Idk this needs to be here for it to work.
            ArrowRain.projectilePrefab.transform.Find("FX").localScale = new Vector3(19f, 22f, 19f) / 15f;
            // Applies to every hitbox under the projectile, not just the first. The hit area
            // becomes 17 by 33.75 by 17 divided by 15, roughly 1.13 by 2.25 by 1.13, to stay in
            // line with the enlarged effect scale above.
            foreach (HitBox i in ArrowRain.projectilePrefab.GetComponentsInChildren<HitBox>())
            {
                i.transform.localScale = new Vector3(17f, 33.75f, 17f) / 15f;
            }
            ProjectileDotZone pdz = ArrowRain.projectilePrefab.GetComponent<ProjectileDotZone>();
            if (pdz)
            {
                // Gives 15/22, about 0.68 per tick, so the rain's damage per tick scales down
                // relative to its base.
                pdz.damageCoefficient = 15f / 22f;
            }
        }

        public void UpdateLang()
        {
            LanguageAPI.Add("HUNTRESS_PRIMARY_DESCRIPTION", "<style=cIsUtility>Agile</style>. Quickly fire a seeking arrow for <style=cIsDamage>180% damage</style>.");
            LanguageAPI.Add("HUNTRESS_UTILITY_DESCRIPTION", "<style=cIsUtility>Disappear</style> and <style=cIsUtility>teleport</style> forwards, granting a short boost to <style=cIsUtility>movement speed</style>.");
            LanguageAPI.Add("HUNTRESS_SPECIAL_DESCRIPTION", "<style=cIsUtility>Teleport</style> into the sky. Target an area to rain arrows, <style=cIsUtility>slowing</style> enemies and dealing <style=cIsDamage>450% damage per second</style> for <style=cIsUtility>6 seconds</style>.");
        }

        public void OnFireArrow(On.EntityStates.Huntress.HuntressWeapon.FireSeekingArrow.orig_OnEnter orig, EntityStates.Huntress.HuntressWeapon.FireSeekingArrow self)
        {
            //Reloading is now faster instead of reducing damage
            if (self is FireFlurrySeekingArrow)
            {
                // Only the flurry variant gets the shorter duration and the 0.8 proc coefficient.
                // It must be set before orig so OnEnter uses these values.
                self.baseDuration = 1.15f;
                self.orbProcCoefficient = 0.8f;
            }
            else
            {
                // The plain seeking arrow goes to 1.8, matching the 180% in the primary
                // description.
                self.orbDamageCoefficient = 1.8f;
            }

            orig(self);
        }

        public void OnArrowRainEnter(On.EntityStates.Huntress.ArrowRain.orig_OnEnter orig, EntityStates.Huntress.ArrowRain self)
        {
            // This is a static field, so it changes the radius for every ArrowRain state. It is
            // set before orig so this entry already uses 9.5.
            ArrowRain.arrowRainRadius = 9.5f;
            orig(self);
        }

        public void OnBlinkExit(On.EntityStates.Huntress.BlinkState.orig_OnExit orig, EntityStates.Huntress.BlinkState self)
        {
            // The buff is added after orig so that the original exit logic runs first.
            orig(self);

            //Blinking grants a short speed boost
            if (!(self is MiniBlinkState))
            {
                // Only the full blink grants the buff, not MiniBlinkState. With the 1.5 multiplier
                // in OnRecalcStats, this gives +50% movement speed for 2.5 seconds.
                self.characterBody.AddTimedBuff(Main.BlinkSpeedBuff, 2.5f);
            }
        }

        private void OnRecalcStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender != null)
            {
                if(sender.HasBuff(Main.BlinkSpeedBuff))
                {
                    args.moveSpeedTotalMult *= 1.5f;
                }
            }
        }
    }
}
