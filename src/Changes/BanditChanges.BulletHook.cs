/*
 * Adds to BanditChanges a handler in the On-hook shape for GenericBulletBaseState.OnEnter, which
 * only runs the original entry logic.
 */
using RoR2;
using R2API;
using RoR2.Skills;
using EntityStates.Bandit2.Weapon;
using EntityStates;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.AddressableAssets;
using RoR2.UI;
using RoR2.Networking;
using static R2API.DamageAPI;
using ValreRex.Modules;
using MonoMod.RuntimeDetour;
using MonoMod.Cil;
using Mono.Cecil.Cil;

namespace ValreRex.Changes
{
    public partial class BanditChanges
    {
        public void OnBulletEnter(On.EntityStates.GenericBulletBaseState.orig_OnEnter orig, GenericBulletBaseState self)
        {
            // Calling orig keeps the state's normal setup, with nothing added before or after it.
            orig(self);
        }
    }
}
