/*
 * Tests the plug-in's False Son changes by spawning bodies through Game, entering entity states on
 * them and checking skill values, buffs, stats and fired projectiles. TargetAhead places a
 * Commando ten units along z with a chosen health, so the laser state has something in front of it
 * to hit. Each test builds its own bodies, so results do not carry over between tests. Other
 * checks read skill assets loaded through Addressables and the static stacking-division helper.
 */
using BepInEx;
using BepInEx.Bootstrap;
using EntityStates.FalseSon;
using R2API;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using RoR2BepInExPack.GameAssetPathsBetter;
using UnityEngine;
using UnityEngine.AddressableAssets;
using ValreRex.Changes;
using Xunit;

namespace ValreRex.Tests
{
    public class FalseSonTests
    {
        static CharacterBody FalseSon() => Game.Spawn(RoR2_DLC2_FalseSon.FalseSonBody_prefab);

        /// <summary>
        /// Health is set after spawning so a test can choose its target: 1 gives a target that dies
        /// to the laser, while 100 gives one that survives and shows the lost health.
        /// </summary>
        static CharacterBody TargetAhead(float health)
        {
            CharacterBody target = Game.Spawn(RoR2_Base_Commando.CommandoBody_prefab);
            target.transform.position = new Vector3(0f, 0f, 10f);
            target.healthComponent.health = health;
            return target;
        }

        [Fact]
        public void ClubSpikesAndSkillValuesFollowTheirSwitches()
        {
            CharacterBody falseSon = FalseSon();

            Assert.Equal(4.5f, Game.Enter(falseSon, new ClubSwing()).damageCoefficient);
            Game.Enter(falseSon, new LunarSpikes());
            // The spike projectile's damage is expected to be three times the body's damage stat,
            // compared to three decimal places.
            Assert.Equal(falseSon.damage * 3f, Game.LastFired.GetComponent<ProjectileDamage>().damage, 3);
            Assert.Equal(4f, Addressables.LoadAssetAsync<SkillDef>(RoR2_DLC2_FalseSon.FalseSonBodyLunarStakes_asset).WaitForCompletion().baseRechargeInterval);
            Assert.Equal(2, Addressables.LoadAssetAsync<SkillDef>(RoR2_DLC2_FalseSon.FalseSonBodyStepOfTheBrothers_asset).WaitForCompletion().baseMaxStock);
            Assert.Equal(12f, Addressables.LoadAssetAsync<SkillDef>(RoR2_DLC2_FalseSon.FalseSonBodyMeridiansWill_asset).WaitForCompletion().baseRechargeInterval);
            Assert.Equal(8f, Addressables.LoadAssetAsync<SkillDef>(RoR2_DLC2_FalseSon.FalseSonBodyLaserBurst_asset).WaitForCompletion().baseRechargeInterval);
        }

        [Fact]
        public void LaserArmorsFalseSonWhileFiringAndItsHitsRechargeTheSecondary()
        {
            CharacterBody falseSon = FalseSon();
            // Emptying the secondary stock means the recharge stopwatch read below can only have
            // been advanced by the laser's hits.
            falseSon.skillLocator.secondary.stock = 0;
            CharacterBody target = TargetAhead(100f);

            Game.Enter(falseSon, new LaserFather());
            Assert.True(falseSon.HasBuff(BuffDefs.LaserArmorBuff));
            Assert.Equal(50f, falseSon.armor);
            // Entering Idle ends the laser state, and the armor is then expected to fall back to
            // zero.
            Game.Enter(falseSon, new EntityStates.Idle());
            Assert.True(target.healthComponent.health < 100f);
            Object.Destroy(target.gameObject);

            Assert.Equal(0.5f, falseSon.skillLocator.secondary.rechargeStopwatch, 3);
            Assert.Equal(0f, falseSon.armor);
        }

        [Fact]
        public void KillsGrowFalseSonFivePercentAStack()
        {
            CharacterBody falseSon = FalseSon();
            float health = falseSon.maxHealth, damage = falseSon.damage;
            CharacterBody target = TargetAhead(1f);

            Game.Enter(falseSon, new LaserFather());
            Object.Destroy(target.gameObject);

            Assert.Equal(1, falseSon.GetBuffCount(BuffDefs.GrowthBuff));
            // One stack adds 5% to both stats: a maxHealth of 110 would become 115.5, checked to
            // three places.
            Assert.Equal(health * 1.05f, falseSon.maxHealth, 3);
            Assert.Equal(damage * 1.05f, falseSon.damage, 3);
            // Advancing ten seconds is expected to clear the growth stack.
            falseSon.FixedUpdate(10f);
            Assert.Equal(0, falseSon.GetBuffCount(BuffDefs.GrowthBuff));
        }

        [Fact]
        public void LaserTakesTheRedTracerOnlyWithTheStormboundPlugin()
        {
            LaserFather laser = Game.Enter(FalseSon(), new LaserFather());
            var plain = new BulletAttack();
            laser.ModifyBullet(plain);
            // Registering a PluginInfo under the Stormbound GUID makes that plug-in look loaded,
            // and the finally removes the entry even if ModifyBullet throws, so other tests see
            // the dictionary unchanged.
            Chainloader.PluginInfos[MainPlugin.StormboundFalseSonPluginGUID] = new PluginInfo();
            var stormbound = new BulletAttack();
            try { laser.ModifyBullet(stormbound); }
            finally { Chainloader.PluginInfos.Remove(MainPlugin.StormboundFalseSonPluginGUID); }

            // Both bullets get the recharge proc type, but only the one modified while the GUID
            // was registered gets laserTracer; the plain one keeps a null tracer.
            Assert.True(DamageAPI.HasModdedDamageType(plain, DamageTypes.fsLaserRechargeProc));
            Assert.Null(plain.tracerEffectPrefab);
            Assert.Same(FalseSonChanges.laserTracer, stormbound.tracerEffectPrefab);
        }

        [Fact]
        public void LunarRuinSlowsHyperbolically()
        {
            CharacterBody target = Game.Spawn(RoR2_Base_Commando.CommandoBody_prefab);
            float speed = target.moveSpeed;
            target.AddBuff(DLC2Content.Buffs.lunarruin);
            Assert.Equal(speed * 0.9f, target.moveSpeed, 3);
            target.AddBuff(DLC2Content.Buffs.lunarruin);
            // Stacks divide speed hyperbolically: one stack gives speed / (1 + 1/9) = speed × 0.9,
            // and two give speed / (1 + 2/9), about speed × 0.818, not a linear 0.8.
            Assert.Equal(speed / (1f + 2f / 9f), target.moveSpeed, 3);
        }

        [Fact]
        public void StackingDivisionGrowsLinearlyFromOne()
        {
            // The expected values fit 1 + (stacks − 1) × 0.25 / 0.75: 1 for one stack, then one
            // third more for each further stack.
            Assert.Equal(1f, Main.ConvertReductionIntoStackingDivision(0.25f, 1), 5);
            Assert.Equal(4f / 3f, Main.ConvertReductionIntoStackingDivision(0.25f, 2), 5);
            Assert.Equal(5f / 3f, Main.ConvertReductionIntoStackingDivision(0.25f, 3), 5);
        }
    }
}
