/*
 * Reserves seven modded damage types through R2API's DamageAPI as static fields when the class is
 * first touched. Code tags a DamageInfo with one of them and tests for it with
 * HasModdedDamageType, as Main's curse hook does for rexSelfDamage.
 */
using R2API;

namespace ValreRex.Changes
{
    public static class DamageTypes
    {
        public static DamageAPI.ModdedDamageType fsLaserRechargeProc = DamageAPI.ReserveDamageType();
        public static DamageAPI.ModdedDamageType rexSelfDamage = DamageAPI.ReserveDamageType();
        public static DamageAPI.ModdedDamageType mercIgnoreExpose = DamageAPI.ReserveDamageType();
        public static DamageAPI.ModdedDamageType viendSuffocation = DamageAPI.ReserveDamageType();
        public static DamageAPI.ModdedDamageType viendFloodSuffocation = DamageAPI.ReserveDamageType();
        public static DamageAPI.ModdedDamageType freeze1s = DamageAPI.ReserveDamageType();
        public static DamageAPI.ModdedDamageType freeze3s = DamageAPI.ReserveDamageType();
    }
}
