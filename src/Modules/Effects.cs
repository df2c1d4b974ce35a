/*
 * Builds recolored copies of game visual-effect prefabs and registers them as effect definitions.
 * RegisterEffects makes a red beam tracer and a cyan arrow-rain effect, and stores them in static
 * fields of the change classes. Each prefab is loaded synchronously through Addressables, copied
 * with PrefabAPI, given VFX and network components, and tinted by Recolor. Each resulting
 * EffectDef goes into effectDefs, which the content pack reads during static loading, so
 * RegisterEffects must run before that.
 */
using ValreRex.Changes;
using R2API;
using RoR2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace ValreRex.Modules
{
    public static class Effects
    {
        /// <summary>
        /// ContentPacks turns this list into an array during static content loading, so definitions
        /// added later are not shipped.
        /// </summary>
        public static List<EffectDef> effectDefs = new List<EffectDef>();

        private static GameObject finder = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Mushroom.MushroomWard_prefab).WaitForCompletion();

        internal static void RegisterEffects()
        {
            HuntressChanges.scaledHuntressVFX = CreateHuntressVFX();
            FalseSonChanges.laserTracer = CreateTracer();
        }

        private static GameObject CreateTracer()
        {

            // Width multiplier 2 doubles line widths, particle start sizes and light scales in
            // Recolor. Speed and length stay null, so the source tracer's values are kept.
            GameObject newLaserTracer = CloneTracer("RoR2/Base/Huntress/TracerHuntressSnipe.prefab", "TracerStormboundAurelioniteLaser", Color.red, new Color(1f, 0.04f, 0.04f, 1f), 2f);

           
            // Find returns null if no child is named TracerHead, and reading gameObject would then
            // throw.
            GameObject.Destroy(newLaserTracer.transform.Find("TracerHead").gameObject);

            return newLaserTracer;
        }

        private static GameObject CreateHuntressVFX()
        {
            // The positional arguments give scaleMult 1, colorTemp 0 and colorMesh false. Recolor
            // therefore tints lines, particles and lights, turns off light color temperature, and
            // leaves mesh materials alone.
            GameObject newHuntressVFX = CloneObject(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Huntress.HuntressArrowRain_prefab, "BraleriaHuntressArrowRain", Color.cyan, Color.cyan, 1f, 0f, false);

            return newHuntressVFX;
        }

        /// <summary>
        /// Clones an addressable prefab as an unpooled, always-priority effect and registers it, or
        /// returns null with a warning if nothing loads. recolor false skips tinting, and soundName
        /// and parentToTransform only reach a newly created EffectComponent.
        /// </summary>
        private static GameObject CloneObject(string originalObjectName, string newObjectName, Color color1, Color color2, float scaleMult = 1f, float colorTemp = 0f, bool colorMesh = true, string soundName = "", bool parentToTransform = false, bool recolor = true)
        {
            GameObject originalObject = Addressables.LoadAssetAsync<GameObject>(originalObjectName).WaitForCompletion();

            if (originalObject == null)
            {
                Log.Warning(originalObjectName + " is null!");
                return null;
            }

            foreach(Component component in originalObject.GetComponentsInChildren(typeof(Component)))
            {
                Log.Message(component);
            }

            // False tells PrefabAPI not to register the copy for networking;
            // CreateEffectFromObject adds a NetworkIdentity afterwards.
            GameObject newObject = PrefabAPI.InstantiateClone(originalObject, newObjectName, false);

            if (newObject.GetComponent<VFXAttributes>() == null) { newObject.AddComponent<VFXAttributes>(); }
            newObject.GetComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Always;
            newObject.GetComponent<VFXAttributes>().DoNotPool = true;

            if(recolor)
            {
                newObject.Recolor(color1, color2, scaleMult, colorTemp, colorMesh);
            }


            Effects.CreateEffectFromObject(newObject, soundName, parentToTransform);

            return newObject;
        }

        /// <summary>
        /// Tracer counterpart of CloneObject that skips the timer and effect setup and registers
        /// the EffectDef directly. The source must carry a Tracer component, since it is read
        /// without a check. A null speed or length keeps the source's own value.
        /// </summary>
        private static GameObject CloneTracer(string originalTracerName, string newTracerName, Color color1, Color color2, float widthMult = 1f, float? speed = null, float? length = null)
        {

            GameObject originalTracer = Addressables.LoadAssetAsync<GameObject>(originalTracerName).WaitForCompletion();
            if (originalTracer == null)
            {
                Log.Warning(originalTracerName + " is null!");
                return null;
            }

            GameObject newTracer = PrefabAPI.InstantiateClone(originalTracer, newTracerName, false);

            if (!newTracer.GetComponent<EffectComponent>()) { newTracer.AddComponent<EffectComponent>(); }
            if (!newTracer.GetComponent<VFXAttributes>()) { newTracer.AddComponent<VFXAttributes>(); }

            newTracer.GetComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Always;
            newTracer.GetComponent<VFXAttributes>().DoNotPool = true;

            if (!newTracer.GetComponent<NetworkIdentity>()) { newTracer.AddComponent<NetworkIdentity>(); }
            newTracer.GetComponent<Tracer>().speed = speed != null ? (float)speed : newTracer.GetComponent<Tracer>().speed;
            newTracer.GetComponent<Tracer>().length = length != null ? (float)length : newTracer.GetComponent<Tracer>().length;

            newTracer.Recolor(color1, color2, widthMult);

            CreateAndAddEffectDef(newTracer);

            return newTracer;
        }

        /// <summary>
        /// Tints every line, particle, light and renderer under the object, using color1 as the
        /// main color and color2 as the end or tint color, and scales sizes by widthMult. A
        /// widthMult of 1 leaves line widths untouched.
        /// </summary>
        private static void Recolor(this GameObject thingToColor, Color color1, Color color2, float widthMult = 1f, float colorTemp = 0f, bool colorMesh = true)
        {
            foreach (LineRenderer renderer in thingToColor.GetComponentsInChildren<LineRenderer>())
            {
                renderer.startColor = color1;
                renderer.endColor = color2;
                if (widthMult != 1f)
                {
                    renderer.widthMultiplier *= widthMult;
                }
            }

            foreach (ParticleSystem particleSystem in thingToColor.GetComponentsInChildren<ParticleSystem>())
            {
                var main = particleSystem.main;
                // Start size becomes a constant equal to the old constant times widthMult; for
                // example, 0.5 with widthMult 2 gives 1.
                main.startSize = new ParticleSystem.MinMaxCurve(main.startSize.constant * widthMult);

                main.startColor = new ParticleSystem.MinMaxGradient(color1);

                var trails = particleSystem.trails;
                // Only trails that are already enabled get a two-key gradient, running from color1
                // at the start to color2 at the end, alpha included.
                if (trails.enabled)
                {

                    Gradient gradient = new Gradient();
                    GradientColorKey[] keys = new GradientColorKey[2];
                    keys[0].color = color1;
                    keys[0].time = 0.0f;
                    keys[1].color = color2;
                    keys[1].time = 1.0f;
                    GradientAlphaKey[] alphas = new GradientAlphaKey[2];
                    alphas[0].alpha = color1.a;
                    alphas[0].time = 0.0f;
                    alphas[1].alpha = color2.a;
                    alphas[1].time = 1.0f;
                    gradient.SetKeys(keys, alphas);

                    trails.colorOverLifetime = new ParticleSystem.MinMaxGradient(gradient);
                }
            }

            foreach (Light light in thingToColor.GetComponentsInChildren<Light>())
            {
                // A positive colorTemp turns color temperature on with that value. Zero or
                // negative turns it off, leaving light.color alone to set the hue.
                if (colorTemp > 0)
                {
                    light.colorTemperature = colorTemp;
                    light.useColorTemperature = true;
                }
                else
                {
                    light.useColorTemperature = false;
                }

                light.color = color1;

                light.transform.localScale *= widthMult;
            }

            foreach (ParticleSystemRenderer mr in thingToColor.GetComponentsInChildren<ParticleSystemRenderer>())
            {



                // Reading material gives each renderer its own material instance, so the shared
                // source material is not changed.
                mr.material.SetColor("_MainColor", color1);
                mr.material.SetColor("_Color", color1);
                mr.material.SetColor("_TintColor", color2);


            }
            if (colorMesh)
            {
                foreach (MeshRenderer mr in thingToColor.GetComponentsInChildren<MeshRenderer>())
                {
                    mr.material.SetColor("_MainColor", color1);
                    mr.material.SetColor("_Color", color1);
                    mr.material.SetColor("_TintColor", color2);
                }
            }
        }

        internal static void AddEffectDef(EffectDef effectDef)
        {
            effectDefs.Add(effectDef);
        }

        /// <summary>
        /// Wraps the prefab in an EffectDef and records it for the content pack. With donotPool
        /// true, it first makes sure VFXAttributes exists and disables pooling.
        /// </summary>
        internal static EffectDef CreateAndAddEffectDef(GameObject effectPrefab, bool donotPool = false)
        {
            if (donotPool)
            {
                VFXAttributes component = effectPrefab.GetComponent<VFXAttributes>();
                if (component == null)
                {
                    component = effectPrefab.AddComponent<VFXAttributes>();
                }
                component.DoNotPool = true;
            }
            EffectDef effectDef = new EffectDef(effectPrefab);

            AddEffectDef(effectDef);

            return effectDef;
        }
        /// <summary>
        /// Makes a cloned object destroy itself after 6 seconds and adds VFXAttributes only if none
        /// exists. An existing EffectComponent is kept unchanged, so soundName and
        /// parentToTransform apply only when one is created here.
        /// </summary>
        internal static void CreateEffectFromObject(GameObject newEffect, string soundName, bool parentToTransform)
        {

            newEffect.AddComponent<DestroyOnTimer>().duration = 6f;
            newEffect.AddComponent<NetworkIdentity>();
            if (!newEffect.GetComponent<VFXAttributes>())
            {
                newEffect.AddComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Always;
            }
            EffectComponent FX = newEffect.GetComponent<EffectComponent>();
            if (!FX)
            {
                FX = newEffect.AddComponent<EffectComponent>();
                FX.applyScale = true;
                FX.effectIndex = (EffectIndex)(-1);
                FX.parentToReferencedTransform = parentToTransform;
                FX.positionAtReferencedTransform = true;
                FX.soundName = soundName;
            }

            CreateAndAddEffectDef(newEffect);
        }
    }
}
