/*
 * Tests the plug-in's IL manipulators. Each test builds a small method body through Manipulate
 * that holds just the instruction pattern a manipulator searches for, then runs the named
 * manipulator over it. It then checks the rewritten instructions by index and opcode, and where it
 * can, compiles the body with Delegate and calls it on live objects. Body builders get a
 * ModuleDefinition to resolve method and field references and a MethodBody to declare locals with
 * Local. Branch targets are held in variables so tests can assert that inserted branches jump to
 * them, and Log is read to check the failure path.
 */
using System;
using System.Linq;
using EntityStates.Croco;
using EntityStates.Merc;
using EntityStates.Seeker;
using EntityStates.Treebot.Weapon;
using EntityStates.VoidSurvivor.Weapon;
using Mono.Cecil;
using Mono.Cecil.Cil;
using R2API;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using ValreRex.Changes;
using Xunit;
using static ValreRex.Tests.Game;
using Ins = Mono.Cecil.Cil.Instruction;

namespace ValreRex.Tests
{
    /// <summary>
    /// The IL manipulators the plug-in keeps for the game's methods, each run on a body holding the
    /// instructions it looks for.
    /// </summary>
    public class ILTests
    {
        /// <summary>
        /// Shorthand for instructions without operands, which keeps the bodies below compact.
        /// </summary>
        static Ins Op(OpCode code) => Ins.Create(code);

        /// <summary>A self-damage body: a DamageInfo built, stored in local 0, and its damageType set.</summary>
        static Ins[] SelfDamageBody(ModuleDefinition m, MethodBody b)
        {
            // Declaring the DamageInfo local first makes it local 0, which the Stloc_0 and Ldloc_0
            // below depend on.
            b.Local(typeof(DamageInfo));
            return new[] { Ins.Create(OpCodes.Newobj, m.Ref(typeof(DamageInfo), ".ctor")), Op(OpCodes.Stloc_0), Op(OpCodes.Ldloc_0), Op(OpCodes.Ldc_I4_0), Ins.Create(OpCodes.Stfld, m.Field(typeof(DamageInfo), "damageType")), Op(OpCodes.Ret) };
        }

        /// <summary>
        /// Both cases start from IgniteOnHit, and neither expected value contains it, so the
        /// manipulator must replace the damage type rather than add flags to it; the third flag
        /// differs per state.
        /// </summary>
        [Theory]
        [InlineData(typeof(AimMortar2), "OnProjectileFiredLocal", DamageType.NonLethal | DamageType.BypassArmor | DamageType.BypassBlock)]
        [InlineData(typeof(CrushBase), "OnEnter", DamageType.NonLethal | DamageType.BypassArmor | DamageType.BypassOneShotProtection)]
        public void SelfDamageIsMadeNonLethalAndTaggedRexSelfDamage(Type state, string method, DamageType expected)
        {
            MethodDefinition body = Manipulate(state, method, "IL_SelfDamage", SelfDamageBody);

            // The original stfld stays at index 4 and a new ldloc follows it, so the inserted code
            // works on the stored DamageInfo after its damageType has been written.
            Assert.Equal(OpCodes.Stfld, body.Body.Instructions[4].OpCode);
            Assert.Equal(OpCodes.Ldloc, body.Body.Instructions[5].OpCode);
            var info = new DamageInfo { damageType = DamageType.IgniteOnHit };
            body.Delegate<Action<DamageInfo>>()(info);
            Assert.Equal(expected, info.damageType.damageType);
            Assert.True(DamageAPI.HasModdedDamageType(info, DamageTypes.rexSelfDamage));
        }

