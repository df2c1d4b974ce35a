// Stand-in for the hook helpers MMHOOK generates: On.* events add a hook to the method's chain
// (MonoMod.RuntimeDetour.HookEndpoint), IL.* events keep the manipulator for the method (ILHook.For).
using MonoMod.Cil;
using MonoMod.RuntimeDetour;

namespace On.EntityStates.Bandit2.Weapon
{
    /// <summary>
    /// Events exist here only for these few methods. The generated MMHOOK assemblies give an On and
    /// an IL event for every method of every game type, so hooking any other method will not
    /// compile under this stub.
    /// </summary>
    public static class Bandit2FirePrimaryBase
    {
        public delegate void orig_OnEnter(global::EntityStates.Bandit2.Weapon.Bandit2FirePrimaryBase self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Bandit2.Weapon.Bandit2FirePrimaryBase self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Bandit2.Weapon.Bandit2FirePrimaryBase), nameof(global::EntityStates.Bandit2.Weapon.Bandit2FirePrimaryBase.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Bandit2.Weapon.Bandit2FirePrimaryBase), nameof(global::EntityStates.Bandit2.Weapon.Bandit2FirePrimaryBase.OnEnter)), value);
        }
    }

    public static class Bandit2FireShiv
    {
        public delegate void orig_OnEnter(global::EntityStates.Bandit2.Weapon.Bandit2FireShiv self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Bandit2.Weapon.Bandit2FireShiv self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Bandit2.Weapon.Bandit2FireShiv), nameof(global::EntityStates.Bandit2.Weapon.Bandit2FireShiv.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Bandit2.Weapon.Bandit2FireShiv), nameof(global::EntityStates.Bandit2.Weapon.Bandit2FireShiv.OnEnter)), value);
        }

        public delegate void orig_FireShiv(global::EntityStates.Bandit2.Weapon.Bandit2FireShiv self);
        public delegate void hook_FireShiv(orig_FireShiv orig, global::EntityStates.Bandit2.Weapon.Bandit2FireShiv self);
        public static event hook_FireShiv FireShiv
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Bandit2.Weapon.Bandit2FireShiv), nameof(global::EntityStates.Bandit2.Weapon.Bandit2FireShiv.FireShiv)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Bandit2.Weapon.Bandit2FireShiv), nameof(global::EntityStates.Bandit2.Weapon.Bandit2FireShiv.FireShiv)), value);
        }
    }

    public static class BaseFireSidearmRevolverState
    {
        public delegate void orig_OnEnter(global::EntityStates.Bandit2.Weapon.BaseFireSidearmRevolverState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Bandit2.Weapon.BaseFireSidearmRevolverState self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Bandit2.Weapon.BaseFireSidearmRevolverState), nameof(global::EntityStates.Bandit2.Weapon.BaseFireSidearmRevolverState.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Bandit2.Weapon.BaseFireSidearmRevolverState), nameof(global::EntityStates.Bandit2.Weapon.BaseFireSidearmRevolverState.OnEnter)), value);
        }
    }

    public static class BaseSidearmState
    {
        public delegate global::EntityStates.InterruptPriority orig_GetMinimumInterruptPriority(global::EntityStates.Bandit2.Weapon.BaseSidearmState self);
        public delegate global::EntityStates.InterruptPriority hook_GetMinimumInterruptPriority(orig_GetMinimumInterruptPriority orig, global::EntityStates.Bandit2.Weapon.BaseSidearmState self);
        public static event hook_GetMinimumInterruptPriority GetMinimumInterruptPriority
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Bandit2.Weapon.BaseSidearmState), nameof(global::EntityStates.Bandit2.Weapon.BaseSidearmState.GetMinimumInterruptPriority)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Bandit2.Weapon.BaseSidearmState), nameof(global::EntityStates.Bandit2.Weapon.BaseSidearmState.GetMinimumInterruptPriority)), value);
        }
    }
}

