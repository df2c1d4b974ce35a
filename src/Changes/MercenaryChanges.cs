/*
 * Rebalances the Mercenary survivor by hooking its skill states, the damage pipeline and the
 * Eviscerate dash, and by editing skill assets and description text. Initialize reads each config
 * flag once and installs only the hooks for enabled skills, so changing a flag later adds or
 * removes nothing. Asset values are written later from OnLoad, while UpdateLang replaces the
 * tooltip strings at once. Exposure is handled by a pair of hooks: IL_ProcessExpose skips the
 * original Merc-only branch in TakeDamageProcess, and OnProcessExpose consumes the buff with its
 * own numbers before the original method runs.
 */
using System;
using RoR2;
using UnityEngine;
using EntityStates.Merc;
using RoR2.Orbs;
using System.Collections;
using EntityStates;
using UnityEngine.Networking;
using R2API;
using BepInEx.Configuration;
using R2API.Utils;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using HarmonyLib;
using MonoMod.RuntimeDetour;
using MonoMod.Utils;
using RoR2.Skills;
using UnityEngine.AddressableAssets;
using RoR2BepInExPack;

namespace ValreRex.Changes
{
    public class MercenaryChanges
    {
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Merc.MercBody_prefab).WaitForCompletion();

        /// <summary>
        /// Both skill assets are loaded synchronously when the class's statics first initialize;
        /// OnLoad and UpdateLang write straight into these loaded objects.
        /// </summary>
        private static MercDashSkillDef assaultSkill = Addressables.LoadAssetAsync<MercDashSkillDef>(GameAssetPathsBetter.RoR2_Base_Merc.MercBodyAssaulter_asset).WaitForCompletion();

