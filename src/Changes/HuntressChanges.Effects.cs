/*
 * Declares a shared static reference to a Huntress effect object on HuntressChanges.
 */
using EntityStates.Huntress;
using EntityStates.Huntress.HuntressWeapon;
using R2API;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.AddressableAssets;
using RoR2.Projectile;
using HarmonyLib;
using BepInEx;
using MonoMod.RuntimeDetour;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using ValreRex.Modules;
using RoR2.UI;

namespace ValreRex.Changes
{
    public partial class HuntressChanges
    {
        /// <summary>
        /// Being static, one reference is shared by all HuntressChanges instances, and it is null
        /// until set.
        /// </summary>
        public static GameObject scaledHuntressVFX;
    }
}
