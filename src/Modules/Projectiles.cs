using System.Collections.Generic;
using R2API;
using RoR2;
using RoR2.Projectile;
using RoR2BepInExPack.GameAssetPathsBetter;
using UnityEngine;
using UnityEngine.AddressableAssets;
using ValreRex.Changes;

namespace ValreRex.Modules
{
    /// <summary>
    /// Collects every projectile created by the mod so the content pack can register them with the
    /// buffs and effects.
    /// </summary>
    public static class Projectiles
    {
        internal static List<GameObject> projectilePrefabs = new List<GameObject>();

        public static GameObject volcanicBlast;

        /// <summary>
        /// Must run after the asset bundle is loaded, since the clones take their effects from it,
        /// and before the content pack loads its static content.
        /// </summary>
        internal static void RegisterProjectiles()
        {
            volcanicBlast = CreateVolcanicBlast();
        }

        /// <summary>
        /// A clone of the Artificer's fire bolt that explodes on impact for 150% of the state's
        /// damage and ignites, one of Volcanic Blast's 8 bolts.
        /// </summary>
        private static GameObject CreateVolcanicBlast()
        {
            GameObject fireBolt = Addressables.LoadAssetAsync<GameObject>(RoR2_Base_Mage.MageFireboltBasic_prefab).WaitForCompletion();
            GameObject newProjectile = PrefabAPI.InstantiateClone(fireBolt, "BraleriaVolcanicBlast", true);

            ProjectileImpactExplosion explosion = newProjectile.GetComponent<ProjectileImpactExplosion>();
            explosion.blastDamageCoefficient = 1.5f;
            if (ArtificerChanges.volcanicBlastImpact) explosion.impactEffect = ArtificerChanges.volcanicBlastImpact;

            newProjectile.GetComponent<ProjectileDamage>().damageType = DamageType.IgniteOnHit;
            if (ArtificerChanges.volcanicBlastGhost) newProjectile.GetComponent<ProjectileController>().ghostPrefab = ArtificerChanges.volcanicBlastGhost;

            projectilePrefabs.Add(newProjectile);

            return newProjectile;
        }
    }
}
