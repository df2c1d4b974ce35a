/*
 * Reserves two mod-specific damage types once, when the class is first used.
 */
using R2API;
using RoR2;

namespace ValreRex.Modules
{
    public static class DamageTypes
    {
        public static DamageAPI.ModdedDamageType fsLaserRechargeProc = DamageAPI.ReserveDamageType();

        public static DamageAPI.ModdedDamageType rexSelfDamage = DamageAPI.ReserveDamageType();


    }
}
