using EntityStates.Treebot;
using EntityStates.Treebot.Weapon;
using MonoMod.RuntimeDetour;
using MonoMod.Cil;
using R2API;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.AddressableAssets;
using RoR2.Projectile;
using System.Reflection;
using HarmonyLib;
using BepInEx;
using ValreRex.Modules;
using Mono.Cecil.Cil;
using System;

namespace ValreRex.Changes
{
    /// <summary>
    /// Applies the REX rebalance, which covers damage, cooldowns, proc coefficients and health
    /// costs. Initialize must run once, because every call adds all the hooks again.
    /// </summary>
    public class REXChanges
    {
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Treebot.TreebotBody_prefab).WaitForCompletion();

        private static GameObject syringePrefab1 = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Treebot.SyringeProjectile_prefab).WaitForCompletion();
        private static GameObject syringePrefab2 = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Treebot.SyringeProjectileHealing_prefab).WaitForCompletion();
        private static GameObject drillPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Treebot.TreebotMortarRain_prefab).WaitForCompletion();
        private static SkillDef drillSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Treebot.TreebotBodyAimMortarRain_asset).WaitForCompletion();
        private static SkillDef disperseSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Treebot.TreebotBodySonicBoom_asset).WaitForCompletion();
        public void Initialize()
        {
            CharacterBody component = survivorPrefab.GetComponent<CharacterBody>();
            if (component)
            {
                component.sprintingSpeedMultiplier = 1.75f;
            }

            On.EntityStates.GenericProjectileBaseState.OnEnter += OnProjectileEnter;
            On.EntityStates.GenericBulletBaseState.OnEnter += OnBulletEnter;

            On.EntityStates.Treebot.Weapon.AimMortar2.OnProjectileFiredLocal += OnMortarFired;
            // IL_SelfDamage is shared by four methods. Each target must build a DamageInfo in a
            // local and then set damageType, or else only an error is logged.
            IL.EntityStates.Treebot.Weapon.AimMortar2.OnProjectileFiredLocal += IL_SelfDamage;
            IL.EntityStates.Treebot.Weapon.FirePlantSonicBoom.OnEnter += IL_SelfDamage;
            IL.EntityStates.FireFlower2.OnEnter += IL_SelfDamage;
            // Proliferation's OnEnter is hooked through reflection with a manual ILHook. It is
            // kept in Main.ILhooks so the hook stays referenced.
            MethodInfo method = AccessTools.Method(typeof(EntityStates.Treebot.Proliferation), "OnEnter");
            Main.ILhooks.Add(new ILHook(method, IL_SelfDamage));

            // Uses the rexSelfDamage tag added by IL_SelfDamage to skip the curse on these health
            // costs.
            IL.RoR2.HealthComponent.TakeDamageProcess += IL_PreventCurse;

            On.EntityStates.Treebot.TreebotFireFruitSeed.OnEnter += OnFireFruit;

            RoR2Application.onLoad += OnLoad;

            UpdateLang();
        }

        public void OnLoad()
        {
            // This is static, so it sets the health cost for every sonic boom cast to 15%,
            // matching the description.
            FirePlantSonicBoom.healthCostFraction = 0.15f;
            ProjectileController pc1 = syringePrefab1.GetComponent<ProjectileController>();
            if (pc1)
            {
                pc1.procCoefficient = 0.75f;
            }
            ProjectileController pc2 = syringePrefab2.GetComponent<ProjectileController>();
            if (pc2)
            {
                pc2.procCoefficient = 0.75f;
            }
            drillSkill.baseRechargeInterval = 5f;
            ProjectileDotZone pdz = drillPrefab.GetComponent<ProjectileDotZone>();
            if (pdz)
            {
                pdz.overlapProcCoefficient = 0.6f;
                // Multiplies rather than assigns, so a second OnLoad run would scale the zone
                // again.
                pdz.transform.localScale *= 1.15f;
            }
            disperseSkill.baseRechargeInterval = 4.5f;

            FirePlantSonicBoom.procCoefficient = 1f;
        }

        public void UpdateLang()
        {
            LanguageAPI.Add("TREEBOT_SECONDARY_DESCRIPTION", "<style=cIsHealth>10% HP</style>. Launch a mortar into the sky for <style=cIsDamage>450% damage</style>.");
            LanguageAPI.Add("TREEBOT_UTILITY_ALT1_DESCRIPTION", "<style=cIsHealth>15% HP</style>. Fire a <style=cIsUtility>Sonic Boom</style> that <style=cIsDamage>damages</style> enemies for <style=cIsDamage>550% damage</style>. <style=cIsHealing>Heals for every target hit</style>.");
            LanguageAPI.Add("TREEBOT_SPECIAL_ALT1_DESCRIPTION", "Fire a bolt that deals <style=cIsDamage>525% damage</style> and <style=cIsDamage>injects</style> an enemy. On death, drop multiple <style=cIsHealing>healing fruits</style> that heal for <style=cIsHealing>25% HP</style>.");
        }
        public void OnProjectileEnter(On.EntityStates.GenericProjectileBaseState.orig_OnEnter orig, GenericProjectileBaseState self)
        {
            orig(self);
        }
        public void OnBulletEnter(On.EntityStates.GenericBulletBaseState.orig_OnEnter orig, GenericBulletBaseState self)
        {
            orig(self);
        }

        public void OnMortarFired(On.EntityStates.Treebot.Weapon.AimMortar2.orig_OnProjectileFiredLocal orig, AimMortar2 self)
        {
            // Set just before orig so the mortar charges 10% HP, matching the description.
            self.healthCostFraction = 0.1f;

            orig(self);
        }

        public void OnFireFruit(On.EntityStates.Treebot.TreebotFireFruitSeed.orig_OnEnter orig, TreebotFireFruitSeed self)
        {
            self.baseDuration = 0.5f;
            self.damageCoefficient = 5.25f;
            orig(self);
        }
        public void IL_SelfDamage(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            int damageInfoIndex = -1;

            // ror2 devs often hardcode the damageinfo for their projectiles so we gotta go in there :)
            if (c.TryGotoNext(MoveType.After,
                x => x.MatchNewobj<DamageInfo>(),
                x => x.MatchStloc(out damageInfoIndex)
                ))
            {
                // navigate to after all the damageInfo is set up, just before the damageinfo gets used
                if (c.TryGotoNext(MoveType.After,
                     x => x.MatchStfld<DamageInfo>(nameof(DamageInfo.damageType))
                    ))
                {
                    // Inserted after the original damageType store, so the values below override
                    // whatever was written there.
                    c.Emit(OpCodes.Ldloc, damageInfoIndex);
                    c.EmitDelegate<Action<DamageInfo>>((info) =>
                    {
                        // Replaces the damage type with NonLethal and BypassArmor. The self-cost
                        // can't kill and isn't reduced by armor. Flags set on the original are
                        // discarded.
                        info.damageType = DamageType.NonLethal | DamageType.BypassArmor; // set damagetype to nonlethal and bypass armor
                        // This tag is the only signal IL_PreventCurse checks. Removing it would
                        // make these health costs curse the player again.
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
                Log.Error(il.Method.Name + " Hook 1.1 failed!");
            }
        }

        //Bad hp cost doesn't curse you
        public void IL_PreventCurse(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            ILLabel flatCurse = il.DefineLabel();

            // The pattern matches the Eclipse 8 difficulty check and captures the branch target
            // that skips the curse.
            if (c.TryGotoNext(MoveType.After,
                 x => x.MatchLdcI4(1),
                 x => x.MatchBneUn(out _),
                 x => x.MatchCall<Run>("get_instance"),
                 x => x.MatchCallvirt<Run>("get_selectedDifficulty"),
                 x => x.MatchLdcI4((int)DifficultyIndex.Eclipse8),
                 x => x.MatchBlt(out flatCurse)
                 ))
            {
                c.Emit(OpCodes.Ldarg_1);
                c.EmitDelegate<Func<DamageInfo, bool>>((info) =>
                {
                    if (DamageAPI.HasModdedDamageType(info, DamageTypes.rexSelfDamage))
                    {
                        return true;
                    }
                    else
                        return false;
                });
                // Jumps to the captured skip label when the damage carries the self-damage tag.
                // All other damage falls through to the original comparison.
                c.Emit(OpCodes.Brtrue, flatCurse);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
    }
}
