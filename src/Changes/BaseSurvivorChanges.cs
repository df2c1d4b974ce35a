/*
 * Loads the Commando body prefab synchronously when the class is first used. Initialize then looks
 * up its CharacterBody, hooks the enter methods of the generic projectile and bullet states,
 * registers OnLoad with RoR2Application.onLoad and calls UpdateLang. Both hooks only call the
 * original method, so they change nothing yet.
 */
using EntityStates.Merc;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using RoR2.Skills;
using RoR2BepInExPack.GameAssetPathsBetter;

namespace ValreRex.Changes
{
    public class BaseSurvivorChanges
    {
        private static GameObject survivorPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2_Base_Commando.CommandoBody_prefab).WaitForCompletion();
        public void Initialize()
        {
            CharacterBody body = survivorPrefab.GetComponent<CharacterBody>();
            if(body)
            {

            }
            // These hooks stay attached for the whole session and run for every projectile or
            // bullet state that enters, on any body, not only this survivor.
            On.EntityStates.GenericProjectileBaseState.OnEnter += OnProjectileEnter;
            On.EntityStates.GenericBulletBaseState.OnEnter += OnBulletEnter;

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
            // Call the original method
            orig(self);
        }

        public void OnBulletEnter(On.EntityStates.GenericBulletBaseState.orig_OnEnter orig, EntityStates.GenericBulletBaseState self)
        {
            // Call the original method
            orig(self);
        }
    }
}
