using RoR2;
using RoR2BepInExPack.GameAssetPathsBetter;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ValreRex.Changes
{
    /// <summary>
    /// Template of the per-survivor pattern: stat edits on the prefab, OnEnter hooks, values set on
    /// load and language tokens.
    /// </summary>
    public class BaseSurvivorChanges
    {
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2_Base_Commando.CommandoBody_prefab).WaitForCompletion();

        public void Initialize()
        {
            CharacterBody commandoBody = survivorPrefab.GetComponent<CharacterBody>();

            if (commandoBody)
            {
            }

            // These hooks only call through to the original, so they add a hook layer without
            // changing any state.
            On.EntityStates.GenericProjectileBaseState.OnEnter += OnProjectileEnter;
            On.EntityStates.GenericBulletBaseState.OnEnter += OnBulletEnter;



            // Deferred to game load, after the game's own setup.
            RoR2Application.onLoad += OnLoad;
            UpdateLang();
        }

        public void OnLoad()
        {
        }

        public void UpdateLang()
        {
        }

        public void OnProjectileEnter(On.EntityStates.GenericProjectileBaseState.orig_OnEnter orig, EntityStates.GenericProjectileBaseState self)
        {
            orig.Invoke(self);
        }

        public void OnBulletEnter(On.EntityStates.GenericBulletBaseState.orig_OnEnter orig, EntityStates.GenericBulletBaseState self)
        {
            orig.Invoke(self);
        }
    }
}
