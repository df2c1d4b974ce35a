/*
 * Reworks the Seeker survivor by editing its prefab stats and skill text, and by installing
 * MonoMod detours and IL hooks on its skills, each change gated by its own config flag. Initialize
 * must run first: it loads text, edits the prefab, subscribes OnLoad and the stat hook, and adds
 * every hook to the hooks and ILhooks lists. Under the Meditate rework, reaching seven chakra
 * gates grants SeekerReviveBuff stacks to connected players. Those stacks raise stats in
 * OnRecalcStats and let the IL-patched TryReviveOnBodyDeath revive their holder. When the last
 * stack ends, OnSeekerBuffLost clears the holder's gates.
 */
using RoR2;
using RoR2.Skills;
using R2API;
using UnityEngine;
using RoR2.Orbs;
using RoR2BepInExPack.GameAssetPathsBetter;
using RoR2.Projectile;
using EntityStates.Seeker;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using MonoMod.RuntimeDetour;
using HarmonyLib;
using EntityStates;
using BepInEx.Logging;
using System;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using static ValreRex.Changes.Main;

namespace ValreRex.Changes
{
    public partial class SeekerChanges
    {
        /// <summary>
        /// These static assets are loaded synchronously through WaitForCompletion when the class is
        /// first used, so the prefab and both skill defs exist before Initialize and UpdateLang
        /// change them, and all instances share them.
        /// </summary>
        static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2_DLC2_Seeker.SeekerBody_prefab).WaitForCompletion();
        static SkillDef meditateSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2_DLC2_Seeker.SeekerBodyMeditate_asset).WaitForCompletion();
        static SkillDef palmSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2_DLC2_Seeker.SeekerPalmBlast_asset).WaitForCompletion();

        /// <summary>
        /// UpdateSpirals takes its array by ref, which the generic Action types cannot express, so
        /// this delegate gives the detour an original-method parameter of the right shape.
        /// </summary>
        public delegate void orig_OnSoulSpiralOrbitUpdate(SoulSpiralOrbiter self, ref SoulSpiralProjectile[] array);

        public void Initialize()
        {
            // This is subscribed regardless of config because OnRecalcStats only changes bodies
            // that hold SeekerReviveBuff.
            RecalculateStatsAPI.GetStatCoefficients += OnRecalcStats;

            CharacterBody body = survivorPrefab.GetComponent<CharacterBody>();
            // The stats are written onto the prefab's CharacterBody, so every Seeker spawned after
            // this inherits them; the Unity bool check skips the edit if the component is missing.
            if (body && Configs.seekerStats.Value)
            {
                body.baseArmor = 0;
                body.baseMaxHealth = 130;
                body.levelMaxHealth = 39;
                body.baseDamage = 12;
                body.levelDamage = 2.4f;
            }

            // The Meditate cooldown is set in OnLoad, which runs once the game has finished
            // loading, not here during Initialize.
            RoR2Application.onLoad += OnLoad;

            UpdateLang();

            { // Hook setup
                // Unseen Hand
                var OnUnseenHandDamageHook = AccessTools.Method(typeof(UnseenHandHealingProjectile), nameof(UnseenHandHealingProjectile.OnDamageInflictedServer));
                // This hook is installed unconditionally because the handler itself checks
                // seekerHand and seekerSpiral, and calls the original unchanged when neither
                // branch applies.
                hooks.Add(new Hook(OnUnseenHandDamageHook, OnUnseenHandDamage));

                if (Configs.seekerPunch.Value)
                {
                    var OnSpiritPunchEnterHook = AccessTools.Method(typeof(SpiritPunch), nameof(SpiritPunch.OnEnter));
                    hooks.Add(new Hook(OnSpiritPunchEnterHook, OnSpiritPunchEnter));
                }

                if (Configs.seekerSpiral.Value)
                {
                    var OnSoulSpiralOrbitUpdateHook = AccessTools.Method(typeof(SoulSpiralOrbiter), nameof(SoulSpiralOrbiter.UpdateSpirals));
                    hooks.Add(new Hook(OnSoulSpiralOrbitUpdateHook, OnSoulSpiralOrbitUpdate));
                }

                if (Configs.seekerSojourn.Value)
                {
                    var OnSojournStartHook = AccessTools.Method(typeof(SojournVehicle), nameof(SojournVehicle.Start));
                    hooks.Add(new Hook(OnSojournStartHook, OnSojournStart));
                }

                if (Configs.seekerReprieve.Value)
                {
                    var OnReprieveEnterHook = AccessTools.Method(typeof(Reprieve), nameof(Reprieve.OnEnter));
                    hooks.Add(new Hook(OnReprieveEnterHook, OnReprieveEnter));
                }

                if (Configs.seekerPalm.Value)
                {
                    var OnPalmBlastInitHook = AccessTools.Method(typeof(PalmBlastProjectileController), nameof(PalmBlastProjectileController.OnInitialized));
                    hooks.Add(new Hook(OnPalmBlastInitHook, OnPalmBlastInit));

                    var OnPalmBlastHitHook = AccessTools.Method(typeof(PalmBlastProjectileController), nameof(PalmBlastProjectileController.IncreaseCharactersHit));
                    hooks.Add(new Hook(OnPalmBlastHitHook, OnPalmBlastHit));
                }

                if (Configs.seekerMeditate.Value) 
                {
                    var OnMeditateEnterHook = AccessTools.Method(typeof(Meditate), nameof(Meditate.OnEnter));
                    hooks.Add(new Hook(OnMeditateEnterHook, OnMeditateEnter));

                    var OnMeditateUpdateHook = AccessTools.Method(typeof(Meditate), nameof(Meditate.Update));
                    // Meditate.Update is rewritten in place through an IL hook instead of being
                    // wrapped, so the patch can change a constant and insert code partway through
                    // the method.
                    ILhooks.Add(new ILHook(OnMeditateUpdateHook, IL_MeditateUpdate));

                    var OnMeditateScaleHook = AccessTools.Method(typeof(Meditate), nameof(Meditate.CalculateBlastEffectScale));
                    hooks.Add(new Hook(OnMeditateScaleHook, OnMeditateBlastScale));

                    var OnSeekerGainChakraHook = AccessTools.Method(typeof(SeekerController), nameof(SeekerController.UnlockGateEffects));
                    hooks.Add(new Hook(OnSeekerGainChakraHook, OnSeekerGainChakra));

                    var OnSeekerTryReviveHook = AccessTools.Method(typeof(CharacterMaster), nameof(CharacterMaster.TryReviveOnBodyDeath));
                    // The revive check is patched in IL so the SeekerReviveBuff test runs inside
                    // the game's own revive sequence, ahead of its ExtraLifeBuff check.
                    ILhooks.Add(new ILHook(OnSeekerTryReviveHook, IL_SeekerTryRevive));

                    // The handler runs when a buff's final stack is removed; it ignores every buff
                    // other than SeekerReviveBuff.
                    CharacterBody.onBuffFinalStackLost += OnSeekerBuffLost;
                }
            }
        }
        public void OnLoad()
        {
            // Sets Meditate's base cooldown to 12 seconds.
            if (Configs.seekerMeditate.Value) meditateSkill.baseRechargeInterval = 12;
        }
        public void UpdateLang()
        {
            // Each token is replaced only when its feature flag is on, so disabled features keep
            // the game's own text.
            if (Configs.seekerHand.Value) LanguageAPI.Add("SEEKER_SECONDARY_DESCRIPTION", "<style=cIsDamage>Stunning</style>. Launch a <style=cIsDamage>piercing</style> phantasmal hand from the ground, dealing <style=cIsDamage>750% damage</style>. <style=cIsHealing>Heals for 6% of the damage dealt</style>.");
            if (Configs.seekerReprieve.Value) LanguageAPI.Add("SEEKER_UTILITY_ALT1_TRANQUILITY_DESCRIPTION", "<style=cKeywordName>Tranquility</style><style=cSub>Every Tranquility increases Reprieve's <style=cIsHealing>barrier</style> by <style=cIsHealing>2.5%</style> and <style=cIsUtility>cyclone</style> duration by <style=cIsUtility>0.5s</style>.");
            if (Configs.seekerPalm.Value) LanguageAPI.Add("SEEKER_SPECIAL_ALT1_DESCRIPTION", "<style=cIsUtility>Charge</style> a <style=cIsDamage>piercing</style> spectral hand that deals <style=cIsDamage>625%-1250% damage</style> and <style=cIsHealing>heals</style> allies. <style=cIsDamage>Multihit</style> three targets or a single boss to gain <style=cIsUtility>Tranquility</style> and <style=cIsHealing>barrier</style>.");
            if (Configs.seekerPalm.Value) LanguageAPI.Add("SEEKER_SPECIAL_ALT1_TRANQUILITY_DESCRIPTION", "<style=cKeywordName>Tranquility</style><style=cSub>Every Tranquility increases the size of Palm Blast's spectral hand by <style=cIsUtility>15%</style>, damage by <style=cIsDamage>125-250%</style>, and <style=cIsHealing>healing</style> done to allies.");
            // Replacing the keyword list makes Palm Blast's tooltip show only the new Tranquility
            // keyword defined just above.
            if (Configs.seekerPalm.Value) palmSkill.keywordTokens = new string[] { "SEEKER_SPECIAL_ALT1_TRANQUILITY_DESCRIPTION" };
            if (Configs.seekerMeditate.Value)
            {
                LanguageAPI.Add("SEEKER_SPECIAL_DESCRIPTION", "<style=cIsUtility>Focus your mind</style> to explode for <style=cIsDamage>600% damage</style>, <style=cIsHealing>heal 15% health</style>, and gain <style=cIsUtility>Tranquility</style>. Reaching max Tranquility <style=cIsHealing>revives allies</style> and grants <style=cIsHealing>Saving Grace</style> to you and your allies for <style=cIsHealing>20s</style>.");
                LanguageAPI.Add("SEEKER_SPECIAL_TRANQUILITY_DESCRIPTION", "<style=cKeywordName>Tranquility</style><style=cSub>Every Tranquility increases Meditate's healing by <style=cIsHealing>5% of maximum health</style>, damage by <style=cIsDamage>200%</style>, and increases in radius.");
                LanguageAPI.Add("KEYWORD_LOWHEALTHPROTECTION", "<style=cKeywordName>Saving Grace</style><style=cSub>Gain +10% to all stats and <style=cIsHealing>revive</style> when you die. When Saving Grace ends, your Tranquility is <style=cDeath>reset</style>. Additional Meditations can refresh Saving Grace's duration.");
                // Lists three keywords for Meditate: Saving Grace, the new Tranquility text and
                // the game's Meditate keyword token.
                meditateSkill.keywordTokens = new string[] { "KEYWORD_LOWHEALTHPROTECTION", "SEEKER_SPECIAL_TRANQUILITY_DESCRIPTION", "SEEKER_SPECIAL_MEDITATE_KEYWORD" };
            }
        }

        // player
        void OnRecalcStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            // Holding SeekerReviveBuff multiplies health, damage, regen, attack speed and move
            // speed by 1.1 and adds 10 crit. The multipliers stack with others, so an existing
            // damage multiplier of 1.2 becomes 1.32.
            if (sender != null)
            {
                if (sender.HasBuff(BuffDefs.SeekerReviveBuff))
                {
                    args.healthTotalMult *= 1.1f;
                    args.damageTotalMult *= 1.1f;
                    args.regenTotalMult *= 1.1f;
                    args.attackSpeedTotalMult *= 1.1f;
                    args.moveSpeedTotalMult *= 1.1f;
                    args.critAdd += 10;
                }
            }
        }

        /// <summary>
        /// The timing fields are written before orig, so the original OnEnter runs with a 0.4s base
        /// duration and 0.25s padding, or 1.5s padding for the Explode gauntlet.
        /// </summary>
        public void OnSpiritPunchEnter(Action<SpiritPunch> orig, SpiritPunch self)
        {
            self.baseDuration = 0.4f;
            self.paddingBetweenAttacks = 0.25f;

            if (self.gauntlet == SpiritPunch.Gauntlet.Explode)
            {
                self.paddingBetweenAttacks = 1.5f;
            }

            orig(self);
        }

        /// <summary>
        /// The projectile's addHealing and addBarrier flags tell the two users apart. The
        /// healing-only Unseen Hand gets a 6% fraction and then falls through to the original
        /// handler. The barrier-only spiral skips the original entirely and grants barrier to the
        /// owner directly.
        /// </summary>
        public void OnUnseenHandDamage(Action<UnseenHandHealingProjectile, DamageReport> orig, UnseenHandHealingProjectile self, DamageReport damageReport)
        {
            if (Configs.seekerHand.Value && self.addHealing && !self.addBarrier) // unseen hand
            {
                self.fractionOfDamage = 0.06f;
            }
            if (Configs.seekerSpiral.Value && self.addBarrier && !self.addHealing)
            {
                self.fractionOfDamage = 0.04f;

                // The chakra count is read from the owner's ChakraBuff stacks; if the owner has no
                // CharacterBody, the projectile's own chakraCount stays in use.
                if (self.projectileController.owner)
                {
                    var health = self.projectileController.owner.GetComponent<HealthComponent>();
                    CharacterBody body = self.projectileController.owner.GetComponent<CharacterBody>();

                    if (body != null)
                    {
                        self.chakraCount = body.GetBuffCount(DLC2Content.Buffs.ChakraBuff);
                    }
                    // The barrier is 3% plus 0.5% per chakra of full combined health. With 4
                    // chakra and 500 combined health that is 500 × (0.03 + 0.02) = 25 barrier.
                    health.AddBarrierAuthority(health.fullCombinedHealth * (0.03f + self.chakraCount * (0.005f)));
                }
            }
            else
            {
                orig(self, damageReport);
            }
        }

        /// <summary>
        /// Installed under seekerSpiral; the spirals keep the game's own orbit.
        /// </summary>
        public void OnSoulSpiralOrbitUpdate(orig_OnSoulSpiralOrbitUpdate orig, SoulSpiralOrbiter self, ref SoulSpiralProjectile[] array)
        {
            orig(self, ref array);
        }

        public void OnSojournStart(Action<SojournVehicle> orig, SojournVehicle self)
        {
            // The original Start runs first, and totalHealth is then replaced with health plus
            // shield whenever the body has a HealthComponent.
            orig(self);
            if (self.characterBody.healthComponent != null)
            {
                self.totalHealth = self.characterBody.healthComponent.fullCombinedHealth;
            }
        }

        public void OnReprieveEnter(Action<Reprieve> orig, Reprieve self)
        {
            // This is set before orig so the original OnEnter uses 2.5% barrier per Tranquility,
            // the value shown in the tooltip text.
            self.barrierTranquilityGrowth = 0.025f;
            orig(self);
        }

        public void OnPalmBlastInit(Action<PalmBlastProjectileController, ProjectileController> orig, PalmBlastProjectileController self, ProjectileController projectileController)
        {
            // An incoming damage coefficient of 7 or more counts as the strong blast. For example,
            // 8 gives 12.5 base, 2.5 per stack, 26% ally healing and 2% per stack, while 5 gives
            // 6.25, 1.25, 18% and 1%.
            bool isSuper = false;
            if (self.damageCoefficient >= 7f)
                isSuper = true;
            Log.Message(isSuper);
            self.damageCoefficient = isSuper ? 12.5f : 6.25f;
            self.bonusDamageCoefficientPerStack = isSuper ? 2.5f : 1.25f;
            self.allyHealingPercent = isSuper ? 0.26f : 0.18f;
            self.bonusAllyHealingPercentPerStack = isSuper ? 0.02f : 0.01f;
            // All four values are written before orig, so the projectile's initialization uses
            // them.
            orig(self, projectileController);
        }

        public bool OnPalmBlastHit(Func<PalmBlastProjectileController, bool, bool> orig, PalmBlastProjectileController self, bool isSpecialEnemy)
        {
            // The original's result is returned unchanged; this hook only adds a cooldown refund
            // when that result is true.
            bool isSuper = orig(self, isSpecialEnemy);

            if (isSuper)
            {
                if (self.ownerBody && self.ownerBody.skillLocator)
                {
                    SkillLocator skillLocator = self.ownerBody.skillLocator;
                    // The refund is 20% of the special's remaining cooldown. With a 10s interval
                    // and a stopwatch at 4s, 6s remain, so RunRecharge advances it by 1.2s.
                    float amountToRefund = (skillLocator.special.finalRechargeInterval - skillLocator.special.rechargeStopwatch) * 0.2f;
                    skillLocator.special.RunRecharge(amountToRefund);
                }
            }
            return isSuper;
        }

        public void OnMeditateEnter(Action<Meditate> orig, Meditate self)
        {
            // The overshield percentage is zeroed before orig so the original entry uses zero,
            // while healing and damage are written after orig so they replace the values the
            // original sets.
            self.startingOverShieldPercentage = 0;
            orig(self);
            self.healingExplosionAmount = 0.05f;
            self.damageCoefficient = 6f;

            // While Saving Grace is active, each Meditate lasts 3 seconds.
            if (self.characterBody.HasBuff(BuffDefs.SeekerReviveBuff))
            {
                self.duration = 3f;
            }
        }

        public float OnMeditateBlastScale(Func<Meditate, int, float> orig, Meditate self, int chakraAmount)
        {
            // The original is not called; the scale is computed here from at most seven chakra.
            // With 4 chakra it is 1 + blastRadiusScaling × 5, and any count above 7 gives 1 +
            // blastRadiusScaling × 6.5.
            int blastSize = Math.Clamp(chakraAmount, 0, 7);
            return 1f + self.blastRadiusScaling * (3f + (blastSize / 2f));
        }

        public void IL_MeditateUpdate(ILContext il)
        {
            ILCursor cursor = new ILCursor(il);
            if (cursor.TryGotoNext(MoveType.AfterLabel,
                x => x.MatchLdcR4(0.04f)
                ))
            {
                // The cursor sits on the 0.04 load, so its operand becomes 0.15.
                cursor.Next.Operand = 0.15f;

                // The second pattern is the byte-sized increment, add 1 then conv.i1, passed to a
                // virtual call. If it is not found, the constant change made above stays in place
                // and only the barrier step is missing.
                if (cursor.TryGotoNext(MoveType.AfterLabel,
                    x => x.MatchLdcI4(1),
                    x => x.MatchAdd(),
                    x => x.MatchConvI1(),
                    x => x.MatchCallvirt(out _)
                    ))
                {
                    // The code is inserted before the ldc.i4.1, and the delegate consumes only the
                    // Meditate pushed here and returns nothing. The stack the increment expects is
                    // therefore unchanged.
                    cursor.Emit(OpCodes.Ldarg_0);
                    cursor.EmitDelegate<Action<Meditate>>((self) =>
                    {
                        // Barrier is added only on the authoritative instance, and only when the
                        // body and its HealthComponent are both present.
                        if (self.characterBody != null && self.characterBody.healthComponent != null && self.isAuthority)
                        {
                            var health = self.characterBody.healthComponent;
                            // Grants barrier equal to 6% of full combined health at that point in
                            // Update.
                            health.AddBarrierAuthority(health.fullCombinedHealth * 0.06f);
                        }
                    });
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2 failed!");
                }
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }

        public void OnSeekerGainChakra(Action<SeekerController, byte> orig, SeekerController self, byte chakraGate)
        {
            // The original method is never called, so the server-only guard and its warning are
            // repeated here before any state changes.
            if (!NetworkServer.active)
            {
                Debug.LogWarning("[Server] function 'System.Void RoR2.SeekerController::UnlockGateEffects(System.Byte)' called on client");
                return;
            }
            // A ChakraBuff stack is added only while the count is below the gate number, so
            // repeated calls for the same gate do not overstack.
            if (self.characterBody.GetBuffCount(DLC2Content.Buffs.ChakraBuff.buffIndex) < chakraGate)
            {
                self.characterBody.AddBuff(DLC2Content.Buffs.ChakraBuff.buffIndex);
            }
            // The full reward needs gate 7 or higher and either Meditate as the special's base
            // skill or the Palm Blast rework turned off.
            if (chakraGate >= 7 && (self.specialSkillSlot.baseSkill == self.meditateSkillDef || !Configs.seekerPalm.Value))
            {
                // The Seeker's own self-revive is armed only if its master has not already used
                // the once-per-master revive.
                if (!self.characterBody.master.seekerRevivedOnce)
                {
                    self.characterBody.master.seekerSelfRevive = true;
                }
                foreach (PlayerCharacterMasterController playerCharacterMasterController in PlayerCharacterMasterController.instances)
                {
                    if (!(playerCharacterMasterController == null) && playerCharacterMasterController.isConnected)
                    {
                        CharacterMaster characterMaster = playerCharacterMasterController.master;
                        // A player who is dead with no lives left is respawned, at most once per
                        // master, because seekerRevivedOnce is set before the respawn.
                        if (characterMaster.IsDeadAndOutOfLivesServer())
                        {
                            if (!characterMaster.seekerRevivedOnce)
                            {
                                characterMaster.seekerRevivedOnce = true;
                                characterMaster.seekerRevitalize = false;
                                Vector3 position = characterMaster.CalculateSafeRespawnPosition();
                                // If the safe respawn point lies outside the controller's bounds,
                                // a new point is found and jittered randomly, with y raised by at
                                // least 0.5.
                                if (!self.IsPositionWithinBounds(position))
                                {
                                    position = self.FindNewSpawnPosition(position);
                                    position.y += UnityEngine.Random.Range(0.5f, Mathf.Abs(self.randomDistanceForPlayerRespawn.y));
                                    position.x += UnityEngine.Random.Range(-self.randomDistanceForPlayerRespawn.x, self.randomDistanceForPlayerRespawn.x);
                                    position.z += UnityEngine.Random.Range(-self.randomDistanceForPlayerRespawn.z, self.randomDistanceForPlayerRespawn.z);
                                }
                                // The respawn uses a random yaw; the respawned body then gets 3
                                // seconds of Immune and the SeekerRevivedOnce marker.
                                characterMaster.Respawn(position, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), true);
                                CharacterBody body = characterMaster.GetBody();
                                if (body)
                                {
                                    body.AddTimedBuff(RoR2Content.Buffs.Immune, 3f);
                                    body.AddBuff(DLC2Content.Buffs.SeekerRevivedOnce);
                                    foreach (EntityStateMachine entityStateMachine in body.GetComponents<EntityStateMachine>())
                                    {
                                        // Each state machine's initial state is set to its main
                                        // state.
                                        entityStateMachine.initialStateType = entityStateMachine.mainStateType;
                                    }
                                    GameObject healNovaPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/TeleporterHealNovaPulse");
                                    if (healNovaPrefab)
                                    {
                                        EffectManager.SpawnEffect(healNovaPrefab, new EffectData{ origin = position, rotation = body.transform.rotation }, true);
                                    }
                                }
                            }
                        }
                        else if (characterMaster.GetBody() && !characterMaster.GetBody().HasBuff(DLC2Content.Buffs.SeekerRevivedOnce))
                        {
                            int stacks = characterMaster.GetBody().GetBuffCount(BuffDefs.SeekerReviveBuff);
                            // The loop tops the buff up to 20 stacks, the new stacks lasting i
                            // seconds for i from 20 down. From 0 stacks it adds 20, lasting 20
                            // down to 1 second, so one expires each second and the last ends at
                            // 20s. With 5 stacks it adds 15, lasting 20 down to 6 seconds.
                            for (int i = 20; i > stacks; i--)
                            {
                                characterMaster.GetBody().AddTimedBuff(BuffDefs.SeekerReviveBuff, i);
                            }
                        }
                    }
                }
            }
            // The pedal value is sent to clients on every call, whether or not a buff was added.
            self.CallRpcSetPedalsValue(chakraGate);
        }

        public void IL_SeekerTryRevive(ILContext il)
        {
            ILCursor cursor = new ILCursor(il);
            // flagIndex stays -1 until the first pattern captures the local's slot.
            int flagIndex = -1;

            // The local first set to 0 is the revive flag whose slot is captured in flagIndex.
            if (cursor.TryGotoNext(MoveType.AfterLabel,
                x => x.MatchLdcI4(0),
                x => x.MatchStloc(out flagIndex)
                ))
            {
                // This label is only a placeholder for the out parameter; MatchBr replaces it with
                // the target of the branch that follows the original revive's Invoke.
                ILLabel label = cursor.DefineLabel();

                if (cursor.TryGotoNext(
                    x => x.MatchCall(typeof(MonoBehaviour), nameof(MonoBehaviour.Invoke)),
                    x => x.MatchLdcI4(1),
                    x => x.MatchStloc(flagIndex),
                    x => x.MatchBr(out label)
                    ))
                {

                    // From the Invoke match the cursor searches backward for the nearest
                    // ExtraLifeBuff check on the body argument, and the new check is inserted just
                    // before it.
                    if (cursor.TryGotoPrev(
                        x => x.MatchLdarg(1),
                        x => x.MatchLdsfld(typeof(DLC2Content.Buffs), nameof(DLC2Content.Buffs.ExtraLifeBuff))
                    ))
                    {
                        // Moving after the labels retargets branches that jumped to the
                        // ExtraLifeBuff check onto the inserted code, so no path can bypass it.
                        cursor.MoveAfterLabels();
                        cursor.Emit(OpCodes.Ldarg_0);
                        cursor.Emit(OpCodes.Ldarg_1);
                        // The delegate receives the master, the dying body and the current flag
                        // value, in that order on the stack.
                        cursor.Emit(OpCodes.Ldloc, flagIndex);
                        cursor.EmitDelegate<Func<CharacterMaster, CharacterBody, bool, bool>>((self, body, flag) =>
                        {
                            // If an earlier check has already chosen a revive, it is kept and the
                            // Saving Grace check is not made.
                            if (flag) return flag;

                            if (body.HasBuff(BuffDefs.SeekerReviveBuff))
                            {
                                // RespawnSeekerRevive is scheduled by name to run two seconds
                                // later on this master, and the flag marks the death as revived.
                                self.Invoke(nameof(self.RespawnSeekerRevive), 2f);
                                flag = true;
                            }

                            return flag;
                        });

                        cursor.Emit(OpCodes.Stloc, flagIndex);
                        cursor.Emit(OpCodes.Ldloc, flagIndex);
                        // When the flag is true, control jumps to the captured branch target;
                        // otherwise it falls through into the ExtraLifeBuff check.
                        cursor.Emit(OpCodes.Brtrue, label);
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 1.3 failed!");
                    }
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

        public bool OnSeekerTryRevive(Func<CharacterMaster, CharacterBody, bool> orig, CharacterMaster self, CharacterBody body)
        {
            // Passes the call straight to the original and returns its result unchanged.
            return orig(self, body);
        }

        public void OnSeekerBuffLost(CharacterBody self, BuffDef buffDef)
        {
            // Only the final loss of SeekerReviveBuff on a body that has a SeekerController resets
            // its gates.
            if (buffDef == BuffDefs.SeekerReviveBuff && self.TryGetComponent(out SeekerController seekerController))
            {
                // One command per gate: from a client the gate only drops once the server has
                // run them, so the loop counts the commands rather than waiting on the gate.
                for (int i = self.master.seekerChakraGate; i > 0; i--)
                {
                    seekerController.CallCmdRemoveChakraGate();
                }
                // After the removal commands are sent, clients are told to show zero pedals.
                seekerController.CallRpcSetPedalsValue(0);
            }
        }
    }
}
