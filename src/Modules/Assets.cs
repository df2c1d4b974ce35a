using System.IO;
using UnityEngine;
using ValreRex.Changes;

namespace ValreRex.Modules
{
    /// <summary>
    /// The mod's own asset bundle, loaded from beside the plug-in before any survivor change reads
    /// it.
    /// </summary>
    public static class Assets
    {
        public static AssetBundle mainBundle;

        internal static void LoadAssetBundle()
        {
            mainBundle = AssetBundle.LoadFromFile(Path.Combine(Path.GetDirectoryName(typeof(MainPlugin).Assembly.Location), "survivorrebalance"));

            // Volcanic Blast's effects, handed to its projectile and its charge-up.
            ArtificerChanges.volcanicBlastGhost = mainBundle.LoadAsset<GameObject>("Assets/SurvivorRebalance/VolcanicBlastGhost.prefab");
            ArtificerChanges.volcanicBlastCharge = mainBundle.LoadAsset<GameObject>("Assets/SurvivorRebalance/VolcanicBlastCharge.prefab");
            ArtificerChanges.volcanicBlastImpact = mainBundle.LoadAsset<GameObject>("Assets/SurvivorRebalance/VolcanicBlastImpact.prefab");
        }
    }
}
