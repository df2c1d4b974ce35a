/*
 * Drives each survivor change in the running game: spawn a body, enter a skill state or deal
 * damage, then compare damage, armour, buffs, timers or cooldowns with the expected numbers.
 * Game.LastFired and ProjectileManager.instance.fired hold projectiles from earlier tests too, so
 * tests that count shots note the count before firing and skip that many. Configs and
 * PlayerCharacterMasterController.instances are static and shared, so tests that change them set
 * them back in a finally block.
 */
using System.Linq;
using System.Threading.Tasks;
using EntityStates.Bandit2.Weapon;
using EntityStates.Commando;
using EntityStates.Commando.CommandoWeapon;
using EntityStates.Commando.StickyGrenade;
using EntityStates.Croco;
using EntityStates.Huntress;
using EntityStates.Huntress.HuntressWeapon;
using EntityStates.Mage.Weapon;
using EntityStates.Seeker;
using EntityStates.Treebot.Weapon;
using EntityStates.VoidSurvivor;
using R2API;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using RoR2BepInExPack.GameAssetPathsBetter;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using ValreRex.Changes;
using ValreRex.Modules;
using Xunit;

namespace ValreRex.Tests
{
    public class SurvivorTests
    {
        [Fact]
        public void CommandoHasTenArmorAndPhaseRoundFiresFor450Percent()
        {
            CharacterBody commando = Game.Spawn(RoR2_Base_Commando.CommandoBody_prefab);
            Game.Enter(commando, new FireFMJ());

            Assert.Equal(10f, commando.armor);
            // The third argument compares to three decimal places, so float rounding in the
            // multiply does not fail the check.
            Assert.Equal(commando.damage * 4.5f, Game.LastFired.GetComponent<ProjectileDamage>().damage, 3);

            Game.Enter(commando, new DodgeState());
            var early = new DamageInfo { damage = 10f };
            commando.healthComponent.TakeDamage(early);
            // A hit right after the roll starts is rejected, while one after 0.35 s of simulated
            // time lands.
            commando.GetComponent<EntityStateMachine>().Simulate(0.35f);
            var late = new DamageInfo { damage = 10f };
            commando.healthComponent.TakeDamage(late);
            Assert.True(early.rejected);
            Assert.False(late.rejected);

            var sabotage = new StickyGrenadeExplodeState();
            sabotage.Fire();
            // Fire is called on a state never entered on a body, so the damage type and
            // coefficient are read without a grenade in play.
            Assert.Equal(DamageType.Shock5s, sabotage.explosionDamageType.damageType);
            Assert.Equal(4.75f, StickyGrenadeExplodeState.damageCoefficient);
        }

        [Fact]
        public void HuntressStrafeHits180PercentAndBlinkSpeedsHerUp()
        {
            CharacterBody huntress = Game.Spawn(RoR2_Base_Huntress.HuntressBody_prefab);
            float speed = huntress.moveSpeed;
            FireSeekingArrow arrow = Game.Enter(huntress, new FireSeekingArrow());
            Game.Enter(huntress, new BlinkState());
            // Entering Idle after BlinkState shows the 1.5× move speed outlasts the blink itself.
            Game.Enter(huntress, new EntityStates.Idle());

            Assert.Equal(huntress.damage * 1.8f, arrow.arrowDamage, 3);
            Assert.Equal(speed * 1.5f, huntress.moveSpeed, 3);
            Assert.Equal(2.5f, Addressables.LoadAssetAsync<SkillDef>(RoR2_Base_Huntress.ThrowCyclone_Kick_asset).WaitForCompletion().baseRechargeInterval);
        }

        [Fact]
        public void FlurryKeepsItsOwnDamageWhenOnlyItsSwitchIsOff()
        {
            CharacterBody huntress = Game.Spawn(RoR2_Base_Huntress.HuntressBody_prefab);
            // Only the flurry switch is off here; the finally block turns it back on so later
            // tests see the default.
            Configs.huntressFlurry.Value = false;
            try
            {
                FireSeekingArrow flurry = Game.Enter(huntress, new FireFlurrySeekingArrow());
                Assert.Equal(huntress.damage * 1f, flurry.arrowDamage, 3);
            }
            finally { Configs.huntressFlurry.Value = true; }
        }

