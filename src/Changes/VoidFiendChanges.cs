/*
 * Reworks the game's Void survivor: its corruption passive, its four skills and their corrupted
 * versions. Initialize reads the config flags once, registers a suffocation damage-over-time and
 * hooks only the behaviours that are switched on. OnLoad edits cooldown fields on the skill assets
 * after the game loads, and UpdateLang registers the matching text. The hooks share state through
 * tags and buffs: IL hooks tag attacks with modded damage types, the TakeDamageProcess hook reads
 * those tags to apply suffocation or add corruption, and it consumes a shield buff that the blink
 * exit hook grants. Most OnEnter hooks set fields before calling orig so the vanilla entry logic
 * uses the new values.
 */
using BepInEx;
using R2API;
using RoR2.Skills;
using RoR2;
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using RoR2BepInExPack;
using RoR2BepInExPack.GameAssetPaths;
using EntityStates.VoidSurvivor;
using EntityStates.VoidSurvivor.Weapon;
using UnityEngine.PlayerLoop;
using MonoMod.Cil;
using UnityEngine.Networking;
using Mono.Cecil.Cil;
using Mono.Cecil;
using RoR2.UI;
using HarmonyLib;

namespace ValreRex.Changes
{
    /// <summary>
    /// Holds no instance state; every asset and the dot index are static, so Initialize should run
    /// once per process to avoid stacking duplicate hooks.
    /// </summary>
    public class VoidFiendChanges
    {
        /// <summary>
        /// Needed by IL_FireDisk, whose target is a struct local; passing it by ref makes the
        /// delegate's writes land in the game's local rather than in a copy.
        /// </summary>
        public delegate void RefAction<T>(ref T value);

        /// <summary>
        /// Each asset field blocks on WaitForCompletion, so the asset is fully loaded by the time
        /// the field is read.
        /// </summary>
        static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_DLC1_VoidSurvivor.VoidSurvivorBody_prefab).WaitForCompletion();

