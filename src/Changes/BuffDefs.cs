/*
 * Loads six icon sprites from the game's addressable assets into static fields. CreateBuffs then
 * registers seven buff definitions through AddNewBuff and keeps each one in a public static field
 * for other change classes to read. Those fields stay null until CreateBuffs runs, and
 * Main.Initialize calls it before it builds any survivor change class.
 */
using UnityEngine.AddressableAssets;
using RoR2BepInExPack.GameAssetPathsBetter;
using UnityEngine;
using static ValreRex.Modules.Buffs;
using RoR2;

// Create buffs for things

namespace ValreRex.Changes
{
    public static class BuffDefs
    {
        public static BuffDef GrowthBuff;
        public static BuffDef LaserArmorBuff;
        public static BuffDef BlinkSpeedBuff;
        public static BuffDef SuffocateDebuff;
        public static BuffDef TrespassShieldBuff;
        public static BuffDef FloodGravityBuff;
        public static BuffDef SeekerReviveBuff;

        /// <summary>
        /// WaitForCompletion blocks until each sprite has loaded, and these static initializers
        /// finish before CreateBuffs first runs, so every icon is ready when the buffs are built.
        /// </summary>
        private static Sprite growthIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_DLC2_Elites_EliteBead.texBuffEliteBeadIcon_png).WaitForCompletion();
        private static Sprite armorIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_Common.texBuffGenericShield_tif).WaitForCompletion();
        private static Sprite speedIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_Common.texMovespeedBuffIcon_tif).WaitForCompletion();
        private static Sprite suffocateIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_Common.texBuffVoidFog_tif).WaitForCompletion();
        private static Sprite voidShieldIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_DLC1_BearVoid.texBuffBearVoidReady_tif).WaitForCompletion();
        private static Sprite seekerReviveIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_DLC2_Seeker_RevitalizeBuff.texRevitalizeBuff_tif).WaitForCompletion();
        
        public static void CreateBuffs()
        {
            // The name strings and the five booleans go to AddNewBuff by position, so their order
            // must match that method's parameter list.
            GrowthBuff = AddNewBuff("BraleriaGrowthBuff", growthIcon, Color.yellow, true, false, false, false, true);
            LaserArmorBuff = AddNewBuff("BraleriaFSLaserArmorBuff", armorIcon, Color.yellow, false, false, false, false, false);
            BlinkSpeedBuff = AddNewBuff("BraleriaBlinkSpeedBuff", speedIcon, Color.white, false, false, false, false, false);
            SuffocateDebuff = AddNewBuff("BraleriaSuffocateDebuff", suffocateIcon, Color.magenta, false, true, false, false, true);
            TrespassShieldBuff = AddNewBuff("BraleriaTrespassShieldBuff", voidShieldIcon, Color.magenta, false, false, false, false, false);
            // Reuses the suffocation icon and the same magenta colour, so this buff and
            // SuffocateDebuff look the same and differ only in name and flags.
            FloodGravityBuff = AddNewBuff("BraleriaFloodGravityBuff", suffocateIcon, Color.magenta, false, false, false, true ,true );
            SeekerReviveBuff = AddNewBuff("BraleriaSeekerReviveBuff", seekerReviveIcon, Color.yellow, true, false, false, false, false);
        }
    }
}
