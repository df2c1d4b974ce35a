// Stand-in for R2API, the modding library: LanguageAPI keeps the texts, DamageAPI reserves modded
// damage types and keeps them on the damage they are added to, RecalculateStatsAPI feeds
// GetStatCoefficients into the game's RecalculateStats, DotAPI registers a dot definition and
// PrefabAPI clones a prefab.
using System;
using System.Collections.Generic;
using System.Linq;
using RoR2;
using UnityEngine;

namespace R2API
{
    public static class R2API
    {
        public const string PluginGUID = "com.bepis.r2api";
    }

    public static class LanguageAPI
    {
        static readonly Dictionary<string, string> texts = new();

        public static void Add(string key, string value) => texts[key] = value;
        public static string Get(string key) => texts.TryGetValue(key, out string value) ? value : null;
        public static IReadOnlyDictionary<string, string> Texts => texts;
    }

    public static class DamageAPI
    {
        public enum ModdedDamageType { }

        static int reserved;

        public static ModdedDamageType ReserveDamageType()
        {
            if (reserved == 64) throw new InvalidOperationException("No more modded damage types can be reserved.");
            return (ModdedDamageType)reserved++;
        }

        static ulong Bit(ModdedDamageType type) => 1UL << (int)type;

        public static void AddModdedDamageType(ref DamageTypeCombo combo, ModdedDamageType type) => combo.moddedDamageTypes |= Bit(type);
        public static void AddModdedDamageType(this DamageInfo info, ModdedDamageType type) => AddModdedDamageType(ref info.damageType, type);
        public static void AddModdedDamageType(this BulletAttack bullet, ModdedDamageType type) => AddModdedDamageType(ref bullet.damageType, type);

        public static bool HasModdedDamageType(this DamageTypeCombo combo, ModdedDamageType type) => (combo.moddedDamageTypes & Bit(type)) != 0;
        public static bool HasModdedDamageType(this DamageInfo info, ModdedDamageType type) => info.damageType.HasModdedDamageType(type);
        public static bool HasModdedDamageType(this BulletAttack bullet, ModdedDamageType type) => bullet.damageType.HasModdedDamageType(type);
    }

    public static class RecalculateStatsAPI
    {
        public class StatHookEventArgs
        {
            public float baseHealthAdd, healthMultAdd, healthTotalMult = 1f;
            public float baseRegenAdd, regenMultAdd, regenTotalMult = 1f;
            public float baseMoveSpeedAdd, moveSpeedMultAdd, moveSpeedTotalMult = 1f;
            public float baseAttackSpeedAdd, attackSpeedMultAdd, attackSpeedTotalMult = 1f;
            public float baseDamageAdd, damageMultAdd, damageTotalMult = 1f;
            public float critAdd;
            public float armorAdd;
        }

        public delegate void StatHookEventHandler(CharacterBody sender, StatHookEventArgs args);

        public static event StatHookEventHandler GetStatCoefficients;

        /// <summary>Asks every subscriber for its changes to the body's stats.</summary>
        public static StatHookEventArgs GetArgs(CharacterBody body)
        {
            var args = new StatHookEventArgs();
            GetStatCoefficients?.Invoke(body, args);
            return args;
        }
    }

    public static class DotAPI
    {
        public static DotController.DotIndex RegisterDotDef(float interval, float damageCoefficient, DamageColorIndex colorIndex, BuffDef associatedBuff)
        {
            var def = new DotController.DotDef { interval = interval, damageCoefficient = damageCoefficient, damageColorIndex = colorIndex, associatedBuff = associatedBuff };
            DotController.dotDefs = DotController.dotDefs.Append(def).ToArray();
            return (DotController.DotIndex)(DotController.dotDefs.Length - 1);
        }
    }

    public static class PrefabAPI
    {
        /// <summary>
        /// registerNetwork is ignored and the clone is a plain copy. R2API's own InstantiateClone
        /// keeps the clone out of the scene as a prefab and, when registerNetwork is true,
        /// registers it for networking.
        /// </summary>
        public static GameObject InstantiateClone(this GameObject original, string newName, bool registerNetwork = true)
        {
            GameObject clone = UnityEngine.Object.Instantiate(original);
            clone.name = newName;
            return clone;
        }
    }
}

namespace R2API.Utils
{
    public static class CommandHelper { }
}
