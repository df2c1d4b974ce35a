/*
 * Rebalances Acrid's skills and Blight, with each change switched on by its own config option.
 * Initialize attaches hooks on skill state entry, stat recalculation, DoT application and the leap
 * impact, and registers OnLoad to edit shared definitions once the game has loaded. The Blight DoT
 * hook is built by hand with MonoMod on one exact AddDot overload and stored in Main.hooks.
 * UpdateLang replaces skill descriptions so they match the new numbers.
 */
using System;
using System.Linq;
using RoR2;
using EntityStates.Engi;
using RoR2.Projectile;
using BepInEx;
using UnityEngine;
using UnityEngine.Networking;
using R2API;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using bp = RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Croco;
using RoR2.Skills;
using EntityStates.Croco;
using RoR2.CharacterSpeech;
using Main = ValreRex.Changes.Main;
using Configs = ValreRex.Changes.Configs;
using RoR2BepInExPack;
using MonoMod.Cil;
using Mono.Cecil.Cil;

namespace ValreRex.Changes
{
    public class AcridChanges
    {
        /// <summary>
        /// These load synchronously through WaitForCompletion when the class is first used, so the
        /// prefabs and skill asset exist before OnLoad edits them.
        /// </summary>
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(bp.CrocoBody_prefab).WaitForCompletion();
        private static GameObject breathPrefab = Addressables.LoadAssetAsync<GameObject>(bp.CrocoBreathProjectile_prefab).WaitForCompletion();
        private static SteppedSkillDef primarySkill = Addressables.LoadAssetAsync<SteppedSkillDef>(bp.CrocoSlash_asset).WaitForCompletion();

        public void Initialize()
        {
            // slash / bite damage
            if (Configs.acridSlash.Value) On.EntityStates.Croco.Slash.OnEnter += OnSlashEnter;
            if (Configs.acridBite.Value) On.EntityStates.Croco.Bite.OnEnter += OnBiteEnter;
            RoR2Application.onLoad += OnLoad;

            // blight stack effects
            if (Configs.acridBlight.Value)
            {
                RecalculateStatsAPI.GetStatCoefficients += OnRecalcStats;

                // The full parameter type list picks one specific AddDot overload; the delegate
                // types in the Hook below must match it exactly.
                var addDotMethod = HarmonyLib.AccessTools.Method(typeof(DotController), "AddDot", new Type[] { typeof(GameObject), typeof(float), typeof(HurtBox), typeof(DotController.DotIndex), typeof(float), typeof(ProcChainMask), typeof(uint?), typeof(float?), typeof(DotController.DotIndex?) });
                var hook = new MonoMod.RuntimeDetour.Hook(addDotMethod, new Action<Action<DotController, GameObject, float, HurtBox, DotController.DotIndex, float, ProcChainMask, uint?, float?, DotController.DotIndex?>, DotController, GameObject, float, HurtBox, DotController.DotIndex, float, ProcChainMask, uint?, float?, DotController.DotIndex?>(OnAddDot));
                Main.hooks.Add(hook);
            }

            // leap hook
            if (Configs.acridLeap.Value) IL.EntityStates.Croco.ChainableLeap.DoImpactAuthority += IL_FrenzyImpact;
            if (Configs.acridLeap.Value) On.EntityStates.Croco.BaseLeap.OnEnter += OnLeapEnter;

            // update lang
            UpdateLang();
        }

        public void OnLoad()
        {
            // The dotDefs table is indexed by casting DotIndex to int. A 0.15 coefficient every
            // 0.2s gives 0.15 × 5 = 0.75, the "75% damage per second" in the description.
            if (Configs.acridBlight.Value) DotController.dotDefs[(int)DotController.DotIndex.Blight].interval = 0.2f;
            if (Configs.acridBlight.Value) DotController.dotDefs[(int)DotController.DotIndex.Blight].damageCoefficient = 0.15f;
            // With this off, sprinting no longer cancels the primary combo.
            if (Configs.acridSlash.Value) primarySkill.canceledFromSprinting = false;
            if (Configs.acridBreath.Value)
            {
                var dotZone = breathPrefab.GetComponent<ProjectileDotZone>();
                if (dotZone)
                {
                    // Only runs if the breath projectile has a ProjectileDotZone; otherwise the
                    // breath is left as it is.
                    dotZone.damageCoefficient = 3.6f;
                    dotZone.fireFrequency = 10f;
                    dotZone.resetFrequency = 1f;
                }
            }
        }

        public void UpdateLang()
        {
            // Each description is overridden only when its option is on, so disabled changes keep
            // the game's own text.
            if (Configs.acridBlight.Value) LanguageAPI.Add("CROCO_PASSIVE_ALT_DESCRIPTION", "Attacks that apply <style=cIsHealing>Poison</style> apply stacking <style=cIsDamage>Blight</style> instead, dealing <style=cIsDamage>75% damage per second</style> and <style=cIsUtility>reducing armor by 5</style>.");

            if (Configs.acridSlash.Value) LanguageAPI.Add("CROCO_PRIMARY_DESCRIPTION", "Maul an enemy for <style=cIsDamage>250% damage</style>. Every 3rd hit is <style=cIsHealing>Regenerative</style> and deals <style=cIsDamage>500% damage</style>.");

            if (Configs.acridBite.Value) LanguageAPI.Add("CROCO_SECONDARY_ALT_DESCRIPTION", "<style=cIsHealing>Poisonous</style>. <style=cIsDamage>Slayer</style>. <style=cIsHealing>Regenerative</style>. Bite an enemy for <style=cIsDamage>450% damage</style>.");

            if (Configs.acridLeap.Value) LanguageAPI.Add("CROCO_UTILITY_ALT1_DESCRIPTION", "<style=cIsDamage>Stunning</style>. Leap in the air, dealing <style=cIsDamage>700% damage</style>. <style=cIsUtility>Reduce</style> all your skill cooldowns by <style=cIsUtility>2s</style> for every enemy hit.");

            if (Configs.acridBreath.Value) LanguageAPI.Add("CROCO_SPECIAL_ALT_DESCRIPTION", "<style=cIsHealing>Poisonous</style>. Emit a lingering cloud of toxic breath for <style=cIsDamage>360% damage per second</style>.");
        }

