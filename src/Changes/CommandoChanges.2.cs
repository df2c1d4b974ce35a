using HarmonyLib;
using MonoMod.RuntimeDetour;
using R2API;
using RoR2;
using RoR2.Projectile;
using RoR2BepInExPack.GameAssetPathsBetter;
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace ValreRex.Changes
{
    public class CommandoChanges
    {
        private static GameObject commandoPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2_Base_Commando.CommandoBody_prefab).WaitForCompletion();
        private static GameObject grenadePrefab = Addressables.LoadAssetAsync<GameObject>(RoR2_Base_Commando.CommandoGrenadeProjectile_prefab).WaitForCompletion();

        private static RoR2.Skills.SkillDef grenadeSkill = Addressables.LoadAssetAsync<RoR2.Skills.SkillDef>(RoR2_Base_Commando.ThrowGrenade_asset).WaitForCompletion();
        private static RoR2.Skills.SkillDef stickySkill = Addressables.LoadAssetAsync<RoR2.Skills.SkillDef>(RoR2_Base_Commando.CommandoSabotage_asset).WaitForCompletion();

        public void Initialize()
        {
            CharacterBody commandoBody = commandoPrefab.GetComponent<CharacterBody>();

            if (commandoBody)
            {
                // Edits the shared prefab, so every Commando spawned afterwards starts with this
                // base armour.
                commandoBody.baseArmor = 10;
            }
            

            // These hooks fire for every projectile and bullet state in the game, so each handler
            // filters by concrete type first.
            On.EntityStates.GenericProjectileBaseState.OnEnter += OnProjectileEnter;
            On.EntityStates.GenericBulletBaseState.OnEnter += OnBulletEnter;
            On.EntityStates.Commando.DodgeState.OnEnter += OnDodgeEnter;
            On.EntityStates.Commando.CommandoWeapon.ThrowGrenade.ModifyProjectileInfo += OnGrenadeModify;

            
            // Hooked manually with reflection instead of through the On. event used for the other
            // states.
            var explodeHookTarget = AccessTools.Method(typeof(EntityStates.Commando.StickyGrenade.StickyGrenadeExplodeState), nameof(EntityStates.Commando.StickyGrenade.StickyGrenadeExplodeState.Fire));
            Main.hooks.Add(new Hook(explodeHookTarget, new Action<Action<EntityStates.Commando.StickyGrenade.StickyGrenadeExplodeState>, EntityStates.Commando.StickyGrenade.StickyGrenadeExplodeState>(OnStickyGrenadeExplode)));



            RoR2Application.onLoad += OnLoadCommando;
            UpdateLang();
        }

        public void OnLoadCommando()
        {
            // Static fields are set after game load so the game's own setup cannot overwrite them
            // afterwards.
            EntityStates.Commando.CommandoWeapon.FirePistol2.baseDuration = 0.15384616f;
            EntityStates.Commando.CommandoWeapon.FireBarrage.baseBulletCount = 10;
            // Dividing by 1/0.6 multiplies by 0.6, so a 0.12 s gap becomes 0.072 s.
            EntityStates.Commando.CommandoWeapon.FireBarrage.baseDurationBetweenShots /= (1f / 0.6f);
        }

        public void UpdateLang()
        {

            LanguageAPI.Add("COMMANDO_SECONDARY_DESCRIPTION", "Fire a <style=cIsDamage>piercing</style> bullet for <style=cIsDamage>450% damage</style>." +
                " The damage increases by <style=cIsDamage>1.4x</style> every time it passes through an enemy.");
            LanguageAPI.Add("COMMANDO_SECONDARY_ALT1_DESCRIPTION", "Fire two close-range blasts that deal <style=cIsDamage>8x225% damage</style> total.");
            LanguageAPI.Add("COMMANDO_UTILITY_DESCRIPTION", "Roll a short distance. Briefly gain <style=cIsUtility>invulnerability</style> at the start of the roll.");
            LanguageAPI.Add("COMMANDO_SPECIAL_ALT1_DESCRIPTION", "<style=cIsDamage>Ignite</style>. Throw a grenade that explodes for <style=cIsDamage>800% damage</style>. Can hold up to 2.");
            // Keyword tokens are replaced outright, so any keywords the skill had before are
            // dropped.
            grenadeSkill.keywordTokens = new string[] { "KEYWORD_IGNITE" };
            LanguageAPI.Add("COMMANDO_SPECIAL_ALT2_DESCRIPTION", "<style=cIsDamage>Shocking</style>. Throw 3 explosives that <style=cIsUtility>attach</style> to surfaces. When <style=cIsDamage>attacked</style>, they <style=cIsDamage>zap</style> enemies for <style=cIsDamage>475% damage</style>.");
            stickySkill.keywordTokens = new string[] { "KEYWORD_SHOCKING" };
        }

        public void OnProjectileEnter(On.EntityStates.GenericProjectileBaseState.orig_OnEnter orig, EntityStates.GenericProjectileBaseState self)
        {
            // Coefficients are set before orig, because OnEnter reads them when it fires.
            if (self is EntityStates.Commando.CommandoWeapon.FireFMJ fireFMJ)
            {
                fireFMJ.damageCoefficient = 4.5f;
            }
            if(self is EntityStates.Commando.CommandoWeapon.ThrowGrenade throwGrenade)
            {
                throwGrenade.damageCoefficient = 8;
            }
            orig.Invoke(self);
        }

        public void OnBulletEnter(On.EntityStates.GenericBulletBaseState.orig_OnEnter orig, EntityStates.GenericBulletBaseState self)
        {
            if (self is EntityStates.Commando.CommandoWeapon.FireShotgunBlast fireShotgunBlast)
            {
                fireShotgunBlast.damageCoefficient = 2.25f;
            }
            orig.Invoke(self);
        }

        public void OnDodgeEnter(On.EntityStates.Commando.DodgeState.orig_OnEnter orig, EntityStates.Commando.DodgeState self)
        {
            // The invulnerability buff is added after orig so the roll's normal setup runs first.
            orig.Invoke(self);

            if (self.characterBody != null)
            {
                // HiddenInvincibility for 0.3 s covers only the start of the roll, matching the
                // edited skill description.
                self.characterBody.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, 0.3f);
            }
        }

        /// <summary>
        /// Defined with the hook signature for SlideState.OnEnter; Initialize never subscribes it.
        /// </summary>
        public void OnSlideEnter(On.EntityStates.Commando.SlideState.orig_OnEnter orig, EntityStates.Commando.SlideState self)
        {
            orig.Invoke(self);
            if (self.characterBody != null)
            {
                self.characterBody.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, 0.15f);
            }
        }

        public void OnGrenadeModify(On.EntityStates.Commando.CommandoWeapon.ThrowGrenade.orig_ModifyProjectileInfo orig, EntityStates.Commando.CommandoWeapon.ThrowGrenade self, ref FireProjectileInfo info)
        {
            orig.Invoke(self, ref info);
            // Replaces the whole damage type combo that orig set, so other flags it carried are
            // lost.
            info.damageTypeOverride = new DamageTypeCombo(DamageType.IgniteOnHit, DamageTypeExtended.Generic, DamageSource.Special);
        }

        public void OnStickyGrenadeExplode(Action<EntityStates.Commando.StickyGrenade.StickyGrenadeExplodeState> orig, EntityStates.Commando.StickyGrenade.StickyGrenadeExplodeState self)
        {
            // Writes the shared static coefficient on every explosion, before orig reads it to
            // fire.
            self.projectileDamage.damageType = new DamageTypeCombo(DamageType.Shock5s, (DamageTypeExtended)8192, DamageSource.Special);
            EntityStates.Commando.StickyGrenade.StickyGrenadeExplodeState.damageCoefficient = 4.75f;
            orig.Invoke(self);
        }
    }
}