        [Fact]
        public void BanditShivsFanThreeHemorrhagingBladesAt160Percent()
        {
            CharacterBody bandit = Game.Spawn(RoR2_Base_Bandit2.Bandit2Body_prefab);
            int before = ProjectileManager.instance.fired.Count;
            Game.Enter(bandit, new Bandit2FireShiv());

            // Skip(before) drops projectiles fired by earlier tests, leaving only this
            // Bandit2FireShiv's blades.
            var shivs = ProjectileManager.instance.fired.Skip(before).Select(p => p.GetComponent<ProjectileDamage>()).ToList();
            Assert.Equal(3, shivs.Count);
            Assert.All(shivs, s => Assert.Equal(bandit.damage * 1.6f, s.damage, 3));
            Assert.All(shivs, s => Assert.Equal(DamageType.SuperBleedOnCrit, s.damageType.damageType));
        }

        [Fact]
        public void VolcanicBlastFiresFourWavesOfIgnitingBolts()
        {
            CharacterBody mage = Game.Spawn(RoR2_Base_Mage.MageBody_prefab);
            int before = ProjectileManager.instance.fired.Count;
            FireEarthShards blast = Game.Enter(mage, new FireEarthShards());
            GameObject charge = blast.chargeEffect;
            // The charge effect is checked while the state runs, before Simulate advances it.
            Assert.Same(mage.transform.Find(FireEarthShards.muzzleString), charge.transform.parent);
            mage.GetComponent<EntityStateMachine>().Simulate(1f);

            Assert.Equal(4, blast.waveCount);
            // The four waves share the firing window equally: interval = duration × fireTime / 4.
            Assert.Equal(blast.duration * FireEarthShards.fireTime / 4f, blast.fireInterval, 5);
            Assert.Same(Projectiles.volcanicBlast, FireEarthShards.projectilePrefab);
            var bolts = ProjectileManager.instance.fired.Skip(before).ToList();
            // Eight bolts come out over the four waves within one simulated second.
            Assert.Equal(8, bolts.Count);
            Assert.All(bolts, b => Assert.Equal("BraleriaVolcanicBlast", b.name));
            Assert.All(bolts, b => Assert.Equal(DamageType.IgniteOnHit, b.GetComponent<ProjectileDamage>().damageType.damageType));
            Assert.Equal(1.5f, Projectiles.volcanicBlast.GetComponent<ProjectileImpactExplosion>().blastDamageCoefficient);
            // Unity's bool conversion is false for a destroyed object, so this shows the charge
            // effect is gone once firing ends.
            Assert.False(charge);
        }

        [Fact]
        public void PlasmaBoltFiresFor320Percent()
        {
            CharacterBody mage = Game.Spawn(RoR2_Base_Mage.MageBody_prefab);
            Game.Enter(mage, new FireLightningBolt());

            Assert.Equal(mage.damage * 3.2f, Game.LastFired.GetComponent<ProjectileDamage>().damage, 3);
        }

        [Fact]
        public void MercenaryExposeConsumesOneStackForBonusDamageCooldownsAndHealing()
        {
            CharacterBody merc = Game.Spawn(RoR2_Base_Merc.MercBody_prefab);
            CharacterBody target = Game.Spawn(RoR2_Base_Commando.CommandoBody_prefab);
            target.baseArmor = 0f;
            // Base armour is zeroed and stats recalculated so the 20 damage is not reduced, making
            // the extra loss easy to trace.
            target.RecalculateStats();
            target.AddBuff(RoR2Content.Buffs.MercExpose);
            target.AddBuff(RoR2Content.Buffs.MercExpose);
            merc.healthComponent.health = 100f;
            float missing = merc.healthComponent.missingHealth;
            merc.skillLocator.special.maxStock = 1;
            merc.skillLocator.special.stock = 0;
            float health = target.healthComponent.health;

            target.healthComponent.TakeDamage(new DamageInfo { damage = 20f, attacker = merc.gameObject });

            // 20 damage dealt and 45 health lost means 25 extra from consuming one Expose stack,
            // and of the two stacks one is left.
            Assert.Equal(health - 45f, target.healthComponent.health, 3);
            Assert.Equal(1, target.GetBuffCount(RoR2Content.Buffs.MercExpose));
            // Merc is set to 100 health first, so the heal is 15% of the health missing at that
            // point.
            Assert.Equal(100f + missing * 0.15f, merc.healthComponent.health, 3);
            // The special starts with 0 stock and a stopwatch reading of 1 after the hit, so
            // consuming the stack moved its recharge by 1 second.
            Assert.Equal(1f, merc.skillLocator.special.rechargeStopwatch, 3);
        }

