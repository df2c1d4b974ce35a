/*
 * Initialize creates the shared buffs first, then builds and initializes each survivor's change
 * class whose Enable config entry is true. Last, it installs an IL hook on
 * HealthComponent.TakeDamageProcess. Configs.SetupConfig must already have run, because Initialize
 * reads each entry's Value. The class also holds static helpers: a stacking conversion formula, a
 * component dumper and a stat refresher for entity states.
 */
using BepInEx;
using BepInEx.Configuration;
using ValreRex.Changes;
using R2API;
using RoR2;
using System.Collections.Generic;
using UnityEngine;
using MonoMod.RuntimeDetour;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using System;
using EntityStates;
using RoR2.Skills;
using Random = UnityEngine.Random;
using RoR2.Orbs;

namespace ValreRex.Changes
{
    public partial class Main
    {
        /// <summary>
        /// Static, so every change class shares one list of each kind; a Hook kept here stays
        /// reachable for the plugin's lifetime.
        /// </summary>
        public static List<Hook> hooks = new List<Hook>();
        public static List<ILHook> ILhooks = new List<ILHook>();

        public void Initialize()
        {
            // create some buffs now
            BuffDefs.CreateBuffs();
            // Commando
            if (Configs.commandoEnable.Value)
            {
                var commando = new CommandoChanges();
                commando.Initialize();
            }
            // Huntress
            if (Configs.huntressEnable.Value)
            { 
                var huntress = new HuntressChanges();
                huntress.Initialize();   
            }
            // Bandit
            if (Configs.banditEnable.Value)
            {
                var bandit = new BanditChanges();
                bandit.Initialize();
            }
            // Artificer
            if (Configs.artiEnable.Value)
            {
                var artificer = new ArtificerChanges();
                artificer.Initialize();
            }
            // Mercenary
            if (Configs.mercEnable.Value)
            {
                var merc = new MercenaryChanges();
                merc.Initialize();
            }
            // REX
            if (Configs.rexEnable.Value)
            {
                var rex = new REXChanges();
                rex.Initialize();
            }
            // Acrid
            if (Configs.acridEnable.Value)
            {
                var acrid = new AcridChanges();
                acrid.Initialize();
            }
            // Void Fiend
            if (Configs.viendEnable.Value)
            {
                var voidFiend = new VoidFiendChanges();
                voidFiend.Initialize();
            }
            // Seeker
            if (Configs.seekerEnable.Value)
            {
                var seeker = new SeekerChanges();
                seeker.Initialize();
            }
            // False Son
            if (Configs.falseSonEnable.Value)
            {
                var fs = new FalseSonChanges();
                fs.Initialize();
            }

            // Installed after the survivor classes and with no config check, so the hook is active
            // even when the REX changes are switched off.
            IL.RoR2.HealthComponent.TakeDamageProcess += IL_PreventCurse;
        }

        public void IL_PreventCurse(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            ILLabel nextInstr = il.DefineLabel();

            // Finds the sequence that compares Run.instance.selectedDifficulty against Eclipse8
            // and branches with blt. MatchBlt overwrites nextInstr with that branch's target, so
            // the cursor ends up just inside the code reached only at Eclipse 8 or higher.
            if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdcI4(1),
                x => x.MatchBneUn(out _),
                x => x.MatchCall(typeof(Run), "get_instance"),
                x => x.MatchCallvirt(typeof(Run), "get_selectedDifficulty"),
                x => x.MatchLdcI4((int)DifficultyIndex.Eclipse8),
                x => x.MatchBlt(out nextInstr)
                ))
            {
                // Argument 1 of TakeDamageProcess is the DamageInfo, since argument 0 is the
                // HealthComponent instance.
                c.Emit(OpCodes.Ldarg, 1);
                c.EmitDelegate<Func<DamageInfo, bool>>((info)=>
                {
                    if (DamageAPI.HasModdedDamageType(info, DamageTypes.rexSelfDamage)) {
                        return true;
                    } else return false;
                });
                // When the damage carries rexSelfDamage, jump to the same target as the difficulty
                // check, which skips the Eclipse 8 code for that hit only. If the pattern is not
                // found, the method stays unpatched and only an error is logged.
                c.Emit(OpCodes.Brtrue, nextInstr);
            } else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }

        /// <summary>
        /// With b as baseFraction the result is 1 + (itemCount - 1) * b / (1 - b). For example, b =
        /// 0.25 gives 0.333 per extra item, so itemCount 4 returns 2. itemCount 1 always returns 1,
        /// and b = 1 divides by zero.
        /// </summary>
        public static float ConvertReductionIntoStackingDivision(float baseFraction, int itemCount)
        {
            float x = 1f - baseFraction;
            float x2 = (1f + x) / x - 2f;
            x2 *= itemCount - 1;
            x2 += 1f;
            return x2;
        }

        /// <summary>
        /// This overload searches the object itself and its active descendants, leaving out
        /// inactive children, and logs each component found.
        /// </summary>
        public static void DumpComponents(GameObject gameObject)
        {
            var c = gameObject.GetComponentsInChildren(typeof(Component));

            foreach (Component cp in c) { Log.Message(cp); }
        }

        /// <summary>
        /// Copies the body's current attack speed, damage, crit and move speed into the state's
        /// cached stat fields. With no characterBody, the fields keep their previous values.
        /// </summary>
        public static void OrigOnEnter(BaseState self)
        {
            if (self.characterBody)
            {
                self.attackSpeedStat = self.characterBody.attackSpeed;
                self.damageStat = self.characterBody.damage;
                self.critStat = self.characterBody.crit;
                self.moveSpeedStat = self.characterBody.moveSpeed;
            }
        }
    }
}
