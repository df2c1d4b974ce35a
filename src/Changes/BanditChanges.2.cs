using RoR2;
using R2API;
using RoR2.Skills;
using EntityStates.Bandit2.Weapon;
using EntityStates;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.AddressableAssets;
using RoR2.UI;
using RoR2.Networking;
using static R2API.DamageAPI;
using ValreRex.Modules;
using MonoMod.RuntimeDetour;
using MonoMod.Cil;
using Mono.Cecil.Cil;

namespace ValreRex.Changes
{
    /// <summary>
    /// Applies the Bandit rebalance. Initialize must run once, because every call adds all the
    /// hooks again.
    /// </summary>
    public class BanditChanges
    {
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Bandit2.Bandit2Body_prefab).WaitForCompletion();
        private static ReloadSkillDef blastSkill = Addressables.LoadAssetAsync<ReloadSkillDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Bandit2.Bandit2Blast_asset).WaitForCompletion();
        private static SkillDef daggerSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Bandit2.SlashBlade_asset).WaitForCompletion();
        private static SkillDef shivSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Bandit2.Bandit2SerratedShivs_asset).WaitForCompletion();
        private static SkillDef revolverSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Bandit2.ResetRevolver_asset).WaitForCompletion();
        private static SkillDef skullSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Bandit2.SkullRevolver_asset).WaitForCompletion();
        public void Initialize()
        {
            On.EntityStates.GenericBulletBaseState.OnEnter += OnBulletEnter;
            On.EntityStates.BasicMeleeAttack.OnEnter += OnMeleeEnter;
            On.EntityStates.Bandit2.Weapon.Bandit2FirePrimaryBase.OnEnter += OnFirePrimaryEnter;
            On.EntityStates.Bandit2.Weapon.Bandit2FireShiv.OnEnter += OnShivEnter;
            On.EntityStates.Bandit2.Weapon.Bandit2FireShiv.FireShiv += OnFireShiv;
            On.EntityStates.Bandit2.Weapon.BaseFireSidearmRevolverState.OnEnter += OnFireRevolver;
            On.EntityStates.Bandit2.Weapon.BaseSidearmState.GetMinimumInterruptPriority += OnRevolverInterrupt;

            RoR2Application.onLoad += OnLoad;

            UpdateLang();
        }

        public void OnLoad()
        {
            //No ammo slot for blast, but gave it 3 bullets
            blastSkill.baseMaxStock = 3;
            daggerSkill.baseRechargeInterval = 3;
            shivSkill.baseRechargeInterval = 5;
            revolverSkill.baseRechargeInterval = 7;
        }

        public void UpdateLang()
        {
            LanguageAPI.Add("BANDIT2_PRIMARY_ALT_DESCRIPTION", "Fire a rifle blast for <style=cIsDamage>500% damage</style> with <style=cIsUtility>no falloff</style>. Can hold up to 3 bullets.");
            LanguageAPI.Add("BANDIT2_SECONDARY_DESCRIPTION", "Lunge and slash for <style=cIsDamage>420% damage</style>. Critical Strikes also cause <style=cIsHealth>hemorrhaging</style>.");
            LanguageAPI.Add("BANDIT2_SECONDARY_ALT_DESCRIPTION", "Throw a fan of hidden blades for <style=cIsDamage>160x3% damage</style>. Critical Strikes also cause <style=cIsHealth>hemorrhaging</style>.");
            LanguageAPI.Add("BANDIT2_SPECIAL_DESCRIPTION", "<style=cIsDamage>Slayer</style>. Fire a revolver shot for <style=cIsDamage>900% damage</style>. Kills <style=cIsUtility>reset all your cooldowns</style>.");
        }
        public void OnBulletEnter(On.EntityStates.GenericBulletBaseState.orig_OnEnter orig, GenericBulletBaseState self)
        {
            orig(self);
        }
        public void OnMeleeEnter(On.EntityStates.BasicMeleeAttack.orig_OnEnter orig, BasicMeleeAttack self)
        {
            if (self is SlashBlade)
            {
                // Zeroes the built-in self push and replaces it with the forward force below. This
                // is a static field, so it affects every SlashBlade.
                SlashBlade.selfForceStrength = 0f;
                self.damageCoefficient = 4.2f;
                Vector3 b = self.GetAimRay().direction;
                // Pushes the body 2500 units along the aim direction. This happens before orig, so
                // the lunge starts as the slash begins.
                self.characterMotor.ApplyForce(b * 2500f, true, false);
            }

            orig(self);
        }

        public void OnShivEnter(On.EntityStates.Bandit2.Weapon.Bandit2FireShiv.orig_OnEnter orig, Bandit2FireShiv self)
        {
            Bandit2FireShiv.baseDelayBetweenShivs = 0.07f;
            // Set before orig so the state fires three shivs, each 0.07 seconds apart.
            self.maxShivCount = 3;
            orig(self);
        }

        /// <summary>
        /// This replaces the original FireShiv entirely, because orig is never called. Any behavior
        /// the base method had must live here.
        /// </summary>
        public void OnFireShiv(On.EntityStates.Bandit2.Weapon.Bandit2FireShiv.orig_FireShiv orig, Bandit2FireShiv self)
        {
            // Only the first shiv flashes, so the three-shot fan plays a single muzzle effect.
            if (Bandit2FireShiv.muzzleEffectPrefab && self.shivCount <= 1)
            {
                EffectManager.SimpleMuzzleFlash(Bandit2FireShiv.muzzleEffectPrefab, self.gameObject, Bandit2FireShiv.muzzleString, false);
            }
            // Only the authority spawns the projectile, so each shiv is fired once across the
            // network.
            if (self.isAuthority)
            {
                Ray aimRay = self.GetAimRay();

                //Aim stuff
                if (self.projectilePrefab != null)
                {
                    TrajectoryAimAssist.ApplyTrajectoryAimAssist(ref aimRay, self.projectilePrefab, self.gameObject, 1f);
                    Vector3 vector = Vector3.Cross(Vector3.up, aimRay.direction);
                    // The rotation axis is perpendicular to both the aim direction and the
                    // horizontal side vector. This keeps the fan spreading horizontally when
                    // aiming up or down.
                    Vector3 axis = Vector3.Cross(aimRay.direction, vector);
                    // Fans shivs around the aim direction by count. Count 1 gives -10 degrees,
                    // count 2 gives 0, and count 3 gives +10.
                    float num = (self.shivCount - 1) * 10f - 10f;
                    aimRay.direction = Quaternion.AngleAxis(num, axis) * aimRay.direction;

                    FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                    {
                        projectilePrefab = self.projectilePrefab,
                        position = aimRay.origin,
                        rotation = Util.QuaternionSafeLookRotation(aimRay.direction),
                        owner = self.gameObject,
                        damage = self.damageStat * 1.6f,
                        force = self.force,
                        crit = self.RollCrit(),
                        damageTypeOverride = new DamageTypeCombo(DamageType.SuperBleedOnCrit, DamageTypeExtended.Generic, DamageSource.Secondary),
                    };
                    ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                }
            }
        }

        public void OnFirePrimaryEnter(On.EntityStates.Bandit2.Weapon.Bandit2FirePrimaryBase.orig_OnEnter orig, Bandit2FirePrimaryBase self)
        {
            if (self is Bandit2FireRifle)
            {
                self.minimumBaseDuration = 0.65f;
                self.damageCoefficient = 5.0f;
            }
            orig(self);
        }
        public void OnFireRevolver(On.EntityStates.Bandit2.Weapon.BaseFireSidearmRevolverState.orig_OnEnter orig, BaseFireSidearmRevolverState self)
        {
            if (self is FireSidearmResetRevolver)
            {
                self.damageCoefficient = 9f;
            }
            orig(self);
        }

        public InterruptPriority OnRevolverInterrupt(On.EntityStates.Bandit2.Weapon.BaseSidearmState.orig_GetMinimumInterruptPriority orig, BaseSidearmState self)
        {
            // Every sidearm state, both revolvers, returns Frozen regardless of what orig would
            // give. The original priority is never consulted.
            return InterruptPriority.Frozen;
        }
    }
}