        [Fact]
        public void TaggedSelfDamageSkipsTheCurseBranch()
        {
            Ins end = Op(OpCodes.Ret);
            // The body copies the shape of the curse check: an equality test against 1 and a
            // difficulty comparison against 10, both jumping to end when they fail.
            MethodDefinition body = Manipulate(typeof(HealthComponent), "TakeDamageProcess", "IL_PreventCurse", (m, b) => new[]
            {
                Op(OpCodes.Ldc_I4_1), Ins.Create(OpCodes.Bne_Un, end), Ins.Create(OpCodes.Call, m.Ref(typeof(Run), "get_instance")),
                Ins.Create(OpCodes.Callvirt, m.Ref(typeof(Run), "get_selectedDifficulty")), Ins.Create(OpCodes.Ldc_I4_S, (sbyte)10), Ins.Create(OpCodes.Blt, end),
                Op(OpCodes.Nop), end
            });

            // The manipulator is expected to insert ldarg, call and brtrue after the first six
            // instructions, with brtrue jumping to end so that damage carrying rexSelfDamage skips
            // what lies between.
            var inserted = body.Body.Instructions.Skip(6).Take(3).ToList();
            Assert.Equal(new[] { OpCodes.Ldarg, OpCodes.Call, OpCodes.Brtrue }, inserted.Select(i => i.OpCode));
            Assert.Same(end, inserted[2].Operand);
            var curse = body.Delegate<Func<DamageInfo, bool>>();
            var tagged = new DamageInfo();
            DamageAPI.AddModdedDamageType(tagged, DamageTypes.rexSelfDamage);
            Assert.True(curse(tagged));
            Assert.False(curse(new DamageInfo()));
        }

        [Fact]
        public void ManipulatorMissingItsInstructionsLogsAndLeavesTheBodyAlone()
        {
            // The error count is read first because Log is shared, and earlier tests may already
            // have logged errors.
            int errors = Log.Count(e => e.Level == BepInEx.Logging.LogLevel.Error);
            MethodDefinition body = Manipulate(typeof(HealthComponent), "TakeDamageProcess", "IL_PreventCurse", (m, b) => new[] { Op(OpCodes.Nop), Op(OpCodes.Ret) });

            // A body without the expected pattern keeps both of its instructions, and exactly one
            // error is logged naming the method and the hook number.
            Assert.Equal(2, body.Body.Instructions.Count);
            Assert.Equal(errors + 1, Log.Count(e => e.Level == BepInEx.Logging.LogLevel.Error));
            Assert.Equal("TakeDamageProcess Hook 1 failed!", Log.Last().Data);
        }

        [Fact]
        public void AcridAndMercenaryManipulatorsInsertTheirCode()
        {
            // After DetonateAuthority's result is stored in local 0, an ldarg.0 and an ldloc are
            // expected right after it, passing the state and the blast result on; the delegate is
            // only built, not called.
            MethodDefinition leap = Manipulate(typeof(ChainableLeap), "DoImpactAuthority", "IL_FrenzyImpact", (m, b) =>
            {
                b.Local(typeof(BlastAttack.Result));
                return new[] { Op(OpCodes.Ldarg_0), Ins.Create(OpCodes.Call, m.Ref(typeof(BaseLeap), "DetonateAuthority")), Op(OpCodes.Stloc_0), Op(OpCodes.Ret) };
            });
            Assert.Equal(new[] { OpCodes.Ldarg_0, OpCodes.Ldloc }, leap.Body.Instructions.Skip(3).Take(2).Select(i => i.OpCode));
            leap.Delegate<Action<ChainableLeap, BlastAttack.Result>>();

            // Two locals are declared so stloc_0 and stloc_1 land in the HurtBox and Evis slots;
            // the inserted ldarg.0, ldloc and call are expected after the five pattern
            // instructions, just before ret.
            MethodDefinition evis = Manipulate(typeof(EvisDash), "FixedUpdate", "IL_EvisDashUpdate", (m, b) =>
            {
                b.Local(typeof(HurtBox));
                b.Local(typeof(Evis));
                return new[] { Op(OpCodes.Ldelem_Ref), Ins.Create(OpCodes.Callvirt, m.Ref(typeof(Component), "GetComponent")), Op(OpCodes.Stloc_0),
                    Ins.Create(OpCodes.Newobj, m.Ref(typeof(Evis), ".ctor")), Op(OpCodes.Stloc_1), Op(OpCodes.Ret) };
            });
            Assert.Equal(new[] { OpCodes.Ldarg_0, OpCodes.Ldloc, OpCodes.Call }, evis.Body.Instructions.Skip(5).Take(3).Select(i => i.OpCode));

            Ins next = Op(OpCodes.Ret);
            MethodDefinition expose = Manipulate(typeof(HealthComponent), "TakeDamageProcess", "IL_ProcessExpose", (m, b) => new[]
            {
                Ins.Create(OpCodes.Ldsfld, m.Field(typeof(RoR2Content.BodyPrefabs), "MercBody")), Ins.Create(OpCodes.Ldfld, m.Field(typeof(CharacterBody), "bodyIndex")),
                Ins.Create(OpCodes.Bne_Un, next), Op(OpCodes.Nop), next
            });
            // An unconditional br to next is expected right after the Merc body-index comparison,
            // so the instruction that followed that comparison no longer runs.
            Assert.Equal(OpCodes.Br, expose.Body.Instructions[3].OpCode);
            Assert.Same(next, expose.Body.Instructions[3].Operand);
        }