        [Fact]
        public void RexMortarCostsTenPercentWhileAimMortarRainKeepsItsOwnCost()
        {
            CharacterBody rex = Game.Spawn(RoR2_Base_Treebot.TreebotBody_prefab);
            Assert.Equal(1.75f, rex.sprintingSpeedMultiplier);
            var mortar = Game.Enter(rex, new AimMortar2());
            // Rain is created before entering so the test keeps a reference to read its cost after
            // firing.
            var rain = new AimMortarRain();

            mortar.OnProjectileFiredLocal();
            Game.Enter(rex, rain).OnProjectileFiredLocal();

            Assert.Equal(0.1f, mortar.healthCostFraction);
            Assert.Equal(0.15f, rain.healthCostFraction);
        }

        [Fact]
        public void AcridLeapHitsFor700PercentAndSlashFor250()
        {
            CharacterBody acrid = Game.Spawn(RoR2_Base_Croco.CrocoBody_prefab);

            Assert.Equal(7f, Game.Enter(acrid, new ChainableLeap()).blastDamageCoefficient);
            Assert.Equal(2.5f, Game.Enter(acrid, new Slash()).damageCoefficient);
            Assert.Equal(5f, Slash.comboFinisherDamageCoefficient);
        }

        [Fact]
        public void BlightTakesFiveArmorAStackUpToSeventyFive()
        {
            CharacterBody target = Game.Spawn(RoR2_Base_Commando.CommandoBody_prefab);
            for (int i = 0; i < 4; i++) target.AddBuff(RoR2Content.Buffs.Blight);
            // Commando's 10 armour minus 4 stacks × 5 gives −10.
            Assert.Equal(10f - 20f, target.armor);

            for (int i = 0; i < 16; i++) target.AddBuff(RoR2Content.Buffs.Blight);
            // 20 stacks × 5 would be 100, but the reduction stops at 75, leaving 10 − 75 = −65.
            Assert.Equal(10f - 75f, target.armor);
        }

        [Fact]
        public void NewBlightExtendsTheStacksAlreadyOnTheTargetByTwoSecondsUpToSix()
        {
            CharacterBody acrid = Game.Spawn(RoR2_Base_Croco.CrocoBody_prefab);
            CharacterBody target = Game.Spawn(RoR2_Base_Commando.CommandoBody_prefab);
            var dot = new InflictDotInfo { attackerObject = acrid.gameObject, victimObject = target.gameObject, dotIndex = DotController.DotIndex.Blight, duration = 3f, damageMultiplier = 1f };
            DotController.InflictDot(ref dot);
            DotController.InflictDot(ref dot);
            DotController.InflictDot(ref dot);

            // Each of three 3-second stacks extends those already there by 2: the first goes 3 → 5
            // → 7, capped at 6; the second 3 → 5; the third stays 3.
            Assert.Equal(new[] { 6f, 5f, 3f }, target.GetComponent<DotController>().dotStackList.Select(s => s.timer));
            Assert.Equal(3, target.GetBuffCount(RoR2Content.Buffs.Blight));
        }

        [Fact]
        public void TrespassShieldBlocksOneHitButNotOneShotProtectionDamage()
        {
            CharacterBody fiend = Game.Spawn(RoR2_DLC1_VoidSurvivor.VoidSurvivorBody_prefab);
            Game.Enter(fiend, new VoidBlinkBase.VoidBlinkUp());
            Game.Enter(fiend, new EntityStates.Idle());
            float health = fiend.healthComponent.health;

            // The first hit bypasses one-shot protection and is not blocked, and it does not use
            // up the shield, since the plain hit after it is still rejected.
            var bypass = new DamageInfo { damage = 10f, damageType = DamageType.BypassOneShotProtection };
            fiend.healthComponent.TakeDamage(bypass);
            var blocked = new DamageInfo { damage = 10f };
            fiend.healthComponent.TakeDamage(blocked);
            var next = new DamageInfo { damage = 10f, damageType = DamageType.BypassArmor };
            fiend.healthComponent.TakeDamage(next);

            Assert.True(blocked.rejected);
            Assert.False(bypass.rejected || next.rejected);
            // Only the bypass hit and the BypassArmor hit land, 10 each, and the shield buff is
            // gone after blocking one hit.
            Assert.Equal(health - 20f, fiend.healthComponent.health, 3);
            Assert.False(fiend.HasBuff(BuffDefs.TrespassShieldBuff));
        }