        public void OnBiteEnter(On.EntityStates.Croco.Bite.orig_OnEnter orig, EntityStates.Croco.Bite self)
        {
            // Set before orig so that the base OnEnter builds its attack with the new coefficient.
            self.damageCoefficient = 4.5f;
            orig(self);
        }
        public void OnSlashEnter(On.EntityStates.Croco.Slash.orig_OnEnter orig, EntityStates.Croco.Slash self)
        {
            self.damageCoefficient = 2.5f;
            // This field is static, so every Slash state shares it. Setting it on each entry keeps
            // it at 5 for the combo finisher that the third hit uses.
            EntityStates.Croco.Slash.comboFinisherDamageCoefficient = 5f;
            orig(self);
        }

        private void OnRecalcStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender != null)
            {
                var stack = sender.GetBuffCount(RoR2Content.Buffs.Blight);
                if (stack > 0)
                {
                    // Each Blight stack removes 5 armor, up to 75: 3 stacks give -15, while 20
                    // stacks give 100, which is held at 75.
                    var armor = Mathf.Min(75f, stack * 5f);
                    args.armorAdd -= armor;
                }
            }
        }

        public void OnAddDot(Action<DotController, GameObject, float, HurtBox, DotController.DotIndex, float, ProcChainMask, uint?, float?, DotController.DotIndex?> orig, DotController self, GameObject attackerObject, float duration, HurtBox hitHurtBox, DotController.DotIndex dotIndex, float damageMultiplier, ProcChainMask procChainMask, uint? maxStacksFromAttacker, float? totalDamage, DotController.DotIndex? preUpgradeDotIndex)
        {
            // Runs only on the server. Applying a new Blight first extends every Blight stack
            // already on the target, then orig adds the new stack.
            if (NetworkServer.active && dotIndex == DotController.DotIndex.Blight)
            {
                for (int i = 0; i < self.dotStackList.Count; i++)
                {
                    if (self.dotStackList[i].dotIndex == DotController.DotIndex.Blight)
                    { 
                        if (self.dotStackList[i].timer < 6f)
                        {
                            // Stacks below 6s gain 2s, capped at 6: a stack at 5s goes to 7, which
                            // is held at 6. Stacks already at 6s or more are left alone.
                            self.dotStackList[i].timer = Mathf.Min(6f, self.dotStackList[i].timer + 2f);
                            // totalDuration is set to the new timer so the stack's full length
                            // matches its remaining time.
                            self.dotStackList[i].totalDuration = self.dotStackList[i].timer;
                        }
                    }
                }
            }
            orig(self, attackerObject, duration, hitHurtBox, dotIndex, damageMultiplier, procChainMask, maxStacksFromAttacker, totalDamage, preUpgradeDotIndex);
        }

        public void IL_FrenzyImpact(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            int resultIndex = -1;
            // Finds the DetonateAuthority call and the store of its BlastAttack.Result, and
            // records that local's index so the result can be read back.
            if (c.TryGotoNext(MoveType.After,
                x => x.MatchCall(typeof(BaseLeap), "DetonateAuthority"),
                x => x.MatchStloc(out resultIndex)))
            {
                // Pushes this (the ChainableLeap) and the stored result as the two delegate
                // arguments.
                c.Emit(OpCodes.Ldarg_0);
                c.Emit(OpCodes.Ldloc, resultIndex);
                c.EmitDelegate<Action<ChainableLeap, BlastAttack.Result>>((self, result) =>
                {
                    // Each enemy hit runs refundPerHit seconds of recharge on the primary,
                    // secondary and special; the utility slot is not touched here. For example, 3
                    // hits refund 3 × refundPerHit on each.
                    self.skillLocator.primary.RunRecharge(result.hitCount * ChainableLeap.refundPerHit);
                    self.skillLocator.secondary.RunRecharge(result.hitCount * ChainableLeap.refundPerHit);
                    self.skillLocator.special.RunRecharge(result.hitCount * ChainableLeap.refundPerHit);
                });
            }
            else
            {
                // If the pattern is not found, the method stays unchanged and only this error is
                // logged.
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
        public void OnLeapEnter(On.EntityStates.Croco.BaseLeap.orig_OnEnter orig, EntityStates.Croco.BaseLeap self)
        {
            // BaseLeap.OnEnter is shared by the leap states, so the 7× blast coefficient is set
            // only for ChainableLeap, before orig runs.
            if (self is EntityStates.Croco.ChainableLeap)
            {
                self.blastDamageCoefficient = 7f;
            }
            orig(self);
        }
    }
}