        [Fact]
        public void SeekerManipulatorsRaiseMeditateHealingAndAddTheSavingGraceRevive()
        {
            MethodDefinition meditate = Manipulate(typeof(Meditate), "Update", "IL_MeditateUpdate", (m, b) => new[]
            {
                Op(OpCodes.Ldarg_0), Ins.Create(OpCodes.Ldc_R4, 0.04f), Op(OpCodes.Ldc_I4_1), Op(OpCodes.Add), Op(OpCodes.Conv_I1),
                Ins.Create(OpCodes.Callvirt, m.Ref(typeof(SeekerController), "CallRpcSetPedalsValue")), Op(OpCodes.Ret)
            });
            // The constant at index 1 is rewritten from 0.04 to 0.15, and an ldarg.0 and a call
            // are inserted after it, ahead of the original ldc.i4.1.
            Assert.Equal(OpCodes.Ldarg_0, meditate.Body.Instructions[0].OpCode);
            Assert.Equal(0.15f, meditate.Body.Instructions[1].Operand);
            Assert.Equal(new[] { OpCodes.Ldarg_0, OpCodes.Call, OpCodes.Ldc_I4_1 }, meditate.Body.Instructions.Skip(2).Take(3).Select(i => i.OpCode));

            Ins after = Op(OpCodes.Ret);
            MethodDefinition revive = Manipulate(typeof(CharacterMaster), "TryReviveOnBodyDeath", "IL_SeekerTryRevive", (m, b) =>
            {
                b.Local(typeof(bool));
                return new[]
                {
                    Op(OpCodes.Ldc_I4_0), Op(OpCodes.Stloc_0), Op(OpCodes.Ldarg_1), Ins.Create(OpCodes.Ldsfld, m.Field(typeof(DLC2Content.Buffs), "ExtraLifeBuff")), Op(OpCodes.Pop), Op(OpCodes.Pop),
                    Ins.Create(OpCodes.Call, m.Ref(typeof(MonoBehaviour), "Invoke")), Op(OpCodes.Ldc_I4_1), Op(OpCodes.Stloc_0), Ins.Create(OpCodes.Br, after), after
                };
            });
            // After the local is cleared, the master, the body and the local are passed to an
            // inserted call whose result is stored, reloaded and tested, and brtrue at index 8
            // jumps to after, past the original buff check.
            Assert.Equal(new[] { OpCodes.Ldarg_0, OpCodes.Ldarg_1, OpCodes.Ldloc, OpCodes.Call, OpCodes.Stloc, OpCodes.Ldloc, OpCodes.Brtrue, OpCodes.Ldarg_1 },
                revive.Body.Instructions.Skip(2).Take(8).Select(i => i.OpCode));
            Assert.Same(after, revive.Body.Instructions[8].Operand);

            // The Seeker body gets its own CharacterMaster so the compiled decision can run on
            // real objects; it answers false until SeekerReviveBuff is added.
            CharacterBody seeker = Spawn(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC2_Seeker.SeekerBody_prefab);
            var master = seeker.gameObject.AddComponent<CharacterMaster>();
            master.body = seeker;
            var decide = revive.Delegate<Func<CharacterMaster, CharacterBody, bool, bool>>();
            Assert.False(decide(master, seeker, false));
            seeker.AddBuff(BuffDefs.SeekerReviveBuff);
            Assert.True(decide(master, seeker, false));
        }