namespace On.EntityStates
{
    public static class BasicMeleeAttack
    {
        public delegate void orig_OnEnter(global::EntityStates.BasicMeleeAttack self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.BasicMeleeAttack self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.BasicMeleeAttack), nameof(global::EntityStates.BasicMeleeAttack.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.BasicMeleeAttack), nameof(global::EntityStates.BasicMeleeAttack.OnEnter)), value);
        }
    }

    public static class GenericBulletBaseState
    {
        public delegate void orig_OnEnter(global::EntityStates.GenericBulletBaseState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.GenericBulletBaseState self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.GenericBulletBaseState), nameof(global::EntityStates.GenericBulletBaseState.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.GenericBulletBaseState), nameof(global::EntityStates.GenericBulletBaseState.OnEnter)), value);
        }
    }

    public static class GenericProjectileBaseState
    {
        public delegate void orig_OnEnter(global::EntityStates.GenericProjectileBaseState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.GenericProjectileBaseState self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.GenericProjectileBaseState), nameof(global::EntityStates.GenericProjectileBaseState.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.GenericProjectileBaseState), nameof(global::EntityStates.GenericProjectileBaseState.OnEnter)), value);
        }
    }
}

namespace On.EntityStates.Commando.CommandoWeapon
{
    public static class ThrowGrenade
    {
        public delegate void orig_ModifyProjectileInfo(global::EntityStates.Commando.CommandoWeapon.ThrowGrenade self, ref global::RoR2.Projectile.FireProjectileInfo fireProjectileInfo);
        public delegate void hook_ModifyProjectileInfo(orig_ModifyProjectileInfo orig, global::EntityStates.Commando.CommandoWeapon.ThrowGrenade self, ref global::RoR2.Projectile.FireProjectileInfo fireProjectileInfo);
        public static event hook_ModifyProjectileInfo ModifyProjectileInfo
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Commando.CommandoWeapon.ThrowGrenade), nameof(global::EntityStates.Commando.CommandoWeapon.ThrowGrenade.ModifyProjectileInfo)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Commando.CommandoWeapon.ThrowGrenade), nameof(global::EntityStates.Commando.CommandoWeapon.ThrowGrenade.ModifyProjectileInfo)), value);
        }
    }
}

namespace On.EntityStates.Commando
{
    public static class DodgeState
    {
        public delegate void orig_OnEnter(global::EntityStates.Commando.DodgeState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Commando.DodgeState self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Commando.DodgeState), nameof(global::EntityStates.Commando.DodgeState.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Commando.DodgeState), nameof(global::EntityStates.Commando.DodgeState.OnEnter)), value);
        }
    }

    public static class SlideState
    {
        public delegate void orig_OnEnter(global::EntityStates.Commando.SlideState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Commando.SlideState self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Commando.SlideState), nameof(global::EntityStates.Commando.SlideState.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Commando.SlideState), nameof(global::EntityStates.Commando.SlideState.OnEnter)), value);
        }
    }
}

namespace On.EntityStates.Croco
{
    public static class BaseLeap
    {
        public delegate void orig_OnEnter(global::EntityStates.Croco.BaseLeap self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Croco.BaseLeap self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Croco.BaseLeap), nameof(global::EntityStates.Croco.BaseLeap.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Croco.BaseLeap), nameof(global::EntityStates.Croco.BaseLeap.OnEnter)), value);
        }
    }

    public static class Bite
    {
        public delegate void orig_OnEnter(global::EntityStates.Croco.Bite self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Croco.Bite self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Croco.Bite), nameof(global::EntityStates.Croco.Bite.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Croco.Bite), nameof(global::EntityStates.Croco.Bite.OnEnter)), value);
        }
    }

    public static class Slash
    {
        public delegate void orig_OnEnter(global::EntityStates.Croco.Slash self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Croco.Slash self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Croco.Slash), nameof(global::EntityStates.Croco.Slash.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Croco.Slash), nameof(global::EntityStates.Croco.Slash.OnEnter)), value);
        }
    }
}

namespace On.EntityStates.Huntress
{
    public static class ArrowRain
    {
        public delegate void orig_OnEnter(global::EntityStates.Huntress.ArrowRain self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Huntress.ArrowRain self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Huntress.ArrowRain), nameof(global::EntityStates.Huntress.ArrowRain.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Huntress.ArrowRain), nameof(global::EntityStates.Huntress.ArrowRain.OnEnter)), value);
        }
    }

    public static class BlinkState
    {
        public delegate void orig_OnExit(global::EntityStates.Huntress.BlinkState self);
        public delegate void hook_OnExit(orig_OnExit orig, global::EntityStates.Huntress.BlinkState self);
        public static event hook_OnExit OnExit
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Huntress.BlinkState), nameof(global::EntityStates.Huntress.BlinkState.OnExit)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Huntress.BlinkState), nameof(global::EntityStates.Huntress.BlinkState.OnExit)), value);
        }
    }
}

