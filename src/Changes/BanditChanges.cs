/*
 * Reworks Bandit's rifle, dagger, shivs and reset revolver when their config toggles are on. The
 * skill assets load synchronously into static fields. Initialize subscribes the On hooks and
 * registers OnLoad, which changes stock and recharge times on those shared assets once the game
 * finishes loading, and UpdateLang replaces the description tokens. Most hooks adjust the entering
 * state's values and then call the original. The shiv fire hook instead replaces the throw
 * entirely, and the interrupt hook returns a fixed priority without consulting the original.
 */
using RoR2;
using HarmonyLib;
using UnityEngine;
using R2API;
using RoR2.Projectile;
using RoR2.Skills;
using BepInEx.Configuration;
using MonoMod.RuntimeDetour;
using UnityEngine.AddressableAssets;
using RoR2BepInExPack;
using EntityStates.Bandit2.Weapon;
using EntityStates;
using EntityStates.Huntress;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using DamageType = RoR2.DamageType;

namespace ValreRex.Changes
{
    public partial class BanditChanges
    {
        /// <summary>
        /// Each load blocks until the asset is ready during type initialization; the skill fields
        /// are the shared assets, so edits to them reach every Bandit using those skills.
        /// </summary>
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Bandit2.Bandit2Body_prefab).WaitForCompletion();
        private static ReloadSkillDef blastSkill = Addressables.LoadAssetAsync<ReloadSkillDef>(GameAssetPathsBetter.RoR2_Base_Bandit2.Bandit2Blast_asset).WaitForCompletion();
        private static SkillDef daggerSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Bandit2.SlashBlade_asset).WaitForCompletion();
        private static SkillDef shivSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Bandit2.Bandit2SerratedShivs_asset).WaitForCompletion();
        private static SkillDef revolverSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Bandit2.ResetRevolver_asset).WaitForCompletion();
        private static SkillDef skullSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Bandit2.SkullRevolver_asset).WaitForCompletion();
        public void Initialize()
        {
            // Subscribed regardless of config because the dagger toggle is checked inside the
            // handler; every BasicMeleeAttack passes through it.
            On.EntityStates.BasicMeleeAttack.OnEnter += OnMeleeEnter;
            if (Configs.banditBlast.Value) On.EntityStates.Bandit2.Weapon.Bandit2FirePrimaryBase.OnEnter += OnFirePrimaryEnter;
            if (Configs.banditShiv.Value) On.EntityStates.Bandit2.Weapon.Bandit2FireShiv.OnEnter += OnShivEnter;
            // Both shiv hooks share one toggle: OnEnter limits the throw to three shivs, matching
            // the three fan angles FireShiv computes.
            if (Configs.banditShiv.Value) On.EntityStates.Bandit2.Weapon.Bandit2FireShiv.FireShiv += OnFireShiv;
            if (Configs.banditRevolver.Value) On.EntityStates.Bandit2.Weapon.BaseFireSidearmRevolverState.OnEnter += OnFireRevolver;
            // Returning Frozen for every sidearm state keeps the revolver from being interrupted
            // by anything below that priority.
            if (Configs.banditRevolver.Value) On.EntityStates.Bandit2.Weapon.BaseSidearmState.GetMinimumInterruptPriority += OnRevolverInterrupt;
            // Skill asset values are edited in OnLoad after loading finishes, while the language
            // tokens are added right away.
            RoR2Application.onLoad += OnLoad;
            UpdateLang();
        }

        public void OnLoad()
        {
            // With a toggle off, the asset keeps its stock value.
            if (Configs.banditBlast.Value) blastSkill.baseMaxStock = 3;
            if (Configs.banditDagger.Value) daggerSkill.baseRechargeInterval = 3f;
            if (Configs.banditShiv.Value) shivSkill.baseRechargeInterval = 5f;
            if (Configs.banditRevolver.Value) revolverSkill.baseRechargeInterval = 7f;
        }

        public void UpdateLang()
        {
            if (Configs.banditBlast.Value) LanguageAPI.Add("BANDIT2_PRIMARY_ALT_DESCRIPTION", "Fire a rifle blast for <style=cIsDamage>500% damage</style> with <style=cIsUtility>no falloff</style>. Can hold up to 3 bullets.");
            if (Configs.banditDagger.Value) LanguageAPI.Add("BANDIT2_SECONDARY_DESCRIPTION", "<style=cIsUtility>Agile</style>. Slash for <style=cIsDamage>420% damage</style>. Lunges forwards if used while sprinting. Critical Strikes also cause <style=cIsHealth>hemorrhaging</style>.");
            if (Configs.banditShiv.Value) LanguageAPI.Add("BANDIT2_SECONDARY_ALT_DESCRIPTION", "<style=cIsUtility>Agile</style>. Throw a fan of hidden blades for <style=cIsDamage>160x3% damage</style>. Critical Strikes also cause <style=cIsHealth>hemorrhaging</style>.");
            if (Configs.banditRevolver.Value)LanguageAPI.Add("BANDIT2_SPECIAL_DESCRIPTION", "<style=cIsDamage>Slayer</style>. Fire a revolver shot for <style=cIsDamage>900% damage</style>. Kills <style=cIsUtility>reset all your cooldowns</style>.");
        }

        public void OnMeleeEnter(On.EntityStates.BasicMeleeAttack.orig_OnEnter orig, BasicMeleeAttack self)
        {
            if (self is SlashBlade && Configs.banditDagger.Value)
            {
                // Static, so this zeroes it for every SlashBlade, not just this one; both edits
                // happen before orig so the state enters with 420% damage.
                SlashBlade.selfForceStrength = 0;
                self.damageCoefficient = 4.2f;
                Vector3 direction = self.GetAimRay().direction;
                // Only a sprinting user lunges, with a force of 2500 along the full aim direction,
                // so aiming upward lunges upward too.
                if (self.characterBody.isSprinting)
                {
                    self.characterMotor.ApplyForce(direction * 2500f, true, false);
                }
            }
            orig(self);
        }

        public void OnShivEnter(On.EntityStates.Bandit2.Weapon.Bandit2FireShiv.orig_OnEnter orig, Bandit2FireShiv self)
        {
            // Static, so this delay applies to every Bandit2FireShiv state.
            Bandit2FireShiv.baseDelayBetweenShivs = .07f;
            self.maxShivCount = 3;
            orig(self);
        }

        public void OnFireShiv(On.EntityStates.Bandit2.Weapon.Bandit2FireShiv.orig_FireShiv orig, Bandit2FireShiv self)
        {
            // The muzzle flash plays only while shivCount is at most 1, so one flash covers the
            // whole fan.
            if (Bandit2FireShiv.muzzleEffectPrefab && !(self.shivCount > 1))
            {
                EffectManager.SimpleMuzzleFlash(Bandit2FireShiv.muzzleEffectPrefab, self.gameObject, Bandit2FireShiv.muzzleString, false);
            }
            // Only the authority spawns projectiles, and orig is never called, so this body stands
            // in for the stock throw.
            if (self.isAuthority)
            {
                Ray aimRay = self.GetAimRay();
                if (self.projectilePrefab != null)
                {
                    TrajectoryAimAssist.ApplyTrajectoryAimAssist(ref aimRay, self.projectilePrefab, self.gameObject, 1f);
                    // side is horizontal and perpendicular to the aim; axis is perpendicular to
                    // both, so rotating about it swings the shot left or right across the aim.
                    Vector3 side = Vector3.Cross(Vector3.up, aimRay.direction);
                    Vector3 axis = Vector3.Cross(aimRay.direction, side);
                    // For shivCount 1, 2 and 3 this gives -10, 0 and 10 degrees, a fan centered on
                    // the aim; each higher count would add another 10 degrees.
                    float angle = (self.shivCount - 1) * 10f - 10f;
                    aimRay.direction = Quaternion.AngleAxis(angle, axis) * aimRay.direction;
                    // Each shiv deals 1.6 times damageStat with its own crit roll, and carries
                    // SuperBleedOnCrit tagged as Secondary-sourced damage.
                    FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                    {
                        projectilePrefab = self.projectilePrefab,
                        position = aimRay.origin,
                        rotation = Util.QuaternionSafeLookRotation(aimRay.direction),
                        owner = self.gameObject,
                        damage = self.damageStat * 1.6f,
                        force = self.force,
                        crit = self.RollCrit(),
                        damageTypeOverride = new(DamageType.SuperBleedOnCrit, 0, DamageSource.Secondary)
                    };
                    ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                }
            }
        }

        public void OnFirePrimaryEnter(On.EntityStates.Bandit2.Weapon.Bandit2FirePrimaryBase.orig_OnEnter orig, Bandit2FirePrimaryBase self)
        {
            // Only the rifle variant changes, to 500% damage and a 0.65 second minimum base
            // duration, set before orig runs.
            if (self is Bandit2FireRifle)
            {
                self.minimumBaseDuration = 0.65f;
                self.damageCoefficient = 5f;
            }
            orig(self);
        }

        public void OnFireRevolver(On.EntityStates.Bandit2.Weapon.BaseFireSidearmRevolverState.orig_OnEnter orig, BaseFireSidearmRevolverState self)
        {
            // Only the reset revolver gets 900%; other revolver states pass through unchanged.
            if (self is FireSidearmResetRevolver)
            {
                self.damageCoefficient = 9f;
            }
            orig(self);
        }

        public InterruptPriority OnRevolverInterrupt(On.EntityStates.Bandit2.Weapon.BaseSidearmState.orig_GetMinimumInterruptPriority orig, BaseSidearmState self)
        {
            // orig is ignored, so the sidearm's own priority is never consulted.
            return InterruptPriority.Frozen;
        }
    }
}
