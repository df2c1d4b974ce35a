/*
 * Reworks False Son. Initialize always adds a stat hook. Under each config switch it also
 * subscribes a kill handler, detours on the club, spike and laser states, and a damage hook, then
 * queues OnLoad and replaces description strings. The prefab and skill defs are static and load
 * when the class is first touched, and OnLoad edits those skill assets in place. The laser runs
 * through four hooks in turn. Entering LaserFather adds the armour buff that OnRecalcStats turns
 * into armour. Each fired bullet is tagged with a modded damage type, and OnTakeDamage reads that
 * tag after the hit to cut the secondary cooldown. Leaving the state removes the buff.
 */
using System;
using EntityStates;
using EntityStates.FalseSon;
using HarmonyLib;
using MonoMod.RuntimeDetour;
using R2API;
using RoR2;
using RoR2.Skills;
using RoR2BepInExPack.GameAssetPathsBetter;
using UnityEngine;
using UnityEngine.AddressableAssets;
using static ValreRex.Changes.Main;

namespace ValreRex.Changes
{
    public class FalseSonChanges
    {
        /// <summary>
        /// The red laser tracer, created with the other effects before this class initializes.
        /// </summary>
        public static GameObject laserTracer;

        /// <summary>
        /// Loaded synchronously when the class is first touched, so OnLoad can edit the shared
        /// skill assets directly.
        /// </summary>
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2_DLC2_FalseSon.FalseSonBody_prefab).WaitForCompletion();
        /// <summary>
        /// These are the loaded asset objects themselves, not copies, so the field edits in OnLoad
        /// reach every False Son that uses these skills.
        /// </summary>
        private static SkillDef stakeSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2_DLC2_FalseSon.FalseSonBodyLunarStakes_asset).WaitForCompletion();
        private static SkillDef dashSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2_DLC2_FalseSon.FalseSonBodyStepOfTheBrothers_asset).WaitForCompletion();
        private static SkillDef meridianSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2_DLC2_FalseSon.FalseSonBodyMeridiansWill_asset).WaitForCompletion();
        private static SkillDef burstSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2_DLC2_FalseSon.FalseSonBodyLaserBurst_asset).WaitForCompletion();

        /// <summary>
        /// Each switch is read once, at this call, so Configs must be bound first, and changing a
        /// switch later adds or removes nothing. Calling this twice subscribes every handler twice,
        /// which would give two Growth stacks per kill and double each stack's bonus.
        /// </summary>
        public void Initialize()
        {
            // Reads Lunar Ruin only under its switch; Growth and laser armour are only ever given
            // by the hooks below.
            RecalculateStatsAPI.GetStatCoefficients += OnRecalcStats;

            if (Configs.falseSonPassive.Value) GlobalEventManager.onCharacterDeathGlobal += OnCharacterDeath;
            if (Configs.falseSonClub.Value) On.EntityStates.BasicMeleeAttack.OnEnter += OnMeleeEnter;
            if (Configs.falseSonSpike.Value) On.EntityStates.GenericProjectileBaseState.OnEnter += OnProjectileEnter;
            if (Configs.falseSonLaser.Value)
            {
                // A Hook takes the handler's signature as given: orig comes first as an Action
                // over the instance type, then the target's own parameters, so the laser handlers
                // below must keep that shape.
                hooks.Add(new Hook(AccessTools.Method(typeof(LaserFather), nameof(LaserFather.OnEnter)), OnLaserEnter));
                hooks.Add(new Hook(AccessTools.Method(typeof(LaserFather), nameof(LaserFather.OnExit)), OnLaserExit));
                // ModifyBullet is hooked on the base state, so it runs for every bullet-firing
                // state of every body; OnModifyBullet filters to LaserFather.
                hooks.Add(new Hook(AccessTools.Method(typeof(GenericBulletBaseState), nameof(GenericBulletBaseState.ModifyBullet)), OnModifyBullet));
                On.RoR2.HealthComponent.TakeDamageProcess += OnTakeDamage;
            }

            // Only the skill-def edits wait for the game to finish loading; the hooks above and
            // the strings below are in place as soon as Initialize returns.
            RoR2Application.onLoad += OnLoad;

            UpdateLang();
        }

        /// <summary>
        /// Values are assigned rather than added, so running this again gives the same result: 4s
        /// stake, 2 dash charges, 12s Meridian's Will, 8s burst.
        /// </summary>
        public void OnLoad()
        {
            if (Configs.falseSonStake.Value) stakeSkill.baseRechargeInterval = 4f;
            if (Configs.falseSonDash.Value) dashSkill.baseMaxStock = 2;
            if (Configs.falseSonMeridian.Value) meridianSkill.baseRechargeInterval = 12f;
            if (Configs.falseSonBurst.Value) burstSkill.baseRechargeInterval = 8f;
        }

        /// <summary>
        /// Each token is replaced only under its switch, and otherwise the game's text stays. The
        /// numbers in the text are written by hand and must follow the code: 450% matches the 4.5
        /// club coefficient, 50 armor the 50 in OnRecalcStats, and 0.5s the RunRecharge(0.5f) call.
        /// </summary>
        public void UpdateLang()
        {
            if (Configs.falseSonRuin.Value) LanguageAPI.Add("KEYWORD_LUNARRUIN", "<style=cKeywordName>Lunar Ruin</style><style=cSub>Each stack <style=cIsUtility>slows</style> the enemy by <style=cIsUtility>10%</style>, stacking hyperbolically.</style>");
            if (Configs.falseSonPassive.Value) LanguageAPI.Add("FALSESON_PASSIVE_DESCRIPTION", "Killing an enemy grants <style=cIsHealing>Growth</style> for <style=cIsUtility>10s</style>. Each stack increases <style=cIsHealing>maximum health</style> and <style=cIsDamage>damage</style> by <style=cIsDamage>5%</style>.");
            if (Configs.falseSonClub.Value) LanguageAPI.Add("FALSESON_PRIMARY_DESCRIPTION", "Swing your club for <style=cIsDamage>450% damage</style>.");
            if (Configs.falseSonSpike.Value) LanguageAPI.Add("FALSESON_SECONDARY_DESCRIPTION", "Throw a lunar spike for <style=cIsDamage>300% damage</style>.");
            if (Configs.falseSonStake.Value) LanguageAPI.Add("FALSESON_SECONDARY_ALT_DESCRIPTION", "Throw a lunar stake that recharges every <style=cIsUtility>4s</style>.");
            if (Configs.falseSonDash.Value) LanguageAPI.Add("FALSESON_UTILITY_DESCRIPTION", "<style=cIsUtility>Dash</style> a short distance. Can hold up to <style=cIsUtility>2</style>.");
            if (Configs.falseSonMeridian.Value) LanguageAPI.Add("FALSESON_UTILITY_ALT_DESCRIPTION", "Call down <style=cIsUtility>Meridian's Will</style>, recharging every <style=cIsUtility>12s</style>.");
            if (Configs.falseSonLaser.Value) LanguageAPI.Add("FALSESON_SPECIAL_DESCRIPTION", "Fire a laser, gaining <style=cIsUtility>50 armor</style> while firing. Hits reduce your <style=cIsUtility>secondary</style> cooldown by <style=cIsUtility>0.5s</style>.");
            if (Configs.falseSonBurst.Value) LanguageAPI.Add("FALSESON_SPECIAL_ALT_DESCRIPTION", "Fire a burst of lasers, recharging every <style=cIsUtility>8s</style>.");
        }

        /// <summary>
        /// Runs for every body on each stat recalculation. Growth adds 0.05 per stack to the
        /// additive multipliers, so 4 stacks give +0.2 health and damage (1.2x with no other
        /// bonus), and zero stacks add nothing. The armour is a flat 50 whenever the buff is
        /// present, whatever its count.
        /// </summary>
        private void OnRecalcStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender != null)
            {
                int growth = sender.GetBuffCount(BuffDefs.GrowthBuff);
                args.healthMultAdd += 0.05f * growth;
                args.damageMultAdd += 0.05f * growth;

                if (sender.HasBuff(BuffDefs.LaserArmorBuff)) args.armorAdd += 50f;

                // One stack slows by 10%, two by 18%: the divisor grows linearly with stacks.
                int ruin = sender.GetBuffCount(DLC2Content.Buffs.lunarruin);
                // Dividing the total multiplier scales the final speed, so the slow compounds with
                // other speed changes; with the switch off or no stacks, speed is untouched.
                if (Configs.falseSonRuin.Value && ruin > 0) args.moveSpeedTotalMult /= ConvertReductionIntoStackingDivision(0.1f, ruin + 1);
            }
        }

        /// <summary>
        /// The victim is never checked, so any death credited to a False Son body grants a stack. A
        /// missing attacker body ends the check before bodyIndex is read.
        /// </summary>
        private void OnCharacterDeath(DamageReport damageReport)
        {
            // Only a False Son killer grows; each kill adds a stack with its own 10s timer.
            if (damageReport.attackerBody && damageReport.attackerBody.bodyIndex == survivorPrefab.GetComponent<CharacterBody>().bodyIndex)
            {
                damageReport.attackerBody.AddTimedBuff(BuffDefs.GrowthBuff, 10f);
            }
        }

        public void OnMeleeEnter(On.EntityStates.BasicMeleeAttack.orig_OnEnter orig, BasicMeleeAttack self)
        {
            // Only the ClubSwing state is changed, and the coefficient is set before orig so the
            // original OnEnter already uses 4.5.
            if (self is ClubSwing) self.damageCoefficient = 4.5f;
            orig(self);
        }

        public void OnProjectileEnter(On.EntityStates.GenericProjectileBaseState.orig_OnEnter orig, GenericProjectileBaseState self)
        {
            // Only LunarSpikes is changed, set before orig for the same reason as the club.
            if (self is LunarSpikes) self.damageCoefficient = 3f;
            orig(self);
        }

        public void OnLaserEnter(Action<LaserFather> orig, LaserFather self)
        {
            // The armour is given before orig fires, so it covers the whole laser.
            self.characterBody.AddBuff(BuffDefs.LaserArmorBuff);
            orig(self);
        }

        public void OnLaserExit(Action<LaserFather> orig, LaserFather self)
        {
            // Each enter adds one stack and each exit removes one, so for a paired enter and exit
            // the buff lasts while the laser state runs.
            self.characterBody.RemoveBuff(BuffDefs.LaserArmorBuff);
            orig(self);
        }

        public void OnModifyBullet(Action<GenericBulletBaseState, BulletAttack> orig, GenericBulletBaseState self, BulletAttack bulletAttack)
        {
            // orig runs first, so the tag and tracer are set on the bullet after the base state
            // has filled it in, and the tracer replaces the one it chose.
            orig(self, bulletAttack);
            if (self is LaserFather)
            {
                DamageAPI.AddModdedDamageType(bulletAttack, DamageTypes.fsLaserRechargeProc);
                // With the Stormbound plug-in loaded, False Son fires the red Aurelionite laser.
                if (HasStormbound && laserTracer) bulletAttack.tracerEffectPrefab = laserTracer;
            }
        }

        public void OnTakeDamage(On.RoR2.HealthComponent.orig_TakeDamageProcess orig, HealthComponent self, DamageInfo info)
        {
            // orig runs first so that info.rejected tells whether this hit was actually taken
            // before any recharge is granted.
            orig(self, info);
            // A laser hit that lands takes 0.5s off the attacker's secondary cooldown.
            if (!info.rejected && info.attacker && DamageAPI.HasModdedDamageType(info, DamageTypes.fsLaserRechargeProc))
            {
                CharacterBody attackerBody = info.attacker.GetComponent<CharacterBody>();
                // The recharge applies once per landed tagged hit, so six laser hits take 3s off
                // the secondary.
                if (attackerBody && attackerBody.skillLocator) attackerBody.skillLocator.secondary.RunRecharge(0.5f);
            }
        }
    }
}