namespace On.EntityStates.Huntress.HuntressWeapon
{
    public static class FireSeekingArrow
    {
        public delegate void orig_OnEnter(global::EntityStates.Huntress.HuntressWeapon.FireSeekingArrow self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Huntress.HuntressWeapon.FireSeekingArrow self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Huntress.HuntressWeapon.FireSeekingArrow), nameof(global::EntityStates.Huntress.HuntressWeapon.FireSeekingArrow.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Huntress.HuntressWeapon.FireSeekingArrow), nameof(global::EntityStates.Huntress.HuntressWeapon.FireSeekingArrow.OnEnter)), value);
        }
    }
}

namespace On.EntityStates.Merc
{
    public static class FocusedAssaultDash
    {
        public delegate void orig_OnEnter(global::EntityStates.Merc.FocusedAssaultDash self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Merc.FocusedAssaultDash self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Merc.FocusedAssaultDash), nameof(global::EntityStates.Merc.FocusedAssaultDash.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Merc.FocusedAssaultDash), nameof(global::EntityStates.Merc.FocusedAssaultDash.OnEnter)), value);
        }
    }

    public static class WhirlwindBase
    {
        public delegate void orig_FixedUpdate(global::EntityStates.Merc.WhirlwindBase self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::EntityStates.Merc.WhirlwindBase self);
        public static event hook_FixedUpdate FixedUpdate
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Merc.WhirlwindBase), nameof(global::EntityStates.Merc.WhirlwindBase.FixedUpdate)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Merc.WhirlwindBase), nameof(global::EntityStates.Merc.WhirlwindBase.FixedUpdate)), value);
        }

        public delegate void orig_OnEnter(global::EntityStates.Merc.WhirlwindBase self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Merc.WhirlwindBase self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Merc.WhirlwindBase), nameof(global::EntityStates.Merc.WhirlwindBase.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Merc.WhirlwindBase), nameof(global::EntityStates.Merc.WhirlwindBase.OnEnter)), value);
        }
    }
}

namespace On.EntityStates.Treebot
{
    public static class TreebotFireFruitSeed
    {
        public delegate void orig_OnEnter(global::EntityStates.Treebot.TreebotFireFruitSeed self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Treebot.TreebotFireFruitSeed self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Treebot.TreebotFireFruitSeed), nameof(global::EntityStates.Treebot.TreebotFireFruitSeed.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Treebot.TreebotFireFruitSeed), nameof(global::EntityStates.Treebot.TreebotFireFruitSeed.OnEnter)), value);
        }
    }
}

namespace On.EntityStates.Treebot.Weapon
{
    public static class AimMortar2
    {
        public delegate void orig_OnProjectileFiredLocal(global::EntityStates.Treebot.Weapon.AimMortar2 self);
        public delegate void hook_OnProjectileFiredLocal(orig_OnProjectileFiredLocal orig, global::EntityStates.Treebot.Weapon.AimMortar2 self);
        public static event hook_OnProjectileFiredLocal OnProjectileFiredLocal
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.Treebot.Weapon.AimMortar2), nameof(global::EntityStates.Treebot.Weapon.AimMortar2.OnProjectileFiredLocal)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.Treebot.Weapon.AimMortar2), nameof(global::EntityStates.Treebot.Weapon.AimMortar2.OnProjectileFiredLocal)), value);
        }
    }
}

