/*
 * Reworks Huntress's crit, arrows, Arrow Rain and Blink behind config toggles. Initialize edits
 * the body prefab, subscribes the stat hook and state hooks, and registers OnLoad. Once assets are
 * loaded, OnLoad resizes the Arrow Rain projectile's effect and hitboxes and lowers its
 * damage-over-time coefficient. A full Blink grants a timed buff on exit, and OnRecalcStats turns
 * that buff into a 1.5x movement speed multiplier, so the two must stay in step.
 */
using RoR2;
using EntityStates.Huntress;
using HarmonyLib;
using UnityEngine;
using RoR2.Skills;
using BepInEx.Configuration;
using EntityStates;
using RoR2.Projectile;
using R2API;
using UnityEngine.AddressableAssets;
using RoR2BepInExPack;
using EntityStates.Huntress.HuntressWeapon;

namespace ValreRex.Changes
{
    public partial class HuntressChanges
    {
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Huntress.HuntressBody_prefab).WaitForCompletion();
        private static SkillDef cycloneSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Huntress.ThrowCyclone_Kick_asset).WaitForCompletion();
        public void Initialize()
        {
            CharacterBody body = survivorPrefab.GetComponent<CharacterBody>();
            if (body)
            {
                // 5 base crit goes onto the prefab, so every Huntress spawned from it starts with
                // it.
                if (Configs.huntressStats.Value) body.baseCrit = 5f;
            }
            RecalculateStatsAPI.GetStatCoefficients += OnRecalcStats;
            // Subscribed regardless of config; the flurry and strafe toggles are checked on each
            // call.
            On.EntityStates.Huntress.HuntressWeapon.FireSeekingArrow.OnEnter += OnFireArrow;
            if (Configs.huntressRain.Value) On.EntityStates.Huntress.ArrowRain.OnEnter += OnArrowRainEnter;
            if (Configs.huntressBlink.Value) On.EntityStates.Huntress.BlinkState.OnExit += OnBlinkExit;
            RoR2Application.onLoad += OnLoad;
            UpdateLang();
        }

        public void OnLoad()
        {
            if (Configs.huntressCyclone.Value) cycloneSkill.baseRechargeInterval = 2.5f;
            if (Configs.huntressRain.Value)
            {
                // FX scale (38,44,38)/30 ≈ (1.27, 1.47, 1.27) and hitbox scale (34,67.5,34)/30 ≈
                // (1.13, 2.25, 1.13) are written to the prefab, so every later Arrow Rain uses
                // them.
                ArrowRain.projectilePrefab.transform.Find("FX").localScale = new Vector3(38f, 44f, 38f) / 30f;
                foreach (HitBox hitbox in ArrowRain.projectilePrefab.GetComponentsInChildren<HitBox>())
                {
                    hitbox.transform.localScale = new Vector3(34f, 67.5f, 34f) / 30f;
                }
                var zone = ArrowRain.projectilePrefab.GetComponent<ProjectileDotZone>();
                if (zone)
                {
                    // Roughly 15/22; set on the prefab's zone, so it applies to every zone spawned
                    // afterwards.
                    zone.damageCoefficient = 0.68181818181f;
                }
            }
        }

        public void UpdateLang()
        {
            if (Configs.huntressStrafe.Value) LanguageAPI.Add("HUNTRESS_PRIMARY_DESCRIPTION", "<style=cIsUtility>Agile</style>. Quickly fire a seeking arrow for <style=cIsDamage>180% damage</style>.");
            if (Configs.huntressBlink.Value) LanguageAPI.Add("HUNTRESS_UTILITY_DESCRIPTION", "<style=cIsUtility>Disappear</style> and <style=cIsUtility>teleport</style> forwards, granting a short boost to <style=cIsUtility>movement speed</style>.");
            if (Configs.huntressRain.Value) LanguageAPI.Add("HUNTRESS_SPECIAL_DESCRIPTION", "<style=cIsUtility>Teleport</style> into the sky. Target an area to rain arrows, <style=cIsUtility>slowing</style> enemies and dealing <style=cIsDamage>450% damage per second</style> for <style=cIsUtility>6 seconds</style>.");
        }

        public void OnFireArrow(On.EntityStates.Huntress.HuntressWeapon.FireSeekingArrow.orig_OnEnter orig, FireSeekingArrow self)
        {
            if (self is FireFlurrySeekingArrow && Configs.huntressFlurry.Value)
            {
                // Flurry gets a 1.15 second base duration and 0.8 proc coefficient, while the
                // plain seeking arrow instead gets 180% orb damage, each behind its own toggle.
                self.baseDuration = 1.15f;
                self.orbProcCoefficient = 0.8f;
            }
            else if (!(self is FireFlurrySeekingArrow) && Configs.huntressStrafe.Value)
            {
                self.orbDamageCoefficient = 1.8f;
            }
            orig(self);
        }

        public void OnArrowRainEnter(On.EntityStates.Huntress.ArrowRain.orig_OnEnter orig, ArrowRain self)
        {
            // Static radius shared by all Arrow Rain states, rewritten on each entry before orig.
            ArrowRain.arrowRainRadius = 9.5f;
            orig(self);
        }

        public void OnBlinkExit(On.EntityStates.Huntress.BlinkState.orig_OnExit orig, BlinkState self)
        {
            orig(self);
            // The mini blink is a subclass and gets no buff; only the full blink grants 2.5
            // seconds of it.
            if (self is MiniBlinkState) return;
            self.characterBody.AddTimedBuff(BuffDefs.BlinkSpeedBuff, 2.5f);
        }

        private void OnRecalcStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender != null)
            {
                // While the buff lasts, this multiplies whatever other handlers have already put
                // in moveSpeedTotalMult by 1.5.
                if (sender.HasBuff(BuffDefs.BlinkSpeedBuff))
                {
                    args.moveSpeedTotalMult *= 1.5f;
                }
            }
        }
    }
}