        /// <summary>
        /// Fields come in pairs: the first is the normal skill and the "2" field is its corrupted
        /// counterpart. UpdateLang puts keyword tokens on the first and description tokens on the
        /// second.
        /// </summary>
        static SkillDef drownSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_DLC1_VoidSurvivor.FireHandBeam_asset).WaitForCompletion();
        static SkillDef drownSkill2 = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_DLC1_VoidSurvivor.FireCorruptBeam_asset).WaitForCompletion();

        static SkillDef floodSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_DLC1_VoidSurvivor.ChargeMegaBlaster_asset).WaitForCompletion();
        static SkillDef floodSkill2 = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_DLC1_VoidSurvivor.FireCorruptDisk_asset).WaitForCompletion();

        static SkillDef trespassSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_DLC1_VoidSurvivor.VoidBlinkUp_asset).WaitForCompletion();
        static SkillDef trespassSkill2 = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_DLC1_VoidSurvivor.VoidBlinkDown_asset).WaitForCompletion();

        /// <summary>
        /// Typed as VoidSurvivorSkillDef because OnLoad sets minimumCorruption, which the plain
        /// SkillDef type does not expose.
        /// </summary>
        static VoidSurvivorSkillDef suppressSkill = Addressables.LoadAssetAsync<VoidSurvivorSkillDef>(GameAssetPathsBetter.RoR2_DLC1_VoidSurvivor.CrushCorruption_asset).WaitForCompletion();
        static SkillDef suppressSkill2 = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_DLC1_VoidSurvivor.CrushHealth_asset).WaitForCompletion();

        /// <summary>
        /// Set in Initialize and read by OnTakeDamage for both suffocation variants; it stays at
        /// its default until Initialize runs.
        /// </summary>
        public static DotController.DotIndex suffocateDotIndex;

        public void Initialize()
        {
            // Registered before any hook can fire. The dot ticks every 0.1 s for 0.1 of the
            // attacker's damage, which makes 100% per second at multiplier 1. Its buff is what
            // OnRecalcStats checks for the slow.
            suffocateDotIndex = DotAPI.RegisterDotDef(0.1f, 0.1f, (DamageColorIndex)9, BuffDefs.SuffocateDebuff);

            // The four passive hooks are added or skipped together. The config is read only here,
            // so changing it later neither adds nor removes hooks.
            if (Configs.viendPassive.Value) On.EntityStates.VoidSurvivor.CorruptionTransitionBase.OnEnter += OnTransitionEnter;
            if (Configs.viendPassive.Value) On.RoR2.VoidSurvivorController.OnInventoryChanged += OnVoidInventoryChanged;
            if (Configs.viendPassive.Value) On.RoR2.VoidSurvivorController.OnEnable += OnViendEnable;
            if (Configs.viendPassive.Value) IL.RoR2.CharacterBody.RecalculateStats += IL_RecalcStats;

            // Registered unconditionally because each blink hook checks the trespass flags itself,
            // per blink direction.
            On.EntityStates.VoidSurvivor.VoidBlinkBase.OnEnter += OnBlinkEnter;
            On.EntityStates.VoidSurvivor.VoidBlinkBase.GetVelocity += OnGetBlinkVelocity;
            // Grants the shield buff on exit and makes it visible; OnTakeDamage, registered below,
            // consumes the shield.
            if (Configs.viendTrespass.Value) On.EntityStates.VoidSurvivor.VoidBlinkBase.OnExit += OnBlinkExit;
            if (Configs.viendTrespass.Value) IL.RoR2.CharacterBody.UpdateAllTemporaryVisualEffects += IL_UpdateVFX;
            // Always registered: it handles the shield and both suffocation tags, and it runs for
            // every HealthComponent, not only this survivor.
            On.RoR2.HealthComponent.TakeDamageProcess += OnTakeDamage;
            RecalculateStatsAPI.GetStatCoefficients += OnRecalcStats;

            if (Configs.viendDrown.Value) On.EntityStates.VoidSurvivor.Weapon.FireHandBeam.OnEnter += OnHandBeamEnter;
            if (Configs.viendDrown.Value) IL.EntityStates.VoidSurvivor.Weapon.FireHandBeam.OnEnter += IL_HandBeamEnter;
            if (Configs.viendDrown2.Value) IL.EntityStates.VoidSurvivor.Weapon.FireCorruptHandBeam.FireBullet += IL_CorruptBeamFire;

            if (Configs.viendFlood.Value) On.EntityStates.VoidSurvivor.Weapon.ChargeMegaBlaster.FixedUpdate += OnChargeBlasterUpdate;
            if (Configs.viendFlood.Value) On.EntityStates.VoidSurvivor.Weapon.ReadyMegaBlaster.FixedUpdate += OnReadyBlasterUpdate;
            if (Configs.viendFlood.Value) On.EntityStates.VoidSurvivor.Weapon.FireMegaBlasterBase.OnEnter += OnFireBlasterEnter;
            if (Configs.viendFlood2.Value) On.EntityStates.VoidSurvivor.Weapon.FireCorruptDisks.OnEnter += OnFireDiskEnter;
            if (Configs.viendFlood2.Value) IL.EntityStates.VoidSurvivor.Weapon.FireCorruptDisks.FireProjectiles += IL_FireDisk;

            // Both crush hooks are shared by the two crush variants, so they are registered if
            // either flag is on; the type checks inside keep each change tied to its own flag.
            if (Configs.viendSuppress.Value || Configs.viendSuppress2.Value) On.EntityStates.VoidSurvivor.Weapon.CrushBase.OnEnter += OnCrushEnter;
            if (Configs.viendSuppress.Value || Configs.viendSuppress2.Value) On.EntityStates.VoidSurvivor.Weapon.ChargeCrushBase.OnEnter += OnCrushCharge;
            if (Configs.viendSuppress2.Value) IL.EntityStates.VoidSurvivor.Weapon.CrushBase.OnEnter += IL_SelfDamage;

            // Skill asset edits wait for the game's load event, while text is registered
            // immediately below.
            RoR2Application.onLoad += OnLoad;

            UpdateLang();
        }

        public void OnLoad()
        {
            // Up-blink: 6 s cooldown, and using it no longer restarts the timer.
            if (Configs.viendTrespass.Value) trespassSkill.baseRechargeInterval = 6;
            if (Configs.viendTrespass.Value) trespassSkill.resetCooldownTimerOnUse = false;
            if (Configs.viendTrespass2.Value) trespassSkill2.baseRechargeInterval = 3;
            if (Configs.viendTrespass2.Value) trespassSkill2.resetCooldownTimerOnUse = false;

            // Requires 10 corruption before the cleanse-style crush can be used, matching the -10
            // change set in OnCrushEnter.
            if (Configs.viendSuppress.Value) suppressSkill.minimumCorruption = 10;
            if (Configs.viendSuppress2.Value) suppressSkill2.baseRechargeInterval = 7;
            // rechargeStock at int.MaxValue means a finished recharge refills every stock at once
            // rather than one at a time.
            if (Configs.viendSuppress2.Value) suppressSkill2.rechargeStock = int.MaxValue;
            // Lets the cooldown run on its own instead of waiting for a manual reset.
            if (Configs.viendSuppress2.Value) suppressSkill2.isCooldownBlockedUntilManuallyReset = false;
        }

        /// <summary>
        /// Overrides vanilla tokens only when the matching flag is on. The keyword tokens always
        /// change, choosing the text that fits the current flags.
        /// </summary>
        public void UpdateLang()
        {
            LanguageAPI.Add("KEYWORD_VOIDCORRUPTION", "<style=cKeywordName>Corruption</style><style=cSub><style=cIsVoid>Gain Corruption</style> by <style=cIsHealth>taking damage</style>. <style=cIsVoid>Reduce Corruption</style> by <style=cIsHealing>healing</style>.</style>");

            LanguageAPI.Add("KEYWORD_BLOONSUFFOCATE", "<style=cKeywordName>Suffocation</style><style=cSub>Deals <style=cIsDamage>100% damage</style> every second and reduces enemy movement speed by <style=cIsUtility>50%</style>. Does not stack.</style>");

            LanguageAPI.Add("KEYWORD_BLOONDROWNCORRUPTION", "<style=cKeywordName>『Co͟͡rruption: Dͅro͘w̴n』</style><style=cSub><style=cIsVoid>Transforms</style> into a short-range beam that deals up to <style=cIsDamage>2000% damage per second</style> while draining <style=cIsVoid>4% Corruption</style>.</style>");
            LanguageAPI.Add("KEYWORD_BLOONDROWNCORRUPTION2", "<style=cKeywordName>『Co͟͡rruption: Dͅro͘w̴n』</style><style=cSub><style=cIsVoid>Transforms</style> into a short-range beam that deals <style=cIsDamage>2000% damage per second</style>.</style>");

            LanguageAPI.Add("KEYWORD_BLOONFLOODCORRUPTION", "<style=cKeywordName>『Co͟͡rruption: Flo͘o͝d』</style><style=cSub><style=cIsVoid>Transforms</style> into an arcing plasma bomb that deals <style=cIsDamage>900% damage</style> in a larger area, <style=cIsVoid>Suffocating</style> enemies for <style=cIsUtility>3s</style>.</style>");
            LanguageAPI.Add("KEYWORD_BLOONFLOODCORRUPTION2", "<style=cKeywordName>『Co͟͡rruption: Flo͘o͝d』</style><style=cSub><style=cIsVoid>Transforms</style> into an arcing plasma bomb that deals <style=cIsDamage>1100% damage</style> in a larger area.</style>");

            LanguageAPI.Add("KEYWORD_BLOONTRESPASSCORRUPTION", "<style=cKeywordName>『Co͟͡rruption: T̴͡re̷s͟s̴p͝ass』</style><style=cSub><style=cIsVoid>Transforms</style> into a quick <style=cIsUtility>horizontal dash</style> with a shorter cooldown, <style=cIsUtility>cleansing all debuffs</style>.</style>");
            LanguageAPI.Add("KEYWORD_BLOONTRESPASSCORRUPTION2", "<style=cKeywordName>『Co͟͡rruption: T̴͡re̷s͟s̴p͝ass』</style><style=cSub><style=cIsVoid>Transforms</style> into a quick <style=cIsUtility>horizontal dash</style> that <style=cIsUtility>cleanses all debuffs</style>.</style>");

            LanguageAPI.Add("KEYWORD_BLOONSUPPRESSCORRUPTION", "<style=cKeywordName>『Co͟͡rruption: S̴̡up͏̷re҉s͡s』</style><style=cSub><style=cIsVoid>Transforms</style> the effect, crushing <style=cIsHealth>10% Health</style> to gain <style=cIsVoid>20% Corruption</style>. Has 2 uses, recharging over time.</style>");
            LanguageAPI.Add("KEYWORD_BLOONSUPPRESSCORRUPTION2", "<style=cKeywordName>『Co͟͡rruption: S̴̡up͏̷re҉s͡s』</style><style=cSub><style=cIsVoid>Transforms</style> the effect, crushing <style=cIsHealth>25% Health</style> to gain <style=cIsVoid>25% Corruption</style>. Has 2 uses per transformation.</style>");

            LanguageAPI.Add("VOIDSURVIVOR_BLOONDROWNCORRUPTION_DESCRIPTION", "Fire a short-range beam that deals up to <style=cIsDamage>2000% damage per second</style> while draining <style=cIsVoid>4% Corruption</style>.");

            LanguageAPI.Add("VOIDSURVIVOR_BLOONFLOODCORRUPTION_DESCRIPTION", "Fire an arcing plasma bomb that deals <style=cIsDamage>900% damage</style> in a larger area, <style=cIsVoid>Suffocating</style> enemies for <style=cIsUtility>3s</style>.");

            LanguageAPI.Add("VOIDSURVIVOR_BLOONTRESPASSCORRUPTION_DESCRIPTION", "Disappear, quickly <style=cIsUtility>dashing forwards</style> and <style=cIsUtility>cleansing all debuffs</style>.");

            LanguageAPI.Add("VOIDSURVIVOR_BLOONSUPPRESSCORRUPTION_DESCRIPTION", "Crush <style=cIsHealth>10% Health</style> to gain <style=cIsVoid>20% Corruption</style>. Has 2 uses, recharging over time.");

            if (Configs.viendPassive.Value) LanguageAPI.Add("VOIDSURVIVOR_PASSIVE_DESCRIPTION", "<style=cIsVoid>Corruption</style> passively builds over time. At <style=cIsVoid>100% Corruption</style>, you and your abilities <style=cIsVoid>transform</style> until <style=cIsVoid>Corruption</style> passively drains back down to <style=cIsVoid>0%</style>.");

            if (Configs.viendDrown.Value) LanguageAPI.Add("VOIDSURVIVOR_PRIMARY_DESCRIPTION", "Fire a long-range <style=cIsUtility>piercing</style> beam, dealing <style=cIsDamage>250% damage</style> and <style=cIsVoid>Suffocating</style> enemies for <style=cIsUtility>1.5s</style>. Hits grant <style=cIsVoid>1% Corruption</style>, doubled on crit.");
            // The drown keyword set depends on both flags: the corrupted-beam wording follows
            // viendDrown2, and the suffocate keyword is added only when viendDrown makes the
            // primary suffocate.
            if (Configs.viendDrown2.Value) { drownSkill.keywordTokens = Configs.viendDrown.Value ? new string[] { "KEYWORD_BLOONDROWNCORRUPTION", "KEYWORD_BLOONSUFFOCATE" } : new string[] { "KEYWORD_BLOONDROWNCORRUPTION" }; drownSkill2.skillDescriptionToken = "VOIDSURVIVOR_BLOONDROWNCORRUPTION_DESCRIPTION"; }
            else { drownSkill.keywordTokens = Configs.viendDrown.Value ? new string[] { "KEYWORD_BLOONDROWNCORRUPTION2", "KEYWORD_BLOONSUFFOCATE" } : new string[] { "KEYWORD_BLOONDROWNCORRUPTION2" }; }
            if (Configs.viendDrown.Value) drownSkill.keywordTokens.AddItem("KEYWORD_BLOONSUFFOCATE");

            if (Configs.viendFlood.Value) LanguageAPI.Add("VOIDSURVIVOR_SECONDARY_DESCRIPTION", "Fire a plasma bolt for <style=cIsDamage>600% damage</style>. Fully charge it for an explosive plasma ball instead, dealing <style=cIsDamage>1200% damage</style>.");
            // Flood keywords do not depend on viendFlood, only on whether the corrupted disk is
            // changed.
            if (Configs.viendFlood2.Value) { floodSkill.keywordTokens = new string[] { "KEYWORD_BLOONFLOODCORRUPTION", "KEYWORD_BLOONSUFFOCATE" }; floodSkill2.skillDescriptionToken = "VOIDSURVIVOR_BLOONFLOODCORRUPTION_DESCRIPTION"; }
            else { floodSkill.keywordTokens = new string[] { "KEYWORD_BLOONFLOODCORRUPTION2" }; }

            if (Configs.viendTrespass.Value) LanguageAPI.Add("VOIDSURVIVOR_UTILITY_DESCRIPTION", "Disappear, <style=cIsUtility>cleansing all debuffs</style> while <style=cIsUtility>rising upwards</style> and gaining a <style=cIsHealing>temporary shield</style> that <style=cIsHealing>blocks the next hit</style>.");
            if (Configs.viendTrespass2.Value) { trespassSkill.keywordTokens = new string[] { "KEYWORD_BLOONTRESPASSCORRUPTION" }; trespassSkill2.skillDescriptionToken = "VOIDSURVIVOR_BLOONTRESPASSCORRUPTION_DESCRIPTION"; }
            else { trespassSkill.keywordTokens = new string[] { "KEYWORD_BLOONTRESPASSCORRUPTION2" }; }

            if (Configs.viendSuppress.Value) LanguageAPI.Add("VOIDSURVIVOR_SPECIAL_DESCRIPTION", "Crush <style=cIsVoid>10% Corruption</style> to heal yourself for <style=cIsHealing>5% Health</style>.");
            if (Configs.viendSuppress2.Value) { suppressSkill.keywordTokens = new string[] { "KEYWORD_BLOONSUPPRESSCORRUPTION" }; suppressSkill2.skillDescriptionToken = "VOIDSURVIVOR_BLOONSUPPRESSCORRUPTION_DESCRIPTION"; }
            else { suppressSkill.keywordTokens = new string[] { "KEYWORD_BLOONSUPPRESSCORRUPTION2" }; }
        }

        /// <summary>
        /// Rewrites the damage that CrushBase.OnEnter builds against its own user. The flags let it
        /// pass the trespass shield (see OnTakeDamage) and keep it from being lethal, and the
        /// modded tag marks it as self-damage.
        /// </summary>
        public void IL_SelfDamage(ILContext il)
        {
            var cursor = new ILCursor(il);

            int damageInfoIndex = -1;
            // First finds where the DamageInfo is stored so its local index can be reused; the
            // second search then finds where the vanilla code finishes setting damageType.
            if(cursor.TryGotoNext(
                MoveType.After,
                x => x.MatchNewobj<DamageInfo>(),
                x => x.MatchStloc(out damageInfoIndex)))
            {
                if(cursor.TryGotoNext(
                    MoveType.After,
                    x => x.MatchStfld(typeof(DamageInfo), "damageType")))
                {
                    // Inserted after the vanilla damageType store, so the delegate's value is the
                    // one that remains. If either match fails, the method is left unmodified and
                    // only an error is logged.
                    cursor.Emit(OpCodes.Ldloc, damageInfoIndex);
                    cursor.EmitDelegate<Action<DamageInfo>>((info) =>
                    {
                        info.damageType = DamageType.BypassArmor | DamageType.BypassOneShotProtection | DamageType.NonLethal;
                        DamageAPI.AddModdedDamageType(info, DamageTypes.rexSelfDamage);
                    });
                }
                else Log.Error($"{il.Method.Name} Hook 1.2 failed!");
            }
            else Log.Error($"{il.Method.Name} Hook 1.1 failed!");
        }

        public void OnTransitionEnter(On.EntityStates.VoidSurvivor.CorruptionTransitionBase.orig_OnEnter orig, EntityStates.VoidSurvivor.CorruptionTransitionBase self)
        {
            // Set before orig so OnEnter uses them: entering corruption takes 0.5 s and leaving it
            // takes none.
            if (self is EnterCorruptionTransition) self.duration = 0.5f;
            if (self is ExitCorruptionTransition) self.duration = 0;

            orig(self);
        }

        /// <summary>
        /// Never calls orig, so the vanilla inventory handling is skipped and the void item count
        /// is forced to zero on every inventory change.
        /// </summary>
        public void OnVoidInventoryChanged(On.RoR2.VoidSurvivorController.orig_OnInventoryChanged orig, VoidSurvivorController self)
        {
            self.voidItemCount = 0;
        }

        /// <summary>
        /// Runs after orig so these values are the ones left in place once the controller is
        /// enabled. Crits add no corruption through this field; the suffocation hits in
        /// OnTakeDamage add it instead.
        /// </summary>
        public void OnViendEnable(On.RoR2.VoidSurvivorController.orig_OnEnable orig, VoidSurvivorController self)
        {
            orig(self);
            Log.Message(self.corruptionForFullHeal);
            self.corruptionForFullHeal = -50;
            self.corruptionPerCrit = 0;
        }

        public void OnBlinkEnter(On.EntityStates.VoidSurvivor.VoidBlinkBase.orig_OnEnter orig, VoidBlinkBase self)
        {
            // The flag checks live here because this hook is always registered; with a flag off,
            // that direction keeps vanilla values.
            if (self is VoidBlinkBase.VoidBlinkUp && Configs.viendTrespass.Value) self.duration = 0.2f;
            if (self is VoidBlinkBase.VoidBlinkDown && Configs.viendTrespass2.Value) { self.duration = 0.25f; self.speedCoefficient = 3f; }

            orig(self);
        }

        /// <summary>
        /// Replaces the blink's movement per direction when its flag is on. Otherwise it returns
        /// the vanilla velocity.
        /// </summary>
        public Vector3 OnGetBlinkVelocity(On.EntityStates.VoidSurvivor.VoidBlinkBase.orig_GetVelocity orig, VoidBlinkBase self)
        {
            // The up-blink ignores aim and move speed and moves straight up at a fixed 30 units
            // per second.
            if (self is VoidBlinkBase.VoidBlinkUp && Configs.viendTrespass.Value) return Vector3.up * 30f;
            else if (self is VoidBlinkBase.VoidBlinkDown && Configs.viendTrespass2.Value)
            {
                // The factor falls from 1 at entry to 0 at the end of the blink.
                float currentSpaceFac = 1 - self.fixedAge / self.duration;
                // The scale eases from 7.5 down to 3.75. For example, halfway through a 0.25 s
                // blink the factor is 0.5, giving 7.5 × 0.75 = 5.625, or about 39.4 units per
                // second at move speed 7.
                float speedScale = 7.5f * (.5f + .5f * currentSpaceFac);
                return self.forwardVector * speedScale * self.moveSpeedStat;
            }
            else return orig(self);
        }

        public void OnBlinkExit(On.EntityStates.VoidSurvivor.VoidBlinkBase.orig_OnExit orig, VoidBlinkBase self)
        {
            // Only the up-blink grants the shield, for 3 s or until one hit is blocked.
            if(self is VoidBlinkBase.VoidBlinkUp)
            {
                self.characterBody.AddTimedBuff(BuffDefs.TrespassShieldBuff, 3f);
            }
            orig(self);
        }

        /// <summary>
        /// Replaces the vanilla call that toggles the BearVoidReady effect with one that also shows
        /// it while the trespass shield buff is active, reusing the same effect instance and
        /// radius.
        /// </summary>
        public void IL_UpdateVFX(ILContext il)
        {
            var cursor = new ILCursor(il);

            int radiusIndex = -1;
            // This matches the vanilla call that toggles the BearVoidReady temporary effect;
            // radiusIndex captures the radius local it passes.
            if(cursor.TryGotoNext(MoveType.After,
                x => x.MatchLdarg(out _),
                x => x.MatchLdarg(out _),
                x => x.MatchLdflda(out _),
                x => x.MatchLdsfld(out _),
                x => x.MatchLdloc(out radiusIndex),
                x => x.MatchLdarg(out _),
                x => x.MatchLdsfld(typeof(DLC1Content.Buffs), "BearVoidReady"),
                x => x.MatchCall(out _),
                x => x.MatchLdstr(""),
                x => x.MatchCall(out _)))
            {
                // Remembers the instruction after the matched call as the jump target before
                // moving back.
                var skipTarget = cursor.Next;
                // The match has ten instructions, so this returns to the first of them; the new
                // code is emitted in front of the original call sequence.
                cursor.Index -= 10;
                cursor.Emit(OpCodes.Ldarg_0);
                cursor.Emit(OpCodes.Ldloc, radiusIndex);
                cursor.EmitDelegate<Action<CharacterBody, float>>((self, radius) =>
                {
                    self.UpdateSingleTemporaryVisualEffect(ref self.bearVoidTempEffectInstance, CharacterBody.AssetReferences.bearVoidTempEffectPrefab, radius, self.HasBuff(DLC1Content.Buffs.BearVoidReady) || self.HasBuff(BuffDefs.TrespassShieldBuff), "");
                });
                // Jumps over the ten original instructions so the effect is updated only once, by
                // the delegate.
                cursor.Emit(OpCodes.Br, skipTarget);
            }
            else Log.Error($"{il.Method.Name} Hook 1 failed!");
        }

        /// <summary>
        /// Edits a constant chosen by a VoidSurvivorCorruptMode buff check. The 0 falls through
        /// when the check is false, so the 100 is the value taken while the buff is present, and
        /// only that one changes.
        /// </summary>
        public void IL_RecalcStats(ILContext il)
        {
            var cursor = new ILCursor(il);

            if (cursor.TryGotoNext(
                MoveType.After,
                x => x.MatchLdsfld(typeof(DLC1Content.Buffs), "VoidSurvivorCorruptMode"),
                x => x.MatchCall(out _),
                x => x.MatchBrtrue(out _),
                x => x.MatchLdcR4(0),
                x => x.MatchBr(out _),
                x => x.MatchLdcR4(100)))
            {
                // The cursor sits after ldc.r4 100, so stepping back one makes Next that
                // instruction; its operand is replaced in place.
                cursor.Index -= 1;
                cursor.Next.Operand = 50f;
            }
            else Log.Error($"{il.Method.Name} Hook 1 failed!");
        }

        /// <summary>
        /// Runs before the vanilla damage process so it can cancel hits and apply suffocation from
        /// tagged attacks, then passes the info on to orig.
        /// </summary>
        private void OnTakeDamage(On.RoR2.HealthComponent.orig_TakeDamageProcess orig, HealthComponent self, DamageInfo info)
        {
            // Damage carrying the BypassOneShotProtection flag, such as the crush's self-damage,
            // passes the shield; any other hit is blocked. Zero-damage hits never use up the shield.
            if (self.body && self.body.HasBuff(BuffDefs.TrespassShieldBuff) && (info.damageType.damageType & DamageType.BypassOneShotProtection) == 0 && info.damage > 0)
            {
                // The effect faces along the hit's force, or a random direction when the force is
                // zero, because a zero vector gives no look direction.
                var effectData = new EffectData
                {
                    origin = info.position,
                    rotation = Util.QuaternionSafeLookRotation((info.force != Vector3.zero) ? info.force : UnityEngine.Random.onUnitSphere)
                };
                EffectManager.SpawnEffect(HealthComponent.AssetReferences.bearVoidEffectPrefab, effectData, true);
                // The hit is marked rejected with zero damage, and one buff stack is removed, so
                // each shield blocks a single hit.
                info.rejected = true;
                info.damage = 0;
                self.body.RemoveBuff(BuffDefs.TrespassShieldBuff);
            }

            if (info.attacker)
            {
                if (DamageAPI.HasModdedDamageType(info, DamageTypes.viendSuffocation))
                {
                    // Hits the shield just rejected are skipped, so a blocked shot neither
                    // suffocates nor builds corruption.
                    if (self.body && !info.rejected)
                    {
                        // One stack per attacker for 1.5 s at multiplier 1, so repeated beam hits
                        // do not stack the dot.
                        InflictDotInfo braleriaSuffocate = new InflictDotInfo()
                        {
                            attackerObject = info.attacker,
                            dotIndex = suffocateDotIndex,
                            duration = 1.5f,
                            damageMultiplier = 1,
                            procChainMask = info.procChainMask,
                            maxStacksFromAttacker = 1,
                            victimObject = self.gameObject,
                        }; DotController.InflictDot(ref braleriaSuffocate);

                        var survivor = info.attacker.GetComponent<VoidSurvivorController>();
                        var survivorBody = info.attacker.GetComponent<CharacterBody>();
                        // Corruption is added only when the attacker has the controller and is not
                        // already corrupted: 1 point per hit, or 2 on a crit.
                        if (survivor && survivorBody && !survivorBody.HasBuff(DLC1Content.Buffs.VoidSurvivorCorruptMode))
                        {
                            survivor.AddCorruption(info.crit ? 2f : 1f);
                        }
                    }
                }
                if (DamageAPI.HasModdedDamageType(info, DamageTypes.viendFloodSuffocation))
                {
                    if (self.body && !info.rejected)
                    {
                        // Same single-stack dot as the primary, but for 3 s at multiplier 1.5, so
                        // 150% of the attacker's damage per second.
                        InflictDotInfo braleriaSuffocate = new InflictDotInfo()
                        {
                            attackerObject = info.attacker,
                            dotIndex = suffocateDotIndex,
                            duration = 3f,
                            damageMultiplier = 1.5f,
                            procChainMask = info.procChainMask,
                            maxStacksFromAttacker = 1,
                            victimObject = self.gameObject,
                        }; DotController.InflictDot(ref braleriaSuffocate);
                    }
                }
            }

            orig(self, info);
        }

        private void OnRecalcStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender != null) 
            {
                // Multiplies into the total move speed multiplier, so the slow combines with other
                // multipliers rather than replacing them.
                if (sender.HasBuff(BuffDefs.SuffocateDebuff)) { args.moveSpeedTotalMult *= 0.5f; }
            }
        }

        public void OnHandBeamEnter(On.EntityStates.VoidSurvivor.Weapon.FireHandBeam.orig_OnEnter orig, FireHandBeam self)
        {
            // Set before orig so OnEnter scales the duration and damage from these values: 250%
            // damage.
            self.baseDuration = .8f;
            self.damageCoefficient = 2.5f;

            orig(self);
        }

        /// <summary>
        /// After the vanilla code stores the bullet's damageType, it replaces the type with Generic
        /// plus the suffocation tag that OnTakeDamage reads, and changes which layers stop the
        /// bullet.
        /// </summary>
        public void IL_HandBeamEnter(ILContext il)
        {
            var cursor = new ILCursor(il);
            
            if (cursor.TryGotoNext(
                MoveType.After,
                x => x.MatchStfld(typeof(BulletAttack), "damageType")))
            {
                // In the object initializer, the BulletAttack reference is still on the stack
                // after stfld; Dup gives the delegate a copy to consume and leaves the original
                // for the vanilla code.
                cursor.Emit(OpCodes.Dup);
                cursor.EmitDelegate<Action<BulletAttack>>((bulletAttack) =>
                {
                    bulletAttack.damageType = DamageType.Generic;
                    DamageAPI.AddModdedDamageType(bulletAttack, DamageTypes.viendSuffocation);
                    bulletAttack.stopperMask = LayerIndex.CommonMasks.interactable;
                });
            }
            else Log.Error($"{il.Method.Name} Hook 1 failed!");
        }

        /// <summary>
        /// Runs on each corrupted-beam FireBullet. Each call drains corruption and shortens the
        /// beam with buckshot falloff, so damage drops with distance.
        /// </summary>
        public void IL_CorruptBeamFire(ILContext il)
        {
            var cursor = new ILCursor(il);

            if (cursor.TryGotoNext(
                MoveType.After,
                x => x.MatchStfld(typeof(BulletAttack), "damage")))
            {
                cursor.Emit(OpCodes.Dup);
                // Loads the state itself so the delegate can read tickRate, attack speed and the
                // body.
                cursor.Emit(OpCodes.Ldarg_0);
                cursor.EmitDelegate<Action<BulletAttack, FireCorruptHandBeam>>((bulletAttack, self) =>
                {
                    VoidSurvivorController vsc = self.characterBody.GetComponent<VoidSurvivorController>();
                    if (vsc != null)
                    {
                        // The drain per call shrinks as tickRate and attack speed rise. For
                        // example, tickRate 5 at attack speed 2 removes 4 / 5 / 2 = 0.4
                        // corruption.
                        vsc.AddCorruption(-4f / self.tickRate / self.attackSpeedStat);
                    }
                    bulletAttack.maxDistance = 60f;
                    bulletAttack.falloffModel = BulletAttack.FalloffModel.Buckshot;
                });
            }
            else Log.Error($"{il.Method.Name} Hook 1 failed!");
        }

        /// <summary>
        /// Slows falling while the mega blaster charges. Only the authority edits velocity, and
        /// upward or slow falls are left alone.
        /// </summary>
        public void OnChargeBlasterUpdate(On.EntityStates.VoidSurvivor.Weapon.ChargeMegaBlaster.orig_FixedUpdate orig, ChargeMegaBlaster self)
        {
            if (self.isAuthority && self.characterBody && self.characterBody.characterMotor)
            {
                CharacterMotor characterMotor = self.characterBody.characterMotor;
                float verticalSpeed = characterMotor.velocity.y;
                float currentHoverFac = 1 - self.fixedAge / self.duration;
                // The cap goes from -10 at the start of the charge to -5 at its end. Halfway
                // through, the factor is 0.5 and the cap is -7.5. Past the duration the factor
                // turns negative and the cap rises above -5.
                float fallSpeedCap = -5f - 5f * currentHoverFac;
                if (verticalSpeed < fallSpeedCap)
                {
                    // Eases toward the cap by at most 50 units per second each step instead of
                    // snapping to it.
                    verticalSpeed = Mathf.MoveTowards(verticalSpeed, fallSpeedCap, 50f * Time.fixedDeltaTime);
                    characterMotor.velocity = new Vector3(characterMotor.velocity.x, verticalSpeed, characterMotor.velocity.z);
                }
            }
            orig(self);
        }

        public void OnReadyBlasterUpdate(On.EntityStates.VoidSurvivor.Weapon.ReadyMegaBlaster.orig_FixedUpdate orig, ReadyMegaBlaster self)
        {
            if (self.isAuthority && self.characterBody && self.characterBody.characterMotor)
            {
                CharacterMotor characterMotor = self.characterBody.characterMotor;
                float verticalSpeed = characterMotor.velocity.y;
                // Once charged, falls are held at a fixed -5 cap with the same easing.
                if (verticalSpeed < -5f)
                {
                    verticalSpeed = Mathf.MoveTowards(verticalSpeed, -5f, 50f * Time.fixedDeltaTime);
                    characterMotor.velocity = new Vector3(characterMotor.velocity.x, verticalSpeed, characterMotor.velocity.z);
                }
            }
            orig(self);
        }

        public void OnFireBlasterEnter(On.EntityStates.VoidSurvivor.Weapon.FireMegaBlasterBase.orig_OnEnter orig, FireMegaBlasterBase self)
        {
            // Only the fully charged shot changes, to 1200% damage; the small bolt keeps its
            // vanilla coefficient.
            if (self is FireMegaBlasterBig) self.damageCoefficient = 12f;

            orig(self);
        }

        public void OnFireDiskEnter(On.EntityStates.VoidSurvivor.Weapon.FireCorruptDisks.orig_OnEnter orig, FireCorruptDisks self)
        {
            self.damageCoefficient = 9f;

            orig(self);
        }

        /// <summary>
        /// Overwrites the disk projectile's damage type with GenericSecondary plus the flood
        /// suffocation tag that OnTakeDamage turns into the 3 s dot.
        /// </summary>
        public void IL_FireDisk(ILContext il)
        {
            var cursor = new ILCursor(il);

            int infoIndex = -1;
            // Captures the FireProjectileInfo local from the vanilla store of damageTypeOverride.
            // The new value is written right after that store, so it takes effect for the
            // projectile that is then fired.
            if (cursor.TryGotoNext(
                MoveType.After,
                x => x.MatchLdloca(out infoIndex),
                x => x.MatchLdsfld(out _),
                x => x.MatchNewobj(out _),
                x => x.MatchStfld(typeof(RoR2.Projectile.FireProjectileInfo), "damageTypeOverride")))
            {
                // Ldloca passes the local's address, matching the RefAction signature, so the
                // assignment changes the real struct.
                cursor.Emit(OpCodes.Ldloca, infoIndex);
                cursor.EmitDelegate<RefAction<RoR2.Projectile.FireProjectileInfo>>((ref RoR2.Projectile.FireProjectileInfo info) =>
                {
                    DamageTypeCombo newDamageType = DamageTypeCombo.GenericSecondary;
                    DamageAPI.AddModdedDamageType(ref newDamageType, DamageTypes.viendFloodSuffocation);
                    info.damageTypeOverride = newDamageType;
                });
            }
            else Log.Error($"{il.Method.Name} Hook 1 failed!");
        }

        public void OnCrushCharge(On.EntityStates.VoidSurvivor.Weapon.ChargeCrushBase.orig_OnEnter orig, ChargeCrushBase self)
        {
            // Both crush variants charge in 0.25 s, each only when its own flag is on.
            if(self is ChargeCrushCorruption && Configs.viendSuppress.Value) self.baseDuration = 0.25f;
            if (self is ChargeCrushHealth && Configs.viendSuppress2.Value) self.baseDuration = 0.25f;

            orig(self);
        }

        public void OnCrushEnter(On.EntityStates.VoidSurvivor.Weapon.CrushBase.orig_OnEnter orig, CrushBase self)
        {
            // The corruption crush removes 10 corruption and heals 5% of health.
            if (self is CrushCorruption && Configs.viendSuppress.Value)
            {
                self.selfHealFraction = 0.05f;
                self.corruptionChange = -10;
                self.baseDuration = .75f;
            }
            if(self is CrushHealth && Configs.viendSuppress2.Value)
            {
                // The health crush uses a negative heal fraction and gains 20 corruption. Its
                // self-damage is reshaped by IL_SelfDamage, and its 0.05 s duration makes it
                // almost instant.
                self.selfHealFraction = -.1f;
                self.corruptionChange = 20f;
                self.baseDuration = .05f;
            }

            orig(self);
        }
    }
}
