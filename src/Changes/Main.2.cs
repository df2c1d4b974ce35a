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
    public class Main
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


        /// <summary>
        /// Holds the manual hooks so they stay referenced for the whole session.
        /// </summary>
        public static List<Hook> hooks = new List<Hook>();

        public static List<ILHook> ILhooks = new List<ILHook>();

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
        public void Initialize()
        {
            // Buffs are created even when every survivor is disabled, so they are always
            // registered with the content pack.
            CreateBuffs();
            if (commandoEnable.Value)
            {
                CommandoChanges commandoChanges = new CommandoChanges();
                commandoChanges.Initialize();
            }
            if (huntressEnable.Value)
            {
                HuntressChanges huntressChanges = new HuntressChanges();
                huntressChanges.Initialize();
            }
            if (banditEnable.Value)
            {
                BanditChanges banditChanges = new BanditChanges();
                banditChanges.Initialize();
            }
            if (rexEnable.Value)
            {
                REXChanges rexChanges = new REXChanges();
                rexChanges.Initialize();
            }
            if (falseSonEnable.Value)
            {
                FalseSonChanges falseSonChanges = new FalseSonChanges();
                falseSonChanges.Initialize();
            }



        }

        private void CreateBuffs()
        {
            // Only the growth buff stacks and ignores growth nectar; the other two are
            // single-instance.
            GrowthBuff = Modules.Buffs.AddNewBuff("BraleriaGrowthBuff", growthIcon, Color.yellow, true, false, false, false, true);
            LaserArmorBuff = Modules.Buffs.AddNewBuff("BraleriaFSLaserArmorBuff", armorIcon, Color.yellow, false, false, false, false, false);
            BlinkSpeedBuff = Modules.Buffs.AddNewBuff("BraleriaFSBlinkSpeedBuff", speedIcon, Color.white, false, false, false, false, false);
        }

        /// <summary>
        /// Returns the multiplier for itemCount stacks: 1 at one stack, rising linearly. With
        /// baseFraction 0.5 the offset is 0.5, giving a base of 3 - 2 = 1, so two stacks give 2 and
        /// three give 3.
        /// </summary>
        public static float ConvertReductionIntoStackingDivision(float baseFraction, int itemCount)
        {
            float baseRatioOffset = (1f - baseFraction);
            // A baseFraction of 1 makes the offset zero and divides by zero.
            float baseMult = ((1 + baseRatioOffset) / baseRatioOffset) - 2;

            baseMult *= (itemCount - 1);
            baseMult += 1;

            return baseMult;
        }

        public static void DumpComponents(GameObject gameObject)
        {
            foreach (Component component in gameObject.GetComponentsInChildren(typeof(Component)))
            {
                Log.Message(component);
            }
        }
    }
}