namespace On.EntityStates.VoidSurvivor
{
    public static class CorruptionTransitionBase
    {
        public delegate void orig_OnEnter(global::EntityStates.VoidSurvivor.CorruptionTransitionBase self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.VoidSurvivor.CorruptionTransitionBase self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.CorruptionTransitionBase), nameof(global::EntityStates.VoidSurvivor.CorruptionTransitionBase.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.CorruptionTransitionBase), nameof(global::EntityStates.VoidSurvivor.CorruptionTransitionBase.OnEnter)), value);
        }
    }

    public static class VoidBlinkBase
    {
        public delegate global::UnityEngine.Vector3 orig_GetVelocity(global::EntityStates.VoidSurvivor.VoidBlinkBase self);
        public delegate global::UnityEngine.Vector3 hook_GetVelocity(orig_GetVelocity orig, global::EntityStates.VoidSurvivor.VoidBlinkBase self);
        public static event hook_GetVelocity GetVelocity
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.VoidBlinkBase), nameof(global::EntityStates.VoidSurvivor.VoidBlinkBase.GetVelocity)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.VoidBlinkBase), nameof(global::EntityStates.VoidSurvivor.VoidBlinkBase.GetVelocity)), value);
        }

        public delegate void orig_OnEnter(global::EntityStates.VoidSurvivor.VoidBlinkBase self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.VoidSurvivor.VoidBlinkBase self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.VoidBlinkBase), nameof(global::EntityStates.VoidSurvivor.VoidBlinkBase.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.VoidBlinkBase), nameof(global::EntityStates.VoidSurvivor.VoidBlinkBase.OnEnter)), value);
        }

        public delegate void orig_OnExit(global::EntityStates.VoidSurvivor.VoidBlinkBase self);
        public delegate void hook_OnExit(orig_OnExit orig, global::EntityStates.VoidSurvivor.VoidBlinkBase self);
        public static event hook_OnExit OnExit
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.VoidBlinkBase), nameof(global::EntityStates.VoidSurvivor.VoidBlinkBase.OnExit)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.VoidBlinkBase), nameof(global::EntityStates.VoidSurvivor.VoidBlinkBase.OnExit)), value);
        }
    }
}

namespace On.EntityStates.VoidSurvivor.Weapon
{
    public static class ChargeCrushBase
    {
        public delegate void orig_OnEnter(global::EntityStates.VoidSurvivor.Weapon.ChargeCrushBase self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.VoidSurvivor.Weapon.ChargeCrushBase self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.ChargeCrushBase), nameof(global::EntityStates.VoidSurvivor.Weapon.ChargeCrushBase.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.ChargeCrushBase), nameof(global::EntityStates.VoidSurvivor.Weapon.ChargeCrushBase.OnEnter)), value);
        }
    }

    public static class ChargeMegaBlaster
    {
        public delegate void orig_FixedUpdate(global::EntityStates.VoidSurvivor.Weapon.ChargeMegaBlaster self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::EntityStates.VoidSurvivor.Weapon.ChargeMegaBlaster self);
        public static event hook_FixedUpdate FixedUpdate
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.ChargeMegaBlaster), nameof(global::EntityStates.VoidSurvivor.Weapon.ChargeMegaBlaster.FixedUpdate)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.ChargeMegaBlaster), nameof(global::EntityStates.VoidSurvivor.Weapon.ChargeMegaBlaster.FixedUpdate)), value);
        }
    }

    public static class CrushBase
    {
        public delegate void orig_OnEnter(global::EntityStates.VoidSurvivor.Weapon.CrushBase self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.VoidSurvivor.Weapon.CrushBase self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.CrushBase), nameof(global::EntityStates.VoidSurvivor.Weapon.CrushBase.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.CrushBase), nameof(global::EntityStates.VoidSurvivor.Weapon.CrushBase.OnEnter)), value);
        }
    }

    public static class FireCorruptDisks
    {
        public delegate void orig_OnEnter(global::EntityStates.VoidSurvivor.Weapon.FireCorruptDisks self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.VoidSurvivor.Weapon.FireCorruptDisks self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptDisks), nameof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptDisks.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptDisks), nameof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptDisks.OnEnter)), value);
        }
    }

    public static class FireHandBeam
    {
        public delegate void orig_OnEnter(global::EntityStates.VoidSurvivor.Weapon.FireHandBeam self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.VoidSurvivor.Weapon.FireHandBeam self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireHandBeam), nameof(global::EntityStates.VoidSurvivor.Weapon.FireHandBeam.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireHandBeam), nameof(global::EntityStates.VoidSurvivor.Weapon.FireHandBeam.OnEnter)), value);
        }
    }

    public static class FireMegaBlasterBase
    {
        public delegate void orig_OnEnter(global::EntityStates.VoidSurvivor.Weapon.FireMegaBlasterBase self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.VoidSurvivor.Weapon.FireMegaBlasterBase self);
        public static event hook_OnEnter OnEnter
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireMegaBlasterBase), nameof(global::EntityStates.VoidSurvivor.Weapon.FireMegaBlasterBase.OnEnter)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireMegaBlasterBase), nameof(global::EntityStates.VoidSurvivor.Weapon.FireMegaBlasterBase.OnEnter)), value);
        }
    }

    public static class ReadyMegaBlaster
    {
        public delegate void orig_FixedUpdate(global::EntityStates.VoidSurvivor.Weapon.ReadyMegaBlaster self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::EntityStates.VoidSurvivor.Weapon.ReadyMegaBlaster self);
        public static event hook_FixedUpdate FixedUpdate
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.ReadyMegaBlaster), nameof(global::EntityStates.VoidSurvivor.Weapon.ReadyMegaBlaster.FixedUpdate)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.ReadyMegaBlaster), nameof(global::EntityStates.VoidSurvivor.Weapon.ReadyMegaBlaster.FixedUpdate)), value);
        }
    }
}