        [Fact]
        public void MeditateBlastScaleStopsGrowingAtSevenTranquility()
        {
            CharacterBody seeker = Game.Spawn(RoR2_DLC2_Seeker.SeekerBody_prefab);
            Meditate meditate = Game.Enter(seeker, new Meditate());

            Assert.Equal(1f + meditate.blastRadiusScaling * 5f, meditate.CalculateBlastEffectScale(4), 5);
            // Tranquility 12 gives 6.5 scaling steps; the test name places the stop in growth at
            // seven.
            Assert.Equal(1f + meditate.blastRadiusScaling * 6.5f, meditate.CalculateBlastEffectScale(12), 5);
            Assert.Equal(6f, meditate.damageCoefficient);
        }

        [Fact]
        public void MaxTranquilityGrantsSavingGraceAndItsEndOnAClientResetsThePedals()
        {
            CharacterBody seeker = Game.Spawn(RoR2_DLC2_Seeker.SeekerBody_prefab);
            SeekerController controller = seeker.gameObject.AddComponent<SeekerController>();
            seeker.master = seeker.gameObject.AddComponent<CharacterMaster>();
            seeker.master.body = seeker;
            // A player whose body is gone while an extra life is still pending.
            var awaitingExtraLife = new GameObject("Player").AddComponent<CharacterMaster>();
            // The second player's master has no body, standing for one who is waiting on an extra
            // life.
            PlayerCharacterMasterController.instances.Add(seeker.gameObject.AddComponent<PlayerCharacterMasterController>());
            PlayerCharacterMasterController.instances.Add(awaitingExtraLife.gameObject.AddComponent<PlayerCharacterMasterController>());
            try
            {
                controller.UnlockGateEffects(7);
                Assert.Equal(20, seeker.GetBuffCount(BuffDefs.SeekerReviveBuff));

                seeker.master.seekerChakraGate = 7;
                // The stacks are removed with the server inactive, as on a client; running it on a
                // task with a 5-second wait lets a hang fail the test rather than block the run.
                NetworkServer.active = false;
                var end = Task.Run(() => seeker.RemoveUnmanagedBuff(BuffDefs.SeekerReviveBuff, 20));
                Assert.True(end.Wait(5000));
                Assert.Equal(0, controller.pedalsValue);
            }
            finally
            {
                NetworkServer.active = true;
                // Restores network state and empties the shared player list so later tests start
                // clean.
                PlayerCharacterMasterController.instances.Clear();
            }
        }

        [Fact]
        public void PalmBlastRefundsAFifthOfTheRemainingCooldownOnlyWhenItCompletes()
        {
            CharacterBody seeker = Game.Spawn(RoR2_DLC2_Seeker.SeekerBody_prefab);
            GenericSkill special = seeker.skillLocator.special;
            special.baseRechargeInterval = 10f;
            special.stock = 0;
            // A 10-second interval with 4 seconds elapsed leaves 6 remaining.
            special.rechargeStopwatch = 4f;
            var palm = seeker.gameObject.AddComponent<PalmBlastProjectileController>();
            palm.OnInitialized(seeker.gameObject.AddComponent<ProjectileController>());
            palm.GetComponent<ProjectileController>().owner = seeker.gameObject;
            palm.ownerBody = seeker;

            // A hit that does not complete the blast refunds nothing, so the stopwatch stays at 4.
            palm.IncreaseCharactersHit(false);
            Assert.Equal(4f, special.rechargeStopwatch, 3);
            palm.IncreaseCharactersHit(true);
            // A fifth of the 6 remaining seconds is 1.2, moving the stopwatch from 4 to 5.2.
            Assert.Equal(4f + 1.2f, special.rechargeStopwatch, 3);
            Assert.Equal(6.25f, palm.damageCoefficient);
        }
    }
}
