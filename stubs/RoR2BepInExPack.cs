// Stand-in for RoR2BepInExPack's asset keys: one class per game folder, one constant per asset,
// each the Addressables key of that asset.
namespace RoR2BepInExPack.GameAssetPathsBetter
{
    /// <summary>
    /// Holds only a handful of the keys the real pack defines for this folder, which lists every
    /// asset in it.
    /// </summary>
    public static class RoR2_Base_Bandit2
    {
        public const string Bandit2Blast_asset = "RoR2/Base/Bandit2/Bandit2Blast.asset";
        public const string Bandit2Body_prefab = "RoR2/Base/Bandit2/Bandit2Body.prefab";
        public const string Bandit2SerratedShivs_asset = "RoR2/Base/Bandit2/Bandit2SerratedShivs.asset";
        public const string ResetRevolver_asset = "RoR2/Base/Bandit2/ResetRevolver.asset";
        public const string SkullRevolver_asset = "RoR2/Base/Bandit2/SkullRevolver.asset";
        public const string SlashBlade_asset = "RoR2/Base/Bandit2/SlashBlade.asset";
    }

    public static class RoR2_Base_Commando
    {
        public const string CommandoBody_prefab = "RoR2/Base/Commando/CommandoBody.prefab";
        public const string CommandoGrenadeProjectile_prefab = "RoR2/Base/Commando/CommandoGrenadeProjectile.prefab";
        public const string CommandoSabotage_asset = "RoR2/Base/Commando/CommandoSabotage.asset";
        public const string ThrowGrenade_asset = "RoR2/Base/Commando/ThrowGrenade.asset";
    }

    public static class RoR2_Base_Common
    {
        public const string texBuffGenericShield_tif = "RoR2/Base/Common/texBuffGenericShield.tif";
        public const string texBuffVoidFog_tif = "RoR2/Base/Common/texBuffVoidFog.tif";
        public const string texMovespeedBuffIcon_tif = "RoR2/Base/Common/texMovespeedBuffIcon.tif";
    }

    public static class RoR2_Base_Croco
    {
        public const string CrocoBody_prefab = "RoR2/Base/Croco/CrocoBody.prefab";
        public const string CrocoBreathProjectile_prefab = "RoR2/Base/Croco/CrocoBreathProjectile.prefab";
        public const string CrocoSlash_asset = "RoR2/Base/Croco/CrocoSlash.asset";
    }

    public static class RoR2_Base_Huntress
    {
        public const string HuntressArrowRain_prefab = "RoR2/Base/Huntress/HuntressArrowRain.prefab";
        public const string HuntressBody_prefab = "RoR2/Base/Huntress/HuntressBody.prefab";
        public const string ThrowCyclone_Kick_asset = "RoR2/Base/Huntress/ThrowCyclone_Kick.asset";
    }

    public static class RoR2_Base_Mage
    {
        public const string MageBodyFireEarthShards_asset = "RoR2/Base/Mage/MageBodyFireEarthShards.asset";
        public const string MageBodyFlamethrower_asset = "RoR2/Base/Mage/MageBodyFlamethrower.asset";
        public const string MageBody_prefab = "RoR2/Base/Mage/MageBody.prefab";
        public const string MageFireboltBasic_prefab = "RoR2/Base/Mage/MageFireboltBasic.prefab";
        public const string MageLightningboltBasic_prefab = "RoR2/Base/Mage/MageLightningboltBasic.prefab";
        public const string MuzzleflashMageFire_prefab = "RoR2/Base/Mage/MuzzleflashMageFire.prefab";
        public const string Skills_Mage_TectonicBlast_asset = "RoR2/Base/Mage/Skills_Mage_TectonicBlast.asset";
    }

    public static class RoR2_Base_Merc
    {
        public const string MercBodyAssaulter_asset = "RoR2/Base/Merc/MercBodyAssaulter.asset";
        public const string MercBodyWhirlwind_asset = "RoR2/Base/Merc/MercBodyWhirlwind.asset";
        public const string MercBody_prefab = "RoR2/Base/Merc/MercBody.prefab";
    }