namespace On.RoR2
{
    public static class HealthComponent
    {
        public delegate void orig_TakeDamageProcess(global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);
        public delegate void hook_TakeDamageProcess(orig_TakeDamageProcess orig, global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);
        public static event hook_TakeDamageProcess TakeDamageProcess
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::RoR2.HealthComponent), nameof(global::RoR2.HealthComponent.TakeDamageProcess)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::RoR2.HealthComponent), nameof(global::RoR2.HealthComponent.TakeDamageProcess)), value);
        }
    }

    public static class VoidSurvivorController
    {
        public delegate void orig_OnEnable(global::RoR2.VoidSurvivorController self);
        public delegate void hook_OnEnable(orig_OnEnable orig, global::RoR2.VoidSurvivorController self);
        public static event hook_OnEnable OnEnable
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::RoR2.VoidSurvivorController), nameof(global::RoR2.VoidSurvivorController.OnEnable)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::RoR2.VoidSurvivorController), nameof(global::RoR2.VoidSurvivorController.OnEnable)), value);
        }

        public delegate void orig_OnInventoryChanged(global::RoR2.VoidSurvivorController self);
        public delegate void hook_OnInventoryChanged(orig_OnInventoryChanged orig, global::RoR2.VoidSurvivorController self);
        public static event hook_OnInventoryChanged OnInventoryChanged
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::RoR2.VoidSurvivorController), nameof(global::RoR2.VoidSurvivorController.OnInventoryChanged)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::RoR2.VoidSurvivorController), nameof(global::RoR2.VoidSurvivorController.OnInventoryChanged)), value);
        }
    }
}

namespace On.RoR2.Orbs
{
    public static class DelayedHitOrb
    {
        public delegate void orig_OnArrival(global::RoR2.Orbs.DelayedHitOrb self);
        public delegate void hook_OnArrival(orig_OnArrival orig, global::RoR2.Orbs.DelayedHitOrb self);
        public static event hook_OnArrival OnArrival
        {
            add => HookEndpoint.Add(HookEndpoint.Method(typeof(global::RoR2.Orbs.DelayedHitOrb), nameof(global::RoR2.Orbs.DelayedHitOrb.OnArrival)), value);
            remove => HookEndpoint.Remove(HookEndpoint.Method(typeof(global::RoR2.Orbs.DelayedHitOrb), nameof(global::RoR2.Orbs.DelayedHitOrb.OnArrival)), value);
        }
    }
}

namespace IL.EntityStates.Croco
{
    public static class ChainableLeap
    {
        public static event ILContext.Manipulator DoImpactAuthority
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::EntityStates.Croco.ChainableLeap), nameof(global::EntityStates.Croco.ChainableLeap.DoImpactAuthority)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::EntityStates.Croco.ChainableLeap), nameof(global::EntityStates.Croco.ChainableLeap.DoImpactAuthority)), value);
        }
    }
}

