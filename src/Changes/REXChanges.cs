/*
 * Rebalances the REX survivor by changing its body prefab, projectile and skill assets, a few
 * skill states and description text, with each change gated by its own config flag. Initialize
 * applies the sprint speed and installs hooks immediately, and defers the remaining asset edits to
 * OnLoad. One IL hook, IL_SelfDamage, is shared by four skills so that the health each one costs
 * is paid through a DamageInfo with fixed flags and the rexSelfDamage modded type.
 */
using BepInEx.Configuration;
using HarmonyLib;
using HG;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using R2API;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using RoR2BepInExPack;
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ValreRex.Changes
{ 
    public partial class REXChanges
    {
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Treebot.TreebotBody_prefab).WaitForCompletion();

        private static GameObject syringePrefab1 = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Treebot.SyringeProjectile_prefab).WaitForCompletion();
        private static GameObject syringePrefab2 = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Treebot.SyringeProjectileHealing_prefab).WaitForCompletion();

        private static GameObject drillPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Treebot.TreebotMortarRain_prefab).WaitForCompletion();

        private static SkillDef drillSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Treebot.TreebotBodyAimMortarRain_asset).WaitForCompletion();
        private static SkillDef disperseSkill = Addressables.LoadAssetAsync<SkillDef>(GameAssetPathsBetter.RoR2_Base_Treebot.TreebotBodySonicBoom_asset).WaitForCompletion();

        public void Initialize()
        {
            // The multiplier is written on the prefab itself at Initialize rather than in OnLoad.
            CharacterBody body = survivorPrefab.GetComponent<CharacterBody>();
            if (body)
            {
                if (Configs.rexStats.Value) body.sprintingSpeedMultiplier = 1.75f;
            }

            if (Configs.rexMortar.Value) On.EntityStates.Treebot.Weapon.AimMortar2.OnProjectileFiredLocal += OnMortarFired;
            if (Configs.rexDamage.Value)
            {
                // The same IL rewrite is attached to four different methods, so each of them must
                // build a DamageInfo and then store its damageType for the rewrite to apply.
                IL.EntityStates.Treebot.Weapon.AimMortar2.OnProjectileFiredLocal += IL_SelfDamage;
                IL.EntityStates.Treebot.Weapon.FirePlantSonicBoom.OnEnter += IL_SelfDamage;
                IL.EntityStates.FireFlower2.OnEnter += IL_SelfDamage;

                // Proliferation.OnEnter is resolved by reflection and hooked with a manually
                // created ILHook, which is kept in Main.ILhooks.
                MethodInfo mushroom = AccessTools.Method(typeof(EntityStates.Treebot.Proliferation), nameof(EntityStates.Treebot.Proliferation.OnEnter));
                Main.ILhooks.Add(new MonoMod.RuntimeDetour.ILHook(mushroom, IL_SelfDamage));
            }
            if (Configs.rexHarvest.Value) On.EntityStates.Treebot.TreebotFireFruitSeed.OnEnter += OnFireFruit;

            RoR2Application.onLoad += OnLoad;

            UpdateLang();
        }

        public void OnLoad()
        {
            // 0.15 matches the "15% HP" cost stated in the Bramble description.
            if (Configs.rexBramble.Value) EntityStates.Treebot.Weapon.FirePlantSonicBoom.healthCostFraction = 0.15f;
            if (Configs.rexBramble.Value) EntityStates.Treebot.Weapon.FirePlantSonicBoom.procCoefficient = 1f;

            if (Configs.rexSyringe.Value)
            {
                // Both syringe variants get the same 0.75 proc coefficient; a prefab without a
                // ProjectileController is skipped.
                ProjectileController syringe1Controller = syringePrefab1.GetComponent<ProjectileController>();
                if (syringe1Controller)
                {
                    syringe1Controller.procCoefficient = 0.75f;
                }

                ProjectileController syringe2Controller = syringePrefab2.GetComponent<ProjectileController>();
                if (syringe2Controller)
                {
                    syringe2Controller.procCoefficient = 0.75f;
                }
            }

            if (Configs.rexDrill.Value)
            {
                drillSkill.baseRechargeInterval = 5f;

                Main.DumpComponents(drillPrefab);

                ProjectileDotZone drillZone = drillPrefab.GetComponent<ProjectileDotZone>();
                if (drillZone)
                {
                    drillZone.overlapProcCoefficient = 0.60f;
                    // The zone's scale is multiplied, not set, so a scale of (2, 2, 2) becomes
                    // (2.3, 2.3, 2.3).
                    drillZone.transform.localScale = drillZone.transform.localScale * 1.15f;
                }
            }

            if (Configs.rexDisperse.Value) disperseSkill.baseRechargeInterval = 4.5f;
        }

        public void UpdateLang()
        {
            if (Configs.rexMortar.Value) LanguageAPI.Add("TREEBOT_SECONDARY_DESCRIPTION", "<style=cIsHealth>10% HP</style>. Launch a mortar into the sky for <style=cIsDamage>450% damage</style>.");
            if (Configs.rexBramble.Value) LanguageAPI.Add("TREEBOT_UTILITY_ALT1_DESCRIPTION", "<style=cIsHealth>15% HP</style>. Fire a <style=cIsUtility>Sonic Boom</style> that <style=cIsDamage>damages</style> enemies for <style=cIsDamage>550% damage</style>. <style=cIsHealing>Heals for every target hit</style>.");
            if (Configs.rexHarvest.Value) LanguageAPI.Add("TREEBOT_SPECIAL_ALT1_DESCRIPTION", "Fire a bolt that deals <style=cIsDamage>525% damage</style> and <style=cIsDamage>injects</style> an enemy. On death, drop multiple <style=cIsHealing>healing fruits</style> that heal for <style=cIsHealing>25% HP</style>.");
        }

        public void OnMortarFired(On.EntityStates.Treebot.Weapon.AimMortar2.orig_OnProjectileFiredLocal orig, EntityStates.Treebot.Weapon.AimMortar2 self)
        {
            // States of type AimMortarRain are left alone, so only the other mortar states get the
            // 10% health cost given in the secondary's description.
            if (!(self is EntityStates.Treebot.Weapon.AimMortarRain))
            {
                self.healthCostFraction = 0.10f;
            }

            // The cost is set before orig, so firing the projectile uses the new fraction.
            orig.Invoke(self);
        }

        public void OnFireFruit(On.EntityStates.Treebot.TreebotFireFruitSeed.orig_OnEnter orig, EntityStates.Treebot.TreebotFireFruitSeed self)
        {
            // 5.25 gives the "525% damage" in the description.
            self.baseDuration = 0.5f;
            self.damageCoefficient = 5.25f;

            orig.Invoke(self);
        }

        /// <summary>
        /// After the first DamageInfo is created and its damageType is stored, the injected code
        /// overwrites that type with NonLethal, BypassArmor and BypassBlock and adds the
        /// rexSelfDamage modded type, so whatever the original method assigned is replaced.
        /// </summary>
        public void IL_SelfDamage(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            int dmgIndex = -1;

            // Captures the local slot holding the new DamageInfo, so the injected code can load
            // the same object later.
            if (c.TryGotoNext(MoveType.After,
                x => x.MatchNewobj<DamageInfo>(),
                x => x.MatchStloc(out dmgIndex)
                ))
            {
                // Only the first damageType store after the construction is matched; the injected
                // code runs after it so its value replaces the original.
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchStfld<DamageInfo>(nameof(DamageInfo.damageType))
                    ))
                {
                    c.Emit(OpCodes.Ldloc, dmgIndex);
                    c.EmitDelegate<Action<DamageInfo>>(info =>
                    {
                        info.damageType = DamageType.NonLethal | DamageType.BypassArmor | DamageType.BypassBlock;
                        DamageAPI.AddModdedDamageType(info, DamageTypes.rexSelfDamage);
                    });
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.2 failed!");
                }
            }
            else
            {
                // If either match fails the hooked method is left unchanged and only this error is
                // logged.
                Log.Error(il.Method.Name + " Hook 1.1 failed!");
            }
        }
    }
}
