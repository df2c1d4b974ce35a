/*
 * Holds, for this part of Main, the per-survivor on/off switches, a check for the Stormbound
 * plug-in and three buff defs. SetupConfig must run before any switch's Value is read, since the
 * properties are null until then. It binds one section per survivor under the same key, defaulting
 * to on, and a value already in the config file wins over that default. The three icons load
 * synchronously when Main's static fields first initialize, so they exist before CreateBuffs hands
 * them to Modules.Buffs.AddNewBuff.
 */
using BepInEx.Configuration;
using MonoMod.RuntimeDetour;
using R2API;
using RoR2;
using RoR2BepInExPack.GameAssetPathsBetter;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ValreRex.Changes
{
    public partial class Main
    {
        /// <summary>
        /// Checked on each access, so the answer depends on which plugins the chainloader has
        /// loaded at that moment.
        /// </summary>
        internal static bool HasStormbound { get => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.Renvirix.StormboundFalseSon"); }
        public static ConfigEntry<bool> commandoEnable { get; set; }
        public static ConfigEntry<bool> huntressEnable { get; set; }
        public static ConfigEntry<bool> banditEnable { get; set; }
        public static ConfigEntry<bool> rexEnable { get; set; }
        public static ConfigEntry<bool> falseSonEnable { get; set; }

        private static Sprite growthIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_DLC2_Elites_EliteBead.texBuffEliteBeadIcon_png).WaitForCompletion();
        private static Sprite armorIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_Common.texBuffGenericShield_tif).WaitForCompletion();
        private static Sprite speedIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_Common.texMovespeedBuffIcon_tif).WaitForCompletion();

        public static BuffDef GrowthBuff;
        public static BuffDef LaserArmorBuff;
        public static BuffDef BlinkSpeedBuff;

        public void SetupConfig(ConfigFile cfg)
        {
            commandoEnable = cfg.Bind("Commando", "Enable Changes", true, "Enables the changes to this survivor.");
            huntressEnable = cfg.Bind("Huntress", "Enable Changes", true, "Enables the changes to this survivor.");
            banditEnable = cfg.Bind("Bandit", "Enable Changes", true, "Enables the changes to this survivor.");
            rexEnable = cfg.Bind("REX", "Enable Changes", true, "Enables the changes to this survivor.");
            falseSonEnable = cfg.Bind("False Son", "Enable Changes", true, "Enables the changes to this survivor.");
        }

        /// <summary>
        /// Until this runs the three fields are null, so it must come before any code that adds or
        /// counts these buffs.
        /// </summary>
        private void CreateBuffs()
        {
            // Only the growth buff stacks and ignores growth nectar; the other two are
            // single-instance.
            GrowthBuff = Modules.Buffs.AddNewBuff("BraleriaGrowthBuff", growthIcon, Color.yellow, true, false, false, false, true);
            LaserArmorBuff = Modules.Buffs.AddNewBuff("BraleriaFSLaserArmorBuff", armorIcon, Color.yellow, false, false, false, false, false);
            BlinkSpeedBuff = Modules.Buffs.AddNewBuff("BraleriaFSBlinkSpeedBuff", speedIcon, Color.white, false, false, false, false, false);
        }
    }
}