namespace IL.EntityStates
{
    public static class FireFlower2
    {
        public static event ILContext.Manipulator OnEnter
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::EntityStates.FireFlower2), nameof(global::EntityStates.FireFlower2.OnEnter)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::EntityStates.FireFlower2), nameof(global::EntityStates.FireFlower2.OnEnter)), value);
        }
    }
}

namespace IL.EntityStates.Merc
{
    public static class EvisDash
    {
        public static event ILContext.Manipulator FixedUpdate
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::EntityStates.Merc.EvisDash), nameof(global::EntityStates.Merc.EvisDash.FixedUpdate)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::EntityStates.Merc.EvisDash), nameof(global::EntityStates.Merc.EvisDash.FixedUpdate)), value);
        }
    }
}

namespace IL.EntityStates.Treebot.Weapon
{
    public static class AimMortar2
    {
        public static event ILContext.Manipulator OnProjectileFiredLocal
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::EntityStates.Treebot.Weapon.AimMortar2), nameof(global::EntityStates.Treebot.Weapon.AimMortar2.OnProjectileFiredLocal)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::EntityStates.Treebot.Weapon.AimMortar2), nameof(global::EntityStates.Treebot.Weapon.AimMortar2.OnProjectileFiredLocal)), value);
        }
    }

    public static class FirePlantSonicBoom
    {
        public static event ILContext.Manipulator OnEnter
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::EntityStates.Treebot.Weapon.FirePlantSonicBoom), nameof(global::EntityStates.Treebot.Weapon.FirePlantSonicBoom.OnEnter)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::EntityStates.Treebot.Weapon.FirePlantSonicBoom), nameof(global::EntityStates.Treebot.Weapon.FirePlantSonicBoom.OnEnter)), value);
        }
    }
}

namespace IL.EntityStates.VoidSurvivor.Weapon
{
    public static class CrushBase
    {
        public static event ILContext.Manipulator OnEnter
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.CrushBase), nameof(global::EntityStates.VoidSurvivor.Weapon.CrushBase.OnEnter)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.CrushBase), nameof(global::EntityStates.VoidSurvivor.Weapon.CrushBase.OnEnter)), value);
        }
    }

    public static class FireCorruptDisks
    {
        public static event ILContext.Manipulator FireProjectiles
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptDisks), nameof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptDisks.FireProjectiles)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptDisks), nameof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptDisks.FireProjectiles)), value);
        }
    }

    public static class FireCorruptHandBeam
    {
        public static event ILContext.Manipulator FireBullet
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptHandBeam), nameof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptHandBeam.FireBullet)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptHandBeam), nameof(global::EntityStates.VoidSurvivor.Weapon.FireCorruptHandBeam.FireBullet)), value);
        }
    }

    public static class FireHandBeam
    {
        public static event ILContext.Manipulator OnEnter
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireHandBeam), nameof(global::EntityStates.VoidSurvivor.Weapon.FireHandBeam.OnEnter)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::EntityStates.VoidSurvivor.Weapon.FireHandBeam), nameof(global::EntityStates.VoidSurvivor.Weapon.FireHandBeam.OnEnter)), value);
        }
    }
}

namespace IL.RoR2
{
    public static class CharacterBody
    {
        public static event ILContext.Manipulator RecalculateStats
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::RoR2.CharacterBody), nameof(global::RoR2.CharacterBody.RecalculateStats)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::RoR2.CharacterBody), nameof(global::RoR2.CharacterBody.RecalculateStats)), value);
        }

        public static event ILContext.Manipulator UpdateAllTemporaryVisualEffects
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::RoR2.CharacterBody), nameof(global::RoR2.CharacterBody.UpdateAllTemporaryVisualEffects)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::RoR2.CharacterBody), nameof(global::RoR2.CharacterBody.UpdateAllTemporaryVisualEffects)), value);
        }
    }

    public static class HealthComponent
    {
        public static event ILContext.Manipulator TakeDamageProcess
        {
            add => ILHook.Add(HookEndpoint.Method(typeof(global::RoR2.HealthComponent), nameof(global::RoR2.HealthComponent.TakeDamageProcess)), value);
            remove => ILHook.Remove(HookEndpoint.Method(typeof(global::RoR2.HealthComponent), nameof(global::RoR2.HealthComponent.TakeDamageProcess)), value);
        }
    }
}