        [Fact]
        public void VoidFiendManipulatorsRewriteItsCorruptionBeamsAndDisks()
        {
            MethodDefinition vfx = Manipulate(typeof(CharacterBody), "UpdateAllTemporaryVisualEffects", "IL_UpdateVFX", (m, b) =>
            {
                b.Local(typeof(float));
                return new[]
                {
                    Op(OpCodes.Ldarg_0), Op(OpCodes.Ldarg_0), Ins.Create(OpCodes.Ldflda, m.Field(typeof(CharacterBody), "bearVoidTempEffectInstance")),
                    Ins.Create(OpCodes.Ldsfld, m.Field(typeof(CharacterBody.AssetReferences), "bearVoidTempEffectPrefab")), Op(OpCodes.Ldloc_0), Op(OpCodes.Ldarg_0),
                    Ins.Create(OpCodes.Ldsfld, m.Field(typeof(DLC1Content.Buffs), "BearVoidReady")), Ins.Create(OpCodes.Call, m.Ref(typeof(CharacterBody), "HasUnmanagedBuff")),
                    Ins.Create(OpCodes.Ldstr, ""), Ins.Create(OpCodes.Call, m.Ref(typeof(CharacterBody), "UpdateSingleTemporaryVisualEffect")), Op(OpCodes.Ret)
                };
            });
            // The rewrite puts ldarg.0, ldloc and call at the start, then a br to the final ret,
            // so the original bear-void effect update never runs.
            Assert.Equal(new[] { OpCodes.Ldarg_0, OpCodes.Ldloc, OpCodes.Call, OpCodes.Br }, vfx.Body.Instructions.Take(4).Select(i => i.OpCode));
            Assert.Same(vfx.Body.Instructions.Last(), vfx.Body.Instructions[3].Operand);
            CharacterBody fiend = Spawn(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC1_VoidSurvivor.VoidSurvivorBody_prefab);
            // Because the original update is jumped over, the effect instance can only come from
            // the inserted call reacting to TrespassShieldBuff.
            fiend.AddBuff(BuffDefs.TrespassShieldBuff);
            vfx.Delegate<Action<CharacterBody, float>>()(fiend, 1f);
            Assert.NotNull(fiend.bearVoidTempEffectInstance);

            MethodDefinition stats = Manipulate(typeof(CharacterBody), "RecalculateStats", "IL_RecalcStats", (m, b) =>
            {
                Ins hundred = Ins.Create(OpCodes.Ldc_R4, 100f), after = Op(OpCodes.Ret);
                return new[]
                {
                    Ins.Create(OpCodes.Ldsfld, m.Field(typeof(DLC1Content.Buffs), "VoidSurvivorCorruptMode")), Ins.Create(OpCodes.Call, m.Ref(typeof(CharacterBody), "HasUnmanagedBuff")),
                    Ins.Create(OpCodes.Brtrue, hundred), Ins.Create(OpCodes.Ldc_R4, 0f), Ins.Create(OpCodes.Br, after), hundred, after
                };
            });
            // The instruction count is unchanged: the 100 loaded in corrupt mode becomes 50 at
            // index 5, and the 0 on the other branch stays at index 3.
            Assert.Equal(50f, stats.Body.Instructions[5].Operand);
            Assert.Equal(0f, stats.Body.Instructions[3].Operand);

            MethodDefinition beam = Manipulate(typeof(FireHandBeam), "OnEnter", "IL_HandBeamEnter", (m, b) => new[] { Ins.Create(OpCodes.Stfld, m.Field(typeof(BulletAttack), "damageType")), Op(OpCodes.Ret) });
            // Run on a bullet that starts as IgniteOnHit, the inserted code is expected to reset
            // the type to Generic, add viendSuffocation and set the stopper mask to interactables.
            Assert.Equal(OpCodes.Dup, beam.Body.Instructions[1].OpCode);
            var bullet = new BulletAttack { damageType = DamageType.IgniteOnHit };
            beam.Delegate<Action<BulletAttack>>()(bullet);
            Assert.Equal(DamageType.Generic, bullet.damageType.damageType);
            Assert.True(DamageAPI.HasModdedDamageType(bullet, DamageTypes.viendSuffocation));
            Assert.Equal(LayerIndex.CommonMasks.interactable.value, bullet.stopperMask.value);

            MethodDefinition corrupt = Manipulate(typeof(FireCorruptHandBeam), "FireBullet", "IL_CorruptBeamFire", (m, b) => new[] { Ins.Create(OpCodes.Stfld, m.Field(typeof(BulletAttack), "damage")), Op(OpCodes.Ret) });
            // A dup, ldarg.0 and call are inserted right after the damage stfld, giving the added
            // code both the bullet and the firing state.
            Assert.Equal(new[] { OpCodes.Dup, OpCodes.Ldarg_0, OpCodes.Call }, corrupt.Body.Instructions.Skip(1).Take(3).Select(i => i.OpCode));
            // OnInventoryChanged is expected to zero a void item count set beforehand, which
            // leaves corruption as the only input to the next step.
            var controller = fiend.gameObject.AddComponent<VoidSurvivorController>();
            controller.voidItemCount = 3;
            controller.OnInventoryChanged();
            Assert.Equal(0, controller.voidItemCount);
            controller.corruption = 50f;
            // With tickRate 5 and attack speed 2, one fire is expected to take corruption from 50
            // to 49.6 and give the bullet a 60-unit range with buckshot falloff.
            var state = Enter(fiend, new FireCorruptHandBeam { tickRate = 5f });
            state.attackSpeedStat = 2f;
            corrupt.Delegate<Action<BulletAttack, FireCorruptHandBeam>>()(bullet, state);
            Assert.Equal(49.6f, controller.corruption, 3);
            Assert.Equal(60f, bullet.maxDistance);
            Assert.Equal(BulletAttack.FalloffModel.Buckshot, bullet.falloffModel);

            MethodDefinition disk = Manipulate(typeof(FireCorruptDisks), "FireProjectiles", "IL_FireDisk", (m, b) =>
            {
                // Ldloca needs a declared local, so the FireProjectileInfo variable is created
                // before the instructions that refer to it.
                VariableDefinition info = b.Local(typeof(FireProjectileInfo));
                return new[]
                {
                    Ins.Create(OpCodes.Ldloca, info), Ins.Create(OpCodes.Ldsfld, m.Field(typeof(CharacterBody.AssetReferences), "bearVoidTempEffectPrefab")),
                    Ins.Create(OpCodes.Newobj, m.Ref(typeof(DamageInfo), ".ctor")), Ins.Create(OpCodes.Stfld, m.Field(typeof(FireProjectileInfo), "damageTypeOverride")), Op(OpCodes.Ret)
                };
            });
            // An ldloca inserted at index 4, before ret, reloads the info so the added code can
            // set damageTypeOverride; since the struct is changed in place, the delegate takes it
            // by ref through VoidFiendChanges.RefAction.
            Assert.Equal(OpCodes.Ldloca, disk.Body.Instructions[4].OpCode);
            var fired = new FireProjectileInfo();
            disk.Delegate<VoidFiendChanges.RefAction<FireProjectileInfo>>()(ref fired);
            Assert.Equal(DamageSource.Secondary, fired.damageTypeOverride.Value.damageSource);
            Assert.True(DamageAPI.HasModdedDamageType(fired.damageTypeOverride.Value, DamageTypes.viendFloodSuffocation));
        }
    }
}
