/*
 * Reworks the Artificer skills by detouring game skill states with MonoMod hooks, each group
 * behind its own config toggle. Initialize installs the hooks, subscribes OnLoad and registers the
 * text. OnLoad later edits the shared prefab and skill assets. The hooks either run extra logic
 * around orig or replace orig's work outright. Two hooks work as a pair: one tags the ice bomb's
 * damage with a modded freeze type, and the other reads that tag when the hit lands to choose the
 * freeze length.
 */
using EntityStates.Mage.Weapon;
using EntityStates.Mage;
using System;
using System.Linq;
using R2API;
using RoR2;
using UnityEngine;
using static ValreRex.Modules.Projectiles;
using RoR2.Skills;
using RoR2.Projectile;
using RoR2.Items;
using static ValreRex.Changes.Configs;
using static ValreRex.Changes.Main;
using ValreRex.Modules;
using EntityStates;
using UnityEngine.AddressableAssets;
using RoR2BepInExPack;

namespace ValreRex.Changes
{
    public class ArtificerChanges
    {
        public static Sprite volcanicBlastIcon;
        public static GameObject volcanicBlastGhost;
        public static GameObject volcanicBlastCharge;
        public static GameObject volcanicBlastImpact;

        /// <summary>
        /// These static fields load synchronously through WaitForCompletion the first time the
        /// class is used. Every hook and OnLoad edits these same shared assets, so each change
        /// applies to every Artificer.
        /// </summary>
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Mage.MageBody_prefab).WaitForCompletion();
        private static GameObject muzzleFlashPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Mage.MuzzleflashMageFire_prefab).WaitForCompletion();
        private static GameObject plasmaBoltPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Mage.MageLightningboltBasic_prefab).WaitForCompletion();
        private static SkillDef flameSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Mage.MageBodyFlamethrower_asset).WaitForCompletion();
        private static SkillDef blastSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Mage.MageBodyFireEarthShards_asset).WaitForCompletion();
        private static UnlockableDef blastUnlock = Addressables.LoadAssetAsync<UnlockableDef>(GameAssetPathsBetter.RoR2_Base_Mage.Skills_Mage_TectonicBlast_asset).WaitForCompletion();

        /// <summary>
        /// A custom delegate is needed because the hooked method takes its FireProjectileInfo by
        /// ref, and the generic Action types cannot declare ref parameters.
        /// </summary>
        private delegate void hook_OnNanoSpearModify(orig_OnNanoSpearModify orig, ThrowIcebomb self, ref FireProjectileInfo info);

        /// <summary>
        /// Must run before the game raises onLoad, or OnLoad never runs and the prefab and skill
        /// edits are lost. Each Hook goes into the shared hooks list, which keeps it referenced.
        /// </summary>
        public void Initialize()
        {
            volcanicBlastIcon = Assets.mainBundle.LoadAsset<Sprite>("Assets/SurvivorRebalance/texVolcanicBlastAlt.png");
            if (volcanicBlastIcon == null) { Log.Error("FUCK"); }
            if (artiBlast.Value)
            {
                var origEnter = HarmonyLib.AccessTools.Method(typeof(FireEarthShards), nameof(FireEarthShards.OnEnter));
                hooks.Add(new MonoMod.RuntimeDetour.Hook(origEnter, new Action<Action<FireEarthShards>, FireEarthShards>(OnVolcanicBlastEnter)));

                var origAttack = HarmonyLib.AccessTools.Method(typeof(FireEarthShards), nameof(FireEarthShards.PlayAttackEffect));
                hooks.Add(new MonoMod.RuntimeDetour.Hook(origAttack, new Action<Action<FireEarthShards>, FireEarthShards>(OnVolcanicBlastAttack)));
            }
            if (artiSurge.Value)
            {
                var origSurge = HarmonyLib.AccessTools.Method(typeof(FlyUpState), nameof(FlyUpState.FixedUpdate));
                hooks.Add(new MonoMod.RuntimeDetour.Hook(origSurge, new Action<Action<FlyUpState>, FlyUpState>(OnSurgeUpdate)));
            }
            if (artiPlasma.Value)
            {
                var origBolt = HarmonyLib.AccessTools.Method(typeof(FireFireBolt), nameof(FireFireBolt.OnEnter));
                hooks.Add(new MonoMod.RuntimeDetour.Hook(origBolt, new Action<Action<FireFireBolt>, FireFireBolt>(OnPlasmaBoltEnter)));
            }
            if (artiSpear.Value)
            {
                // ModifyProjectile is looked up by its string name, so AccessTools returns null if
                // no method has that name.
                var origBomb = HarmonyLib.AccessTools.Method(typeof(EntityStates.Mage.Weapon.ThrowIcebomb), "ModifyProjectile");
                hooks.Add(new MonoMod.RuntimeDetour.Hook(origBomb, new hook_OnNanoSpearModify(OnNanoSpearModify)));

                var origHurt = HarmonyLib.AccessTools.Method(typeof(SetStateOnHurt), nameof(SetStateOnHurt.OnTakeDamageServer));
                hooks.Add(new MonoMod.RuntimeDetour.Hook(origHurt, new Action<Action<SetStateOnHurt, DamageReport>, SetStateOnHurt, DamageReport>(OnSetStateHurt)));
            }
            if (artiFlame.Value)
            {
                var origEnter = HarmonyLib.AccessTools.Method(typeof(Flamethrower), nameof(Flamethrower.OnEnter));
                hooks.Add(new MonoMod.RuntimeDetour.Hook(origEnter, new Action<Action<Flamethrower>, Flamethrower>(OnFlamethrowerEnter)));

                var origUpdate = HarmonyLib.AccessTools.Method(typeof(Flamethrower), nameof(Flamethrower.FixedUpdate));
                hooks.Add(new MonoMod.RuntimeDetour.Hook(origUpdate, new Action<Action<Flamethrower>, Flamethrower>(OnFlamethrowerUpdate)));
            }
            // Asset edits wait until application load, while language tokens are registered right
            // away.
            RoR2Application.onLoad += OnLoad;
            UpdateLang();
        }

        public void OnLoad()
        {
            if (artiBlast.Value)
            {
                // Every FireEarthShards state fires the custom volcanicBlast projectile from now
                // on, because the prefab field is static.
                FireEarthShards.projectilePrefab = Modules.Projectiles.volcanicBlast;
                blastSkill.icon = volcanicBlastIcon;
                blastSkill.baseRechargeInterval = 6f;
                blastSkill.cancelSprintingOnActivation = false;
                // The reference is cleared before the sprite is assigned directly, so the unlock
                // shows the same icon as the skill.
                blastUnlock.achievementIconRef = null;
                blastUnlock.achievementIcon = volcanicBlastIcon;
            }

            if (artiPlasma.Value)
            {
                ProjectileImpactExplosion impactExp = plasmaBoltPrefab.GetComponent<ProjectileImpactExplosion>();
                // This is guarded because the prefab may lack the component. The damage line
                // assumes a ProjectileDamage sits on the same object.
                if (impactExp)
                {
                    impactExp.blastRadius = 7.5f;
                    // Firing replaces the prefab's damage; the 320% in the primary description
                    // comes from the coefficient OnPlasmaBoltEnter sets.
                    impactExp.GetComponent<ProjectileDamage>().damage = 3.2f;
                }
            }

            if(artiFlame.Value) flameSkill.baseRechargeInterval = 8f;
        }

        public void UpdateLang()
        {
            if (artiPlasma.Value) LanguageAPI.Add("MAGE_PRIMARY_LIGHTNING_DESCRIPTION", "Fire a bolt for <style=cIsDamage>320% damage</style> that <style=cIsDamage>explodes</style> in a small area. Hold up to 4.</style>");
            // Unlike the other tokens, this description is registered whatever the config says.
            LanguageAPI.Add("MAGE_SECONDARY_LIGHTNING_DESCRIPTION", "<style=cIsDamage>Stunning</style>. Charge up a <style=cIsDamage>exploding</style> nano-bomb that deals <style=cIsDamage>600%-2000%</style> damage.");
            if (artiBlast.Value)
            {
                LanguageAPI.Add("MAGE_UTILITY_ALT_NAME", "Volcanic Blast");
                LanguageAPI.Add("MAGE_UTILITY_ALT_DESCRIPTION", "<style=cIsUtility>Agile</style>. <style=cIsDamage>Ignite</style>. Fire a spread of bolts that explode on impact for <style=cIsDamage>8x150% damage</style>.");
                // Replaces the whole keyword array, so any keywords the skill had before are
                // dropped.
                blastSkill.keywordTokens = new string[] { "KEYWORD_IGNITE", "KEYWORD_AGILE" };
            }
            if (artiFlame.Value) LanguageAPI.Add("MAGE_SPECIAL_FIRE_DESCRIPTION", "<style=cIsDamage>Ignite</style>. Burn all enemies in front of you for <style=cIsDamage>2750% damage</style> over the course of 3 seconds.");
            if (artiSurge.Value) LanguageAPI.Add("MAGE_SPECIAL_LIGHTNING_DESCRIPTION", "<style=cIsDamage>Stunning</style>. Burst into the sky, dealing <style=cIsDamage>800% damage</style>. Hold down the input for additional height.");
        }

        public void OnPlasmaBoltEnter(Action<FireFireBolt> orig, FireFireBolt self)
        {
            // Set before orig, which fires the bolt; the fire bolt shares this state and keeps its own.
            if (self is FireLightningBolt) self.damageCoefficient = 3.2f;
            orig(self);
        }

        public void OnFlamethrowerEnter(Action<Flamethrower> orig, Flamethrower self)
        {
            // These statics are shared by all Flamethrower instances and are set before orig so
            // orig reads the new values. The instance fields are set after orig so they are the
            // values left in place when it returns.
            Flamethrower.baseEntryDuration = 0.5f;
            Flamethrower.ignitePercentChance = 100f;
            orig(self);
            self.tickDamageCoefficient = 1.25f;
            self.maxDistance = 30f;
        }

        public void OnFlamethrowerUpdate(Action<Flamethrower> orig, Flamethrower self)
        {
            orig(self);
            // Lets a second, unclaimed press of the special end the flamethrower early, once it
            // has begun. Only the authority changes state, which keeps the state machine from
            // being switched twice.
            if (self.hasBegunFlamethrower && self.inputBank.skill4.justPressed && !self.inputBank.skill4.hasPressBeenClaimed && self.isAuthority)
            {
                self.outer.SetNextStateToMain();
            }
        }

        /// <summary>
        /// Orig is never called, so this body replaces the entry logic. The marked block recomputes
        /// the timing. For example, if baseDuration is 2 and attack speed is 2, duration is 1. If
        /// maxProjectiles is 7, waveCount is ceil(3.5) = 4. With a fireTime of 0.5, fireInterval is
        /// 0.5 / 4 = 0.125.
        /// </summary>
        public void OnVolcanicBlastEnter(Action<FireEarthShards> orig, FireEarthShards self)
        {
            //VolcanicBlast
            OrigOnEnter(self);
            self.duration = FireEarthShards.baseDuration / self.attackSpeedStat;
            self.waveCount = Mathf.CeilToInt(FireEarthShards.maxProjectiles / 2f);
            float seconds = self.duration * FireEarthShards.fireTime;
            self.fireInterval = seconds / self.waveCount;
            if (self.isAuthority)
            {
                // The crit roll is made only on the authority, so one client decides it.
                self.isCrit = self.RollCrit();
            }
            self.startedStateGrounded = self.isGrounded;
            self.characterBody.SetAimTimer(2f);
            Util.PlaySound(FireEarthShards.enterSoundString, self.gameObject);
            self.PlayAnimation("Gesture, Additive", FireEarthShards.PrepWallStateHash, FireEarthShards.PrepWallParamHash, self.duration);
            //end
            Transform muzzleTransform = self.FindModelChild(FireEarthShards.muzzleString);
            // When the charge prefab or the muzzle child is missing, no charge effect is spawned.
            // Parenting the effect to the muzzle makes it follow the hand.
            if (muzzleTransform && volcanicBlastCharge)
            {
                self.chargeEffect = UnityEngine.Object.Instantiate(volcanicBlastCharge, muzzleTransform.position, muzzleTransform.rotation);
                self.chargeEffect.transform.parent = muzzleTransform;
            }
        }

        /// <summary>
        /// Orig is also skipped here. This body destroys the charge effect, plays the fire sound
        /// and animation, and applies the self-knockback in the air.
        /// </summary>
        public void OnVolcanicBlastAttack(Action<FireEarthShards> orig, FireEarthShards self)
        {
            //VolcanicBlast
            self.DestroyChargeEffect();
            Util.PlaySound(FireEarthShards.attackSoundString, self.gameObject);
            self.PlayAnimation("Gesture, Additive", FireEarthShards.FireWallStateHash);
            //end
            if (muzzleFlashPrefab)
            {
                EffectManager.SimpleMuzzleFlash(muzzleFlashPrefab, self.gameObject, "MuzzleLeft", false);
                EffectManager.SimpleMuzzleFlash(muzzleFlashPrefab, self.gameObject, "MuzzleRight", false);
            }
            if (muzzleFlashPrefab) EffectManager.SimpleMuzzleFlash(muzzleFlashPrefab, self.gameObject, FireEarthShards.muzzleString, false);

            self.aimVector = self.GetAimRay().direction;
            if (self.isAuthority && !self.isGrounded)
            {
                // The vertical aim is clamped to at most 0, so aiming upward adds no vertical
                // push. For example, aim (0.6, 0.8, 0) becomes (0.6, 0, 0) before it is scaled by
                // selfKnockbackSpeed. This runs only while airborne and on the authority.
                Vector3 vector = new Vector3(self.aimVector.x, Mathf.Min(0f, self.aimVector.y), self.aimVector.z);
                self.characterMotor.velocity = vector * FireEarthShards.selfKnockbackSpeed;
            }
        }

        public void OnSurgeUpdate(Action<FlyUpState> orig, FlyUpState self)
        {
            // Releasing the special early moves fixedAge forward to 0.8, so a tap behaves as if
            // 0.8 seconds have passed. A release at 0.3 jumps straight to 0.8. Holding the input
            // leaves the time alone, which gives extra height.
            if (!self.inputBank.skill4.down && self.fixedAge < 0.8f)
            {
                self.fixedAge = 0.8f;
            }
            orig(self);
        }

        public delegate void orig_OnNanoSpearModify(ThrowIcebomb self, ref FireProjectileInfo info);
        /// <summary>
        /// Orig is not called, so its own changes to the projectile info are skipped. The damage
        /// type becomes GenericSecondary plus one freeze tag, chosen by charge. A charge of 0.5
        /// gives freeze1s, and 0.9 or more gives freeze3s.
        /// </summary>
        public void OnNanoSpearModify(orig_OnNanoSpearModify orig, ThrowIcebomb self, ref FireProjectileInfo info) {
            DamageTypeCombo damageTypeCombo = DamageTypeCombo.GenericSecondary;
            if (self.charge < 0.9f)
            {
                DamageAPI.AddModdedDamageType(ref damageTypeCombo, DamageTypes.freeze1s);
            }
            else
            {
                DamageAPI.AddModdedDamageType(ref damageTypeCombo, DamageTypes.freeze3s);
            }
            info.damageTypeOverride = damageTypeCombo;
        }

        public void OnSetStateHurt(Action<SetStateOnHurt, DamageReport> orig, SetStateOnHurt self, DamageReport damageReport) {
            // Damage without either freeze tag goes straight to orig at the end.
            if (DamageAPI.HasModdedDamageType(damageReport.damageInfo, DamageTypes.freeze1s) || DamageAPI.HasModdedDamageType(damageReport.damageInfo, DamageTypes.freeze3s)) {
                if (!self.targetStateMachine || !self.spawnedOverNetwork)
                {
                    // For tagged damage, this early return also skips orig, so the target gets no
                    // normal hurt or stun handling.
                    return;
                }
                DamageInfo damageInfo = damageReport.damageInfo;
                // Freeze time scales with the proc coefficient. A freeze3s hit with a proc of 0.5
                // freezes for 1.5 seconds. freeze3s is checked first, so it wins if both tags are
                // present.
                bool hasProcCoefficient = damageInfo.procCoefficient >= Mathf.Epsilon;
                if (hasProcCoefficient && self.canBeFrozen && DamageAPI.HasModdedDamageType(damageInfo, DamageTypes.freeze3s))
                {
                    self.SetFrozen(3f * damageInfo.procCoefficient);
                    return;
                } else if (hasProcCoefficient && self.canBeFrozen && DamageAPI.HasModdedDamageType(damageInfo, DamageTypes.freeze1s)) {
                    self.SetFrozen(1f * damageInfo.procCoefficient);
                    return;
                }
            }
            // Tagged hits reach here when the proc coefficient is about zero or the target cannot
            // be frozen. They then get the normal handling.
            orig(self, damageReport);
        }
    }
}
