/*
 * Gives REXChanges two pass-through OnEnter hooks and an IL edit to a difficulty check. The IL
 * edit finds an Eclipse 8 comparison and adds a second jump to its lower-difficulty branch when
 * the damage carries rexSelfDamage.
 */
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
using EntityStates;

namespace ValreRex.Changes
{
    public partial class REXChanges
    {
        /// <summary>
        /// Only forwards to the original, so projectile states enter as they would without this
        /// handler.
        /// </summary>
        public void OnProjectileEnter(On.EntityStates.GenericProjectileBaseState.orig_OnEnter orig, GenericProjectileBaseState self)
        {
            orig(self);
        }
        public void OnBulletEnter(On.EntityStates.GenericBulletBaseState.orig_OnEnter orig, GenericBulletBaseState self)
        {
            orig(self);
        }

        //Bad hp cost doesn't curse you
        public void IL_PreventCurse(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            ILLabel flatCurse = il.DefineLabel();

            // Matches ldc 1 and bne.un, then Run.instance.selectedDifficulty compared with
            // Eclipse8 by blt. After leaves the cursor just past the blt, and out flatCurse takes
            // the blt's target in place of the label defined above.
            if (c.TryGotoNext(MoveType.After,
                 x => x.MatchLdcI4(1),
                 x => x.MatchBneUn(out _),
                 x => x.MatchCall<Run>("get_instance"),
                 x => x.MatchCallvirt<Run>("get_selectedDifficulty"),
                 x => x.MatchLdcI4((int)DifficultyIndex.Eclipse8),
                 x => x.MatchBlt(out flatCurse)
                 ))
            {
                // Pushes argument 1, which the delegate reads as the DamageInfo being handled.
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
                // A true result jumps to the target the blt uses below Eclipse8, so rexSelfDamage
                // skips the code that follows on any difficulty.
                c.Emit(OpCodes.Brtrue, flatCurse);
            }
            else
            {
                // If the pattern is not found, the method stays unchanged and only an error is
                // logged.
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
    }
}