    public static class RoR2_Base_Mushroom
    {
        public const string MushroomWard_prefab = "RoR2/Base/Mushroom/MushroomWard.prefab";
    }

    public static class RoR2_Base_Treebot
    {
        public const string SyringeProjectileHealing_prefab = "RoR2/Base/Treebot/SyringeProjectileHealing.prefab";
        public const string SyringeProjectile_prefab = "RoR2/Base/Treebot/SyringeProjectile.prefab";
        public const string TreebotBodyAimMortarRain_asset = "RoR2/Base/Treebot/TreebotBodyAimMortarRain.asset";
        public const string TreebotBodySonicBoom_asset = "RoR2/Base/Treebot/TreebotBodySonicBoom.asset";
        public const string TreebotBody_prefab = "RoR2/Base/Treebot/TreebotBody.prefab";
        public const string TreebotMortarRain_prefab = "RoR2/Base/Treebot/TreebotMortarRain.prefab";
    }

    public static class RoR2_DLC1_BearVoid
    {
        public const string texBuffBearVoidReady_tif = "RoR2/DLC1/BearVoid/texBuffBearVoidReady.tif";
    }

    public static class RoR2_DLC1_VoidSurvivor
    {
        public const string ChargeMegaBlaster_asset = "RoR2/DLC1/VoidSurvivor/ChargeMegaBlaster.asset";
        public const string CrushCorruption_asset = "RoR2/DLC1/VoidSurvivor/CrushCorruption.asset";
        public const string CrushHealth_asset = "RoR2/DLC1/VoidSurvivor/CrushHealth.asset";
        public const string FireCorruptBeam_asset = "RoR2/DLC1/VoidSurvivor/FireCorruptBeam.asset";
        public const string FireCorruptDisk_asset = "RoR2/DLC1/VoidSurvivor/FireCorruptDisk.asset";
        public const string FireHandBeam_asset = "RoR2/DLC1/VoidSurvivor/FireHandBeam.asset";
        public const string VoidBlinkDown_asset = "RoR2/DLC1/VoidSurvivor/VoidBlinkDown.asset";
        public const string VoidBlinkUp_asset = "RoR2/DLC1/VoidSurvivor/VoidBlinkUp.asset";
        public const string VoidSurvivorBody_prefab = "RoR2/DLC1/VoidSurvivor/VoidSurvivorBody.prefab";
    }

    public static class RoR2_DLC2_Elites_EliteBead
    {
        public const string texBuffEliteBeadIcon_png = "RoR2/DLC2/Elites/EliteBead/texBuffEliteBeadIcon.png";
    }

    public static class RoR2_DLC2_FalseSon
    {
        public const string FalseSonBody_prefab = "RoR2/DLC2/FalseSon/FalseSonBody.prefab";
        public const string FalseSonBodyLunarStakes_asset = "RoR2/DLC2/FalseSon/FalseSonBodyLunarStakes.asset";
        public const string FalseSonBodyStepOfTheBrothers_asset = "RoR2/DLC2/FalseSon/FalseSonBodyStepOfTheBrothers.asset";
        public const string FalseSonBodyMeridiansWill_asset = "RoR2/DLC2/FalseSon/FalseSonBodyMeridiansWill.asset";
        public const string FalseSonBodyLaserBurst_asset = "RoR2/DLC2/FalseSon/FalseSonBodyLaserBurst.asset";
    }

    public static class RoR2_DLC2_Seeker
    {
        public const string SeekerBodyMeditate_asset = "RoR2/DLC2/Seeker/SeekerBodyMeditate.asset";
        public const string SeekerBody_prefab = "RoR2/DLC2/Seeker/SeekerBody.prefab";
        public const string SeekerPalmBlast_asset = "RoR2/DLC2/Seeker/SeekerPalmBlast.asset";
    }

    public static class RoR2_DLC2_Seeker_RevitalizeBuff
    {
        public const string texRevitalizeBuff_tif = "RoR2/DLC2/Seeker/RevitalizeBuff/texRevitalizeBuff.tif";
    }
}

namespace RoR2BepInExPack.GameAssetPaths
{
    /// <summary>The older key list; the mod reads only GameAssetPathsBetter.</summary>
    public static class RoR2_Base_Core { }
}
