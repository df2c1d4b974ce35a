/*
 * Gathers the mod's buffs, effects and projectiles into one ContentPack and hands it to the game's
 * content manager. Initialize builds the effects, loads the asset bundle and registers
 * projectiles, then subscribes so the game asks this provider for content. The lists are
 * snapshotted into the pack during static loading and copied out when the pack is generated.
 */
using RoR2.ContentManagement;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace ValreRex.Modules
{
    /// <summary>
    /// Supplies this mod's buffs, effects and projectiles to the game's content system in one pack.
    /// </summary>
    internal class ContentPacks : IContentPackProvider
    {
        internal ContentPack contentPack = new ContentPack();

        public string identifier => "com.Renvirix.ValreRex";

        public IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args)
        {
            contentPack.identifier = identifier;
            // ToArray takes a snapshot, so anything added to these lists after this step is left
            // out of the pack.
            contentPack.effectDefs.Add(Modules.Effects.effectDefs.ToArray());
            contentPack.buffDefs.Add(Buffs.buffDefs.ToArray());
            contentPack.projectilePrefabs.Add(Projectiles.projectilePrefabs.ToArray());
            args.ReportProgress(1);
            yield break;
        }

        public IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args)
        {
            ContentPack.Copy(this.contentPack, args.output);
            args.ReportProgress(1);
            yield break;
        }
        public IEnumerator FinalizeAsync(FinalizeAsyncArgs args)
        {
            args.ReportProgress(1);
            yield break;
        }

        public void Initialize()
        {
            Modules.Effects.RegisterEffects();
            Modules.Assets.LoadAssetBundle();
            Modules.Projectiles.RegisterProjectiles();
            ContentManager.collectContentPackProviders += ContentManager_collectContentPackProviders;
        }

        private void ContentManager_collectContentPackProviders(ContentManager.AddContentPackProviderDelegate addContentPackProvider)
        {
            addContentPackProvider(this);
        }
    }
}
