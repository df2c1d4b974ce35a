/*
 * Reworks Commando's armor and skills, each change behind its own config toggle. Initialize edits
 * the body prefab's armor and subscribes On hooks. It also adds a MonoMod hook on the sticky
 * grenade's Fire method, stored in Main.hooks, and registers OnLoadCommando to change static
 * timing fields once loading ends. UpdateLang swaps descriptions and keyword tokens. The generic
 * projectile and bullet hooks are subscribed unconditionally, check their toggles on each call,
 * and set damage coefficients before the original OnEnter runs.
 */
using RoR2;
using UnityEngine;
using EntityStates.Commando.StickyGrenade;
using EntityStates.Commando.CommandoWeapon;
using RoR2.Skills;
using UnityEngine.AddressableAssets;
using RoR2BepInExPack;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using BepInEx.Configuration;
using EntityStates.Commando;
using EntityStates;
using HarmonyLib;
using R2API;

namespace ValreRex.Changes
{
    public class CommandoChanges
    {
        /// <summary>
        /// Assets are loaded synchronously at type initialization; edits to the prefab and skill
        /// defs apply to every Commando built from them.
        /// </summary>
        private static GameObject commandoPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Commando.CommandoBody_prefab).WaitForCompletion();
        private static GameObject grenadePrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Commando.CommandoGrenadeProjectile_prefab).WaitForCompletion();
        private static SkillDef grenadeSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Commando.ThrowGrenade_asset).WaitForCompletion();
        private static SkillDef stickySkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Commando.CommandoSabotage_asset).WaitForCompletion();
        public void Initialize()
        {
            if (Configs.commandoStats.Value)
            {
                CharacterBody body = commandoPrefab.GetComponent<CharacterBody>();
                // Armor goes onto the prefab's CharacterBody, so bodies spawned from it start with
                // 10 base armor; a missing component skips the change.
                if (body) body.baseArmor = 10f;
            }
            On.EntityStates.GenericProjectileBaseState.OnEnter += OnProjectileEnter;
            On.EntityStates.GenericBulletBaseState.OnEnter += OnBulletEnter;
            if (Configs.commandoRoll.Value) On.EntityStates.Commando.DodgeState.OnEnter += OnDodgeEnter;
            if (Configs.commandoGrenade.Value) On.EntityStates.Commando.CommandoWeapon.ThrowGrenade.ModifyProjectileInfo += OnGrenadeModify;
            // Fire is looked up by name through reflection and detoured with
            // OnStickyGrenadeExplode.
            if (Configs.commandoSticky.Value) Main.hooks.Add(new(AccessTools.Method(typeof(StickyGrenadeExplodeState), "Fire"), OnStickyGrenadeExplode));
            RoR2Application.onLoad += OnLoadCommando;
            UpdateLang();
        }

        public void OnLoadCommando()
        {
            if (Configs.commandoPrimary.Value)
            {
                // Scales the duration by 2/3.38: 0.26 × 0.5917 ≈ 0.154 seconds, firing 3.38/2 =
                // 1.69 times as fast as a 0.26 second duration would.
                FirePistol2.baseDuration = .26f * (2f / 3.38f);
            }
            if (Configs.commandoBarrage.Value)
            {
                // Ten bullets per barrage; dividing the gap by 1.6667 multiplies it by 0.6, so a
                // 0.1 second gap becomes 0.06.
                FireBarrage.baseBulletCount = 10;
                FireBarrage.baseDurationBetweenShots /= 1.6666666666666666666666666666667f;
            }
        }

        public void UpdateLang()
        {
            if (Configs.commandoFMJ.Value) LanguageAPI.Add("COMMANDO_SECONDARY_DESCRIPTION", "Fire a <style=cIsDamage>piercing</style> bullet for <style=cIsDamage>450% damage</style>. The damage increases by <style=cIsDamage>1.4x</style> every time it passes through an enemy.");
            if (Configs.commandoBlast.Value) LanguageAPI.Add("COMMANDO_SECONDARY_ALT1_DESCRIPTION", "Fire two close-range blasts that deal <style=cIsDamage>8x225% damage</style> total.");
            if (Configs.commandoRoll.Value) LanguageAPI.Add("COMMANDO_UTILITY_DESCRIPTION", "Roll a short distance. Briefly gain <style=cIsUtility>invulnerability</style> at the start of the roll.");
            if (Configs.commandoGrenade.Value) LanguageAPI.Add("COMMANDO_SPECIAL_ALT1_DESCRIPTION", "<style=cIsDamage>Ignite</style>. Throw a grenade that explodes for <style=cIsDamage>800% damage</style>. Can hold up to 2.");
            // Replaces the skill's keyword list with only the ignite keyword to match the new
            // description.
            if (Configs.commandoGrenade.Value) grenadeSkill.keywordTokens = ["KEYWORD_IGNITE"];
            if (Configs.commandoSticky.Value) LanguageAPI.Add("COMMANDO_SPECIAL_ALT2_DESCRIPTION", "<style=cIsDamage>Shocking</style>. Throw 3 explosives that <style=cIsUtility>attach</style> to surfaces. When <style=cIsDamage>attacked</style>, they <style=cIsDamage>zap</style> enemies for <style=cIsDamage>475% damage</style>.");
            if (Configs.commandoSticky.Value) stickySkill.keywordTokens = ["KEYWORD_SHOCKING"];
        }

        public void OnProjectileEnter(On.EntityStates.GenericProjectileBaseState.orig_OnEnter orig, GenericProjectileBaseState self)
        {
            // Both checks run on every GenericProjectileBaseState, but only FireFMJ and
            // ThrowGrenade with their toggles on are changed.
            if (self is FireFMJ && Configs.commandoFMJ.Value)
            {
                self.damageCoefficient = 4.5f;
            }
            if (self is ThrowGrenade && Configs.commandoGrenade.Value)
            {
                self.damageCoefficient = 8f;
            }
            orig(self);
        }

        public void OnBulletEnter(On.EntityStates.GenericBulletBaseState.orig_OnEnter orig, GenericBulletBaseState self)
        {
            if (self is FireShotgunBlast && Configs.commandoBlast.Value)
            {
                self.damageCoefficient = 2.25f;
            }
            orig(self);
        }

        public void OnDodgeEnter(On.EntityStates.Commando.DodgeState.orig_OnEnter orig, DodgeState self)
        {
            orig(self);
            if (self.characterBody != null) // Add invulnerability frames to roll (but not slide)
            {
                // Added after orig, so the 0.3 seconds of HiddenInvincibility start once the base
                // OnEnter has finished.
                self.characterBody.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, .3f);
            }
        }

        public void OnSlideEnter(On.EntityStates.Commando.SlideState.orig_OnEnter orig, SlideState self)
        {
            orig(self);
            if (self.characterBody != null)
            {
                // Same pattern as the roll, with a shorter 0.15 second window.
                self.characterBody.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, .15f);
            }
        }

        public void OnGrenadeModify(On.EntityStates.Commando.CommandoWeapon.ThrowGrenade.orig_ModifyProjectileInfo orig, ThrowGrenade self, ref RoR2.Projectile.FireProjectileInfo info)
        {
            // orig runs first so the override set here replaces whatever damage type it assigned;
            // the grenade then ignites and counts as Special damage.
            orig.Invoke(self, ref info);
            info.damageTypeOverride = new(DamageType.IgniteOnHit, 0, DamageSource.Special);
        }

        public void OnStickyGrenadeExplode(System.Action<StickyGrenadeExplodeState> orig, StickyGrenadeExplodeState self)
        {
            // Sets shock plus an extended flag given by raw value on this explosion's damage, then
            // the static coefficient shared by all sticky explosions, both before orig fires.
            self.projectileDamage.damageType = new(DamageType.Shock5s, (DamageTypeExtended)8192, DamageSource.Special);
            StickyGrenadeExplodeState.damageCoefficient = 4.75f;
            orig.Invoke(self);
        }
    }
}