        private static SkillDef whirlwindSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Merc.MercBodyWhirlwind_asset).WaitForCompletion();

        public void Initialize()
        {
            // Installed regardless of config, because OnMeleeEnter checks the sword and assault
            // flags itself for each state.
            On.EntityStates.BasicMeleeAttack.OnEnter += OnMeleeEnter;

            // The On and IL hooks on TakeDamageProcess are enabled together: without the IL hook
            // the original Merc branch would also run, and without the On hook nothing would
            // consume Expose for Mercenary hits.
            if (Configs.mercExpose.Value) On.RoR2.HealthComponent.TakeDamageProcess += OnProcessExpose;
            if (Configs.mercExpose.Value) IL.RoR2.HealthComponent.TakeDamageProcess += IL_ProcessExpose;

            if (Configs.mercEviscerate.Value) IL.EntityStates.Merc.EvisDash.FixedUpdate += IL_EvisDashUpdate;
            if (Configs.mercFocus.Value) On.EntityStates.Merc.FocusedAssaultDash.OnEnter += OnFocusEnter;
            if (Configs.mercFocus.Value) On.RoR2.Orbs.DelayedHitOrb.OnArrival += OnDelayedHitArrival;
            if (Configs.mercWhirlwind.Value) On.EntityStates.Merc.WhirlwindBase.OnEnter += OnWhirlwindEnter;
            if (Configs.mercWhirlwind.Value) On.EntityStates.Merc.WhirlwindBase.FixedUpdate += OnWhirlwindUpdate;

            // The asset and static-field edits are deferred to the onLoad callback instead of
            // being applied here.
            RoR2Application.onLoad += OnLoad;

            UpdateLang();
        }

        public void OnLoad()
        {
            // Five strikes at 100% matches the "5x100% damage" in the special's description.
            if (Configs.mercEviscerate.Value) EntityStates.Merc.Evis.damageFrequency = 5f;
            if (Configs.mercEviscerate.Value) EntityStates.Merc.Evis.damageCoefficient = 1f;

            if (Configs.mercAssault.Value) assaultSkill.baseRechargeInterval = 6.5f;
            if (Configs.mercWhirlwind.Value) whirlwindSkill.baseRechargeInterval = 4f;
        }

        public void UpdateLang()
        {
            if (Configs.mercExpose.Value) LanguageAPI.Add("KEYWORD_EXPOSE",  "<style=cKeywordName>Expose</style><style=cSub>Hitting Exposed enemies deals <style=cIsDamage>+125% TOTAL damage</style> and triggers the effect, reducing your skill cooldowns by <style=cIsUtility>1s</style> and healing <style=cIsHealing>15%</style> of your <style=cIsHealing>missing health</style></style>.");
            if (Configs.mercSword.Value) LanguageAPI.Add("MERC_PRIMARY_DESCRIPTION", "<style=cIsUtility>Agile</style>. Slice in front for <style=cIsDamage>150% damage</style>. Every 3rd hit strikes in a greater area and <style=cIsUtility>Exposes</style> enemies.");
            if (Configs.mercWhirlwind.Value) LanguageAPI.Add("MERC_SECONDARY_DESCRIPTION", "Quickly slice horizontally twice, dealing <style=cIsDamage>2x175% damage</style>. If airborne, slice vertically instead. The 2nd hit <style=cIsUtility>Exposes</style> enemies.");
            if (Configs.mercWhirlwind.Value) whirlwindSkill.keywordTokens = new string[] { "KEYWORD_EXPOSE" };
            if (Configs.mercAssault.Value) LanguageAPI.Add("MERC_UTILITY_DESCRIPTION", "<style=cIsDamage>Stunning</style>. Dash forward, dealing <style=cIsDamage>375% damage</style>. If you hit an enemy, <style=cIsDamage>you can dash again</style>, up to <style=cIsDamage>3</style> total.");
            if (Configs.mercFocus.Value) LanguageAPI.Add("MERC_UTILITY_ALT1_DESCRIPTION", "<style=cIsDamage>Stunning</style>. Dash forward, dealing <style=cIsDamage>3x250% damage</style> and <style=cIsUtility>Exposing</style> enemies after <style=cIsUtility>1 second</style>.");
            if (Configs.mercEviscerate.Value) LanguageAPI.Add("MERC_SPECIAL_DESCRIPTION", "Dash into an enemy for <style=cIsDamage>500% damage</style>, and then strike them repeadatly for <style=cIsDamage>5x100% damage</style>, scaling with <style=cIsDamage>attack speed</style>. <style=cIsUtility>You cannot be hit for the duration</style>.");
        }

        /// <summary>
        /// One hook on the shared BasicMeleeAttack.OnEnter covers both skills; the type tests pick
        /// out the primary's third-hit state and the utility's dash state, and every other melee
        /// state passes through unchanged.
        /// </summary>
        public void OnMeleeEnter(On.EntityStates.BasicMeleeAttack.orig_OnEnter orig, EntityStates.BasicMeleeAttack self)
        {
            if (self is EntityStates.Merc.Weapon.GroundLight2 && Configs.mercSword.Value)
            {
                self.damageCoefficient = 1.5f;
            }

            if (self is EntityStates.Merc.Assaulter2 && Configs.mercAssault.Value)
            {
                self.damageCoefficient = 3.75f;
            }

            // The coefficients are assigned before orig, so the state enters with the new values.
            orig.Invoke(self);
        }

        public void OnWhirlwindEnter(On.EntityStates.Merc.WhirlwindBase.orig_OnEnter orig, EntityStates.Merc.WhirlwindBase self)
        {
            // Applies to every WhirlwindBase-derived state, giving the "2x175%" in the secondary's
            // text.
            self.baseDamageCoefficient = 1.75f;

            orig.Invoke(self);
        }

        public void OnWhirlwindUpdate(On.EntityStates.Merc.WhirlwindBase.orig_FixedUpdate orig, EntityStates.Merc.WhirlwindBase self)
        {
            // Reassigned on every tick: swingCount 0 resets the overlap attack to Generic, and any
            // later swing carries ApplyMercExpose, so only the second slice exposes.
            if (self.swingCount > 0) self.overlapAttack.damageType.damageType = DamageType.ApplyMercExpose;
            else self.overlapAttack.damageType.damageType = DamageType.Generic;

            orig.Invoke(self);
        }

        public void OnFocusEnter(On.EntityStates.Merc.FocusedAssaultDash.orig_OnEnter orig, EntityStates.Merc.FocusedAssaultDash self)
        {
            // 2.5 gives the 250% per hit quoted in the "3x250% damage" description.
            self.delayedDamageCoefficient = 2.5f;

            orig.Invoke(self);
        }

        public void OnDelayedHitArrival(On.RoR2.Orbs.DelayedHitOrb.orig_OnArrival orig, DelayedHitOrb self)
        {
            // The orb's own hit is reduced to a plain Generic type with a Special source, so the
            // first of the three hits does not apply Expose.
            self.damageType = new DamageTypeCombo(DamageType.Generic, DamageTypeExtended.Generic, DamageSource.Special);
            // The coroutine runs on the target's HurtBox and waits 0.08s before its first hit, so
            // the orb's own hit from orig below lands first.
            self.target.StartCoroutine(MercAdditionalHits(self.target, self.attacker, self.damageValue, self.isCrit, self.delayedEffectPrefab));

            orig.Invoke(self);
        }

        /// <summary>
        /// Deals two follow-up hits, 0.08s and 0.16s after the orb arrives, each for the orb's full
        /// damageValue. With the orb's hit this makes three equal hits; for example, damageValue
        /// 250 gives 250, 250, then 250 with Expose. The target is checked again after each wait
        /// because it may have been destroyed in the meantime.
        /// </summary>
        public static IEnumerator MercAdditionalHits(HurtBox target, GameObject attacker, float damageValue, bool isCrit, GameObject effect)
        {
            yield return new WaitForSeconds(0.08f);

            if (target && target.transform)
            {
                HealthComponent healthComponent = target.healthComponent;

                if (healthComponent)
                {
                    EffectManager.SpawnEffect(effect, new EffectData
                    {
                        origin = target.transform.position
                    }, transmit: true);

                    // Built with no inflictor and zero force, keeping the orb's crit roll so all
                    // three hits crit or none do.
                    DamageInfo damageInfo = new DamageInfo();
                    damageInfo.damage = damageValue;
                    damageInfo.attacker = attacker;
                    damageInfo.inflictor = null;
                    damageInfo.force = Vector3.zero;
                    damageInfo.crit = isCrit;
                    damageInfo.procChainMask = default;
                    damageInfo.procCoefficient = 1f;
                    damageInfo.position = target.transform.position;
                    damageInfo.damageColorIndex = DamageColorIndex.Default;
                    damageInfo.damageType = new DamageTypeCombo(DamageType.Generic, DamageTypeExtended.Generic, DamageSource.Special);
                    damageInfo.inflictedHurtbox = target;

                    // The on-hit events are raised explicitly after TakeDamage, with
                    // procCoefficient 1, so item procs see the follow-up hits.
                    healthComponent.TakeDamage(damageInfo);

                    GlobalEventManager.instance.OnHitEnemy(damageInfo, healthComponent.gameObject);
                    GlobalEventManager.instance.OnHitAll(damageInfo, healthComponent.gameObject);
                }
            }

            yield return new WaitForSeconds(0.08f);

            if (target && target.transform)
            {
                HealthComponent healthComponent = target.healthComponent;

                if (healthComponent)
                {
                    EffectManager.SpawnEffect(effect, new EffectData
                    {
                        origin = target.transform.position
                    }, transmit: true);

                    DamageInfo damageInfo = new DamageInfo();
                    damageInfo.damage = damageValue;
                    damageInfo.attacker = attacker;
                    damageInfo.inflictor = null;
                    damageInfo.force = Vector3.zero;
                    damageInfo.crit = isCrit;
                    damageInfo.procChainMask = default;
                    damageInfo.procCoefficient = 1f;
                    damageInfo.position = target.transform.position;
                    damageInfo.damageColorIndex = DamageColorIndex.Default;
                    // Only this last hit carries ApplyMercExpose, so the target becomes Exposed
                    // after the third hit.
                    damageInfo.damageType = new DamageTypeCombo(DamageType.ApplyMercExpose, DamageTypeExtended.Generic, DamageSource.Special);
                    damageInfo.inflictedHurtbox = target;

                    healthComponent.TakeDamage(damageInfo);

                    GlobalEventManager.instance.OnHitEnemy(damageInfo, healthComponent.gameObject);
                    GlobalEventManager.instance.OnHitAll(damageInfo, healthComponent.gameObject);
                }
            }
        }

        /// <summary>
        /// Injects an extra server-side hit into EvisDash.FixedUpdate at the point where the dash
        /// has found a HurtBox and created the next Evis state.
        /// </summary>
        public void IL_EvisDashUpdate(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            int hurtboxIndex = -1;

            // Records the local slot where the HurtBox taken from an array element via
            // GetComponent is stored, so the injected code can load it later.
            if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdelemRef(),
                x => x.MatchCallvirt(typeof(Component), "GetComponent"),
                x => x.MatchStloc(out hurtboxIndex)
                ))
            {
                // The new code goes right after the Evis state is constructed and stored, which is
                // the moment a target has been committed to.
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchNewobj<Evis>(),
                    x => x.MatchStloc(out _)
                    ))
                {
                    // Pushes the EvisDash instance and the stored HurtBox as the delegate's two
                    // arguments.
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldloc, hurtboxIndex);
                    c.EmitDelegate<Action<EvisDash, HurtBox>>((self, hurtBox) =>
                    {
                        // Damage is applied only on the server; on clients the delegate does
                        // nothing.
                        if (NetworkServer.active)
                        {
                            // The unit circle's x and y become x and z, giving a random horizontal
                            // direction for the impact effect.
                            var randDir = UnityEngine.Random.insideUnitCircle.normalized;
                            Vector3 direction = new Vector3(randDir.x, 0f, randDir.y);
                            EffectManager.SimpleImpactEffect(EntityStates.Merc.Evis.hitEffectPrefab, hurtBox.transform.position, direction, true);
                            var damageInfo = new DamageInfo();
                            // Five times the attacker's damage stat, for example damageStat 12
                            // gives 60 damage, which is the "500% damage" dash hit in the
                            // description.
                            damageInfo.damage = 5f * self.damageStat;
                            damageInfo.attacker = self.gameObject;
                            damageInfo.procCoefficient = 1f;
                            damageInfo.position = hurtBox.transform.position;
                            // Crit is rolled separately for this hit, using the state's own
                            // RollCrit.
                            damageInfo.crit = self.RollCrit();
                            damageInfo.damageType.damageSource = DamageSource.Special;
                            damageInfo.inflictedHurtbox = hurtBox;

                            hurtBox.healthComponent.TakeDamage(damageInfo);

                            GlobalEventManager.instance.OnHitEnemy(damageInfo, hurtBox.healthComponent.gameObject);
                            GlobalEventManager.instance.OnHitAll(damageInfo, hurtBox.healthComponent.gameObject);
                        }
                    });
                }
                else
                {
                    // Each failure message carries its own step number, so a log entry shows which
                    // match failed; on either failure the method is left unchanged.
                    Log.Error(il.Method.Name + " Hook 1.2 failed!");
                }
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1.1 failed!");
            }
        }

        /// <summary>
        /// Consumes one stack of MercExpose when a Mercenary damages a body that has it, unless the
        /// hit carries the mercIgnoreExpose modded type or deals no damage.
        /// </summary>
        public void OnProcessExpose(On.RoR2.HealthComponent.orig_TakeDamageProcess orig, RoR2.HealthComponent self, DamageInfo info)
        {
            if (self.body && self.body.HasUnmanagedBuff(RoR2Content.Buffs.MercExpose) && info.attacker)
            {
                CharacterBody attackerBody = info.attacker.GetComponent<CharacterBody>();
                if (attackerBody && attackerBody.bodyIndex == RoR2Content.BodyPrefabs.MercBody.bodyIndex
                    && !DamageAPI.HasModdedDamageType(info, DamageTypes.mercIgnoreExpose) && info.damage > 0f)
                {
                    // The stack is removed before orig runs, so the original method no longer sees
                    // the buff for this hit.
                    self.body.RemoveUnmanagedBuff(RoR2Content.Buffs.MercExpose, 1);

                    // A 100 damage hit becomes 225, the "+125% TOTAL damage" in the keyword text.
                    info.damage *= 2.25f;
                    info.damageColorIndex = (DamageColorIndex)16;

                    SkillLocator skillLocator = attackerBody.skillLocator;
                    if (skillLocator)
                    {
                        // Every skill of the attacker loses 1 second of cooldown.
                        skillLocator.DeductCooldownFromAllSkillsServer(1f);
                    }

                    HealthComponent attackerHealth = attackerBody.healthComponent;
                    if (attackerHealth)
                    {
                        // Heals 15% of missing, not maximum, health: with 400 max and 100 current,
                        // 300 is missing, so 45 is healed.
                        attackerHealth.Heal(attackerHealth.missingHealth * 0.15f, default(ProcChainMask), true);
                    }

                    EffectManager.SimpleImpactEffect(RoR2.HealthComponent.AssetReferences.mercExposeConsumeEffectPrefab, info.position, Vector3.up, true);
                }
            }

            // orig receives the same DamageInfo after the multiplied damage and new color have
            // been written into it.
            orig.Invoke(self, info);
        }

        /// <summary>
        /// Disables the Merc-specific block inside TakeDamageProcess that follows the comparison of
        /// a body index with MercBody's bodyIndex.
        /// </summary>
        public void IL_ProcessExpose(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            ILLabel nextInstr = il.DefineLabel();

            if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdsfld(typeof(RoR2Content.BodyPrefabs), "MercBody"),
                x => x.MatchLdfld(typeof(CharacterBody), "bodyIndex"),
                x => x.MatchBneUn(out nextInstr)
                ))
            {
                // An unconditional branch to the same label the bne.un used means control always
                // takes the "not equal" path, so the code that ran only on a match is skipped.
                c.Emit(OpCodes.Br, nextInstr);
            }
            else
            {
                // When the pattern is not found, the method is left unchanged and the original
                // branch still runs alongside OnProcessExpose.
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
    }
}
