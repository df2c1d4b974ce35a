// Stand-in for the game (RoR2, RoR2.*, EntityStates.*, HG): plain classes holding the fields the mod
// reads and writes, and plain method bodies doing what the mod reads back: a body's buffs and
// recalculated stats, a health component taking damage, healing and barrier, damage-over-time
// stacks, skill stock and recharge, projectiles and bullets fired, content packs loaded, prefabs
// with their components and children. Methods the mod hooks run their hooks through
// MonoMod.RuntimeDetour.HookEndpoint before their plain body. Nothing is drawn or networked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MonoMod.RuntimeDetour;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using M = System.Reflection.MethodBase;

namespace RoR2
{
    /// <summary>Runs a stand-in method's hooks around its plain body.</summary>
    internal static class Stand
    {
        public static void Run(M method, object self, Action body) => HookEndpoint.Run(method, _ => { body(); return null; }, self);
        public static T Run<T>(M method, object self, Func<T> body) => (T)HookEndpoint.Run(method, _ => body(), self);
    }

    /// <summary>
    /// Builds the game's assets for Addressables: a prefab key gives a GameObject carrying the
    /// components the mod looks up, another key an empty asset of the asked type.
    /// </summary>
    public static class AssetFactory
    {
        static int nextBodyIndex;

        public static object Create(string key, Type type)
        {
            if (!key.StartsWith("RoR2/")) return null;
            string name = System.IO.Path.GetFileNameWithoutExtension(key);
            if (type != typeof(GameObject))
            {
                var asset = (UnityEngine.Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            var go = new GameObject(name);
            if (name.EndsWith("Body"))
            {
                go.AddComponent<CharacterBody>().bodyIndex = (BodyIndex)(++nextBodyIndex);
                go.AddComponent<HealthComponent>();
                go.AddComponent<SkillLocator>();
                go.AddComponent<CharacterMotor>();
                go.AddComponent<InputBankTest>();
                go.AddComponent<EntityStateMachine>();
                if (name == "MageBody") new GameObject(EntityStates.Mage.Weapon.FireEarthShards.muzzleString).transform.parent = go.transform;
            }
            if (name.Contains("Projectile") || name.Contains("bolt") || name.Contains("MortarRain"))
            {
                go.AddComponent<ProjectileController>();
                go.AddComponent<ProjectileDamage>();
            }
            if (name.Contains("bolt")) go.AddComponent<ProjectileImpactExplosion>();
            if (name.Contains("Breath") || name.Contains("MortarRain") || name == "ArrowRainProjectile") go.AddComponent<ProjectileDotZone>();
            if (name == "ArrowRainProjectile")
            {
                new GameObject("FX").transform.parent = go.transform;
                new GameObject("Hitbox").AddComponent<HitBox>().transform.parent = go.transform;
            }
            if (name.StartsWith("Tracer"))
            {
                go.AddComponent<Tracer>();
                go.AddComponent<LineRenderer>();
                new GameObject("TracerHead").AddComponent<LineRenderer>().transform.parent = go.transform;
            }
            return go;
        }
    }

    public static class RoR2Application
    {
        /// <summary>Fired once the game's catalogs are loaded.</summary>
        public static event Action onLoad;
        public static void InvokeOnLoad() => onLoad?.Invoke();
    }

    public static class Language
    {
        public static string GetString(string token) => R2API.LanguageAPI.Get(token) ?? token;
    }

    public static class LegacyResourcesAPI
    {
        /// <summary>
        /// This stub always returns null. The game's LegacyResourcesAPI.Load returns the asset
        /// stored under the path.
        /// </summary>
        public static T Load<T>(string path) where T : UnityEngine.Object => null;
    }

    public enum BodyIndex { None = -1 }
    public enum BuffIndex { None = -1 }
    public enum EffectIndex { Invalid = -1 }
    public enum DamageColorIndex { Default = 0 }
    public enum DifficultyIndex { Easy = 0, Normal = 1, Hard = 2, Eclipse8 = 10 }

    [Flags]
    public enum DamageType : uint
    {
        Generic = 0, NonLethal = 1, BypassArmor = 2, ResetCooldownsOnKill = 4, SlowOnHit = 8, Shock5s = 16,
        IgniteOnHit = 32, BypassOneShotProtection = 64, BypassBlock = 128, SuperBleedOnCrit = 256,
        BrittleDeath = 512, ApplyMercExpose = 1024, BlightOnHit = 2048
    }

    [Flags]
    public enum DamageTypeExtended : ulong { Generic = 0 }

    [Flags]
    public enum DamageSource : byte { NoneSpecified = 0, Primary = 1, Secondary = 2, Utility = 4, Special = 8 }

    public struct DamageTypeCombo
    {
        public DamageType damageType;
        public DamageTypeExtended damageTypeExtended;
        public DamageSource damageSource;
        /// <summary>R2API's modded damage types, one bit each.</summary>
        internal ulong moddedDamageTypes;

        public DamageTypeCombo(DamageType damageType, DamageTypeExtended damageTypeExtended, DamageSource damageSource)
        {
            this.damageType = damageType;
            this.damageTypeExtended = damageTypeExtended;
            this.damageSource = damageSource;
            moddedDamageTypes = 0;
        }

        public static DamageTypeCombo GenericSecondary => new DamageTypeCombo(DamageType.Generic, DamageTypeExtended.Generic, DamageSource.Secondary);
        public static implicit operator DamageTypeCombo(DamageType damageType) => new DamageTypeCombo(damageType, DamageTypeExtended.Generic, DamageSource.NoneSpecified);
    }

    public struct ProcChainMask { public uint mask; }

    public class BuffDef : ScriptableObject
    {
        public Color buffColor;
        public bool canStack;
        public bool isDebuff;
        public bool isCooldown;
        public bool isHidden;
        public bool ignoreGrowthNectar;
        public EliteDef eliteDef;
        public Sprite iconSprite;
        public BuffIndex buffIndex = BuffIndex.None;
    }

    public class EliteDef : ScriptableObject { }
    public class UnlockableDef : ScriptableObject
    {
        public object achievementIconRef = new object();
        public Sprite achievementIcon;
    }

    public static class BuffCatalog
    {
        static readonly List<BuffDef> buffDefs = new();

        public static void Register(BuffDef def)
        {
            if (def.buffIndex != BuffIndex.None) return;
            def.buffIndex = (BuffIndex)buffDefs.Count;
            buffDefs.Add(def);
        }

        public static BuffDef GetBuffDef(BuffIndex index) => index >= 0 && (int)index < buffDefs.Count ? buffDefs[(int)index] : null;
    }

    public static class RoR2Content
    {
        public static class Buffs
        {
            public static BuffDef HiddenInvincibility = Make("HiddenInvincibility");
            public static BuffDef Blight = Make("Blight", true);
            public static BuffDef Immune = Make("Immune");
            public static BuffDef MercExpose = Make("MercExpose", true);
        }

        public static class BodyPrefabs
        {
            public static CharacterBody MercBody = UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Merc.MercBody_prefab).WaitForCompletion().GetComponent<CharacterBody>();
        }

        internal static BuffDef Make(string name, bool canStack = false, bool isDebuff = false)
        {
            var def = ScriptableObject.CreateInstance<BuffDef>();
            def.name = name;
            def.canStack = canStack;
            def.isDebuff = isDebuff;
            BuffCatalog.Register(def);
            return def;
        }
    }

    public static class DLC1Content
    {
        public static class Buffs
        {
            public static BuffDef BearVoidReady = RoR2Content.Make("BearVoidReady");
            public static BuffDef VoidSurvivorCorruptMode = RoR2Content.Make("VoidSurvivorCorruptMode");
        }
    }

    public static class DLC2Content
    {
        public static class Buffs
        {
            public static BuffDef ChakraBuff = RoR2Content.Make("ChakraBuff", true);
            public static BuffDef ExtraLifeBuff = RoR2Content.Make("ExtraLifeBuff");
            public static BuffDef SeekerRevivedOnce = RoR2Content.Make("SeekerRevivedOnce");
            public static BuffDef lunarruin = RoR2Content.Make("lunarruin", true, true);
        }
    }

    public class CharacterBody : MonoBehaviour
    {
        public static event Action<CharacterBody, BuffDef> onBuffFinalStackLost;
        public static readonly List<CharacterBody> instancesList = new();

        public BodyIndex bodyIndex = BodyIndex.None;
        public string baseNameToken;
        public float baseMaxHealth = 110f, levelMaxHealth = 33f;
        public float baseRegen = 1f;
        public float baseMoveSpeed = 7f, sprintingSpeedMultiplier = 1.45f;
        public float baseAttackSpeed = 1f;
        public float baseDamage = 12f, levelDamage = 2.4f;
        public float baseCrit = 1f;
        public float baseArmor;
        public float level = 1f;
        public bool isSprinting;
        public CharacterMaster master;
        public TemporaryVisualEffect bearVoidTempEffectInstance;

        public float maxHealth { get; private set; }
        public float regen { get; private set; }
        public float moveSpeed { get; private set; }
        public float attackSpeed { get; private set; }
        public float damage { get; private set; }
        public float crit { get; private set; }
        public float armor { get; private set; }

        Dictionary<BuffDef, int> buffs = new();
        List<(BuffDef def, float timer)> timedBuffs = new();

        public HealthComponent healthComponent => GetComponent<HealthComponent>();
        public SkillLocator skillLocator => GetComponent<SkillLocator>();
        public CharacterMotor characterMotor => GetComponent<CharacterMotor>();
        public InputBankTest inputBank => GetComponent<InputBankTest>();

        public static class AssetReferences
        {
            public static GameObject bearVoidTempEffectPrefab = new GameObject("BearVoidTempEffect");
        }

        internal override UnityEngine.Object CloneComponent()
        {
            var copy = (CharacterBody)base.CloneComponent();
            copy.buffs = new();
            copy.timedBuffs = new();
            return copy;
        }

        /// <summary>Puts the body in the scene: its stats are computed and its health filled.</summary>
        public void Start()
        {
            if (!instancesList.Contains(this)) instancesList.Add(this);
            RecalculateStats();
            healthComponent.health = maxHealth;
        }

        public bool HasBuff(BuffDef def) => GetBuffCount(def) > 0;
        public int GetBuffCount(BuffDef def) => def != null && buffs.TryGetValue(def, out int n) ? n : 0;
        public int GetBuffCount(BuffIndex index) => GetBuffCount(BuffCatalog.GetBuffDef(index));
        public bool HasUnmanagedBuff(BuffDef def) => HasBuff(def);

        public void AddBuff(BuffIndex index) => AddBuff(BuffCatalog.GetBuffDef(index));

        public void AddBuff(BuffDef def)
        {
            if (def == null) return;
            int n = GetBuffCount(def);
            buffs[def] = def.canStack ? n + 1 : 1;
            RecalculateStats();
        }

        public void RemoveBuff(BuffDef def) => RemoveUnmanagedBuff(def, 1);

        public void RemoveUnmanagedBuff(BuffDef def, int count)
        {
            int n = GetBuffCount(def);
            if (n == 0) return;
            buffs[def] = Math.Max(0, n - count);
            if (buffs[def] == 0)
            {
                buffs.Remove(def);
                timedBuffs.RemoveAll(t => t.def == def);
                onBuffFinalStackLost?.Invoke(this, def);
            }
            RecalculateStats();
        }

        /// <summary>A stacking buff gains a stack with its own timer; another one has its timer refreshed.</summary>
        public void AddTimedBuff(BuffDef def, float duration)
        {
            if (def == null) return;
            if (!def.canStack && HasBuff(def))
            {
                int i = timedBuffs.FindIndex(t => t.def == def);
                if (i >= 0) timedBuffs[i] = (def, Math.Max(duration, timedBuffs[i].timer));
                else timedBuffs.Add((def, duration));
                return;
            }
            timedBuffs.Add((def, duration));
            AddBuff(def);
        }

        /// <summary>Passes game time: timed buff stacks run out.</summary>
        public void FixedUpdate(float deltaTime)
        {
            for (int i = timedBuffs.Count - 1; i >= 0; i--)
            {
                var (def, timer) = timedBuffs[i];
                timer -= deltaTime;
                if (timer > 0f) { timedBuffs[i] = (def, timer); continue; }
                timedBuffs.RemoveAt(i);
                RemoveBuff(def);
            }
        }

        /// <summary>
        /// Stats here come only from the base fields, the level and R2API's arguments. The game's
        /// RecalculateStats also counts the body's items and buffs.
        /// </summary>
        public void RecalculateStats() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            var args = R2API.RecalculateStatsAPI.GetArgs(this);
            float levelBonus = level - 1f;
            maxHealth = (baseMaxHealth + levelMaxHealth * levelBonus + args.baseHealthAdd) * (1f + args.healthMultAdd) * args.healthTotalMult;
            regen = (baseRegen + args.baseRegenAdd) * (1f + args.regenMultAdd) * args.regenTotalMult;
            moveSpeed = (baseMoveSpeed + args.baseMoveSpeedAdd) * (1f + args.moveSpeedMultAdd) * args.moveSpeedTotalMult * (isSprinting ? sprintingSpeedMultiplier : 1f);
            attackSpeed = (baseAttackSpeed + args.baseAttackSpeedAdd) * (1f + args.attackSpeedMultAdd) * args.attackSpeedTotalMult;
            damage = (baseDamage + levelDamage * levelBonus + args.baseDamageAdd) * (1f + args.damageMultAdd) * args.damageTotalMult;
            crit = baseCrit + args.critAdd;
            armor = baseArmor + args.armorAdd;
        });

        public void UpdateAllTemporaryVisualEffects() => Stand.Run(M.GetCurrentMethod(), this, () =>
            UpdateSingleTemporaryVisualEffect(ref bearVoidTempEffectInstance, AssetReferences.bearVoidTempEffectPrefab, 1f, HasBuff(DLC1Content.Buffs.BearVoidReady), ""));

        public void UpdateSingleTemporaryVisualEffect(ref TemporaryVisualEffect tempEffect, GameObject tempEffectPrefab, float effectRadius, bool active, string childLocatorOverride)
        {
            if (active && tempEffect == null) tempEffect = new TemporaryVisualEffect { prefab = tempEffectPrefab, radius = effectRadius };
            else if (!active) tempEffect = null;
        }

        public void SetAimTimer(float duration) { }
    }

    public class TemporaryVisualEffect
    {
        public GameObject prefab;
        public float radius;
    }

    public class HurtBox : MonoBehaviour
    {
        public HealthComponent healthComponent => GetComponent<HealthComponent>();
    }

    public class HealthComponent : MonoBehaviour
    {
        public float health;
        public float shield;
        public float barrier;
        public bool godMode;

        public CharacterBody body => GetComponent<CharacterBody>();
        public float fullHealth => body ? body.maxHealth : 100f;
        /// <summary>
        /// This stub always gives 0, so shield never adds to full or combined health. In the game
        /// it comes from the body's maximum shield.
        /// </summary>
        public float fullShield => 0f;
        public float fullCombinedHealth => fullHealth + fullShield;
        public float combinedHealth => health + shield + barrier;
        public float missingHealth => fullHealth - health;
        public bool alive => health > 0f;

        public static class AssetReferences
        {
            public static GameObject mercExposeConsumeEffectPrefab = new GameObject("MercExposeConsumeEffect");
            public static GameObject bearVoidEffectPrefab = new GameObject("BearVoidEffect");
        }

        public void TakeDamage(DamageInfo damageInfo) => TakeDamageProcess(damageInfo);

        /// <summary>
        /// Armour reduces the damage (unless bypassed), barrier takes it before health, and
        /// NonLethal damage leaves at least 1 health; a body with HiddenInvincibility or Immune
        /// rejects the hit. A killing hit is reported to
        /// GlobalEventManager.onCharacterDeathGlobal.
        /// </summary>
        public void TakeDamageProcess(DamageInfo damageInfo) => HookEndpoint.Run(M.GetCurrentMethod(), a =>
        {
            var info = (DamageInfo)a[1];
            if (info.rejected || !alive || godMode) return null;
            if (body && (body.HasBuff(RoR2Content.Buffs.HiddenInvincibility) || body.HasBuff(RoR2Content.Buffs.Immune))) { info.rejected = true; return null; }
            // Crits are not multiplied here, and shield is never reduced. In the game, a crit
            // raises the damage by the attacker's crit multiplier, and shield absorbs what barrier
            // leaves.
            float damage = info.damage;
            float armor = body ? body.armor : 0f;
            if ((info.damageType.damageType & DamageType.BypassArmor) == 0)
                damage *= armor >= 0f ? 100f / (100f + armor) : 2f - 100f / (100f - armor);
            float fromBarrier = Math.Min(barrier, damage);
            barrier -= fromBarrier;
            damage -= fromBarrier;
            float floor = (info.damageType.damageType & DamageType.NonLethal) != 0 ? 1f : 0f;
            health = Math.Max(Math.Min(health, floor), health - damage);
            if (!alive) GlobalEventManager.OnCharacterDeath(new DamageReport(info, this, info.damage, combinedHealth));
            return null;
        }, this, damageInfo);

        /// <summary>
        /// procChainMask and nonRegen are ignored, and the amount is only capped at missing health.
        /// The game's Heal can also scale the amount by the body's healing items.
        /// </summary>
        public float Heal(float amount, ProcChainMask procChainMask, bool nonRegen = true)
        {
            if (!alive || amount <= 0f) return 0f;
            float healed = Math.Min(amount, fullHealth - health);
            health += healed;
            return healed;
        }

        public void AddBarrier(float value) => barrier = Math.Min(barrier + value, fullCombinedHealth);
        public void AddBarrierAuthority(float value) => AddBarrier(value);
    }

    public class DamageInfo
    {
        public float damage;
        public GameObject attacker;
        public GameObject inflictor;
        public Vector3 force;
        public bool crit;
        public ProcChainMask procChainMask;
        public float procCoefficient = 1f;
        public Vector3 position;
        public DamageColorIndex damageColorIndex;
        public DamageTypeCombo damageType;
        public HurtBox inflictedHurtbox;
        public bool rejected;
    }

    public class DamageReport
    {
        public DamageInfo damageInfo;
        public GameObject attacker;
        public CharacterBody attackerBody;
        public HealthComponent victim;
        public CharacterBody victimBody;
        public float damageDealt;

        /// <summary>
        /// combinedHealthBeforeDamage is ignored here. The game's DamageReport stores it.
        /// </summary>
        public DamageReport(DamageInfo damageInfo, HealthComponent victim, float damageDealt, float combinedHealthBeforeDamage)
        {
            this.damageInfo = damageInfo;
            this.victim = victim;
            this.damageDealt = damageDealt;
            attacker = damageInfo.attacker;
            attackerBody = attacker ? attacker.GetComponent<CharacterBody>() : null;
            victimBody = victim ? victim.body : null;
        }
    }

    public class GlobalEventManager
    {
        public static GlobalEventManager instance = new GlobalEventManager();
        public static event Action<DamageReport> onCharacterDeathGlobal;

        internal static void OnCharacterDeath(DamageReport report) => onCharacterDeathGlobal?.Invoke(report);

        /// <summary>
        /// Both methods are empty here, so no on-hit item effects run. In the game they apply the
        /// attacker's on-hit items to the hit.
        /// </summary>
        public void OnHitEnemy(DamageInfo damageInfo, GameObject victim) { }
        public void OnHitAll(DamageInfo damageInfo, GameObject hitObject) { }
    }

    public struct EffectData
    {
        public Vector3 origin;
        public Quaternion rotation;
    }

    /// <summary>Effects are only drawn, so the stand-in spawns nothing.</summary>
    public static class EffectManager
    {
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit) { }
        public static void SimpleMuzzleFlash(GameObject effectPrefab, GameObject obj, string muzzleName, bool transmit) { }
        public static void SimpleImpactEffect(GameObject effectPrefab, Vector3 hitPos, Vector3 normal, bool transmit) { }
    }

    public class EffectDef
    {
        public EffectDef(GameObject prefab) => this.prefab = prefab;
        public GameObject prefab;
        public string prefabName => prefab ? prefab.name : null;
    }

    public class EffectComponent : MonoBehaviour
    {
        public EffectIndex effectIndex = EffectIndex.Invalid;
        public bool applyScale;
        public bool parentToReferencedTransform;
        public bool positionAtReferencedTransform;
        public string soundName;
    }

    public class VFXAttributes : MonoBehaviour
    {
        public enum VFXPriority { Low, Medium, Always }
        public VFXPriority vfxPriority;
        public bool DoNotPool;
    }

    public class DestroyOnTimer : MonoBehaviour
    {
        public float duration;
    }

    public class Tracer : MonoBehaviour
    {
        public float speed = 1f;
        public float length = 1f;
    }

    public class HitBox : MonoBehaviour { }

    public static class Util
    {
        /// <summary>
        /// This stub plays nothing and returns 0. The game posts the sound event and returns its
        /// playing id.
        /// </summary>
        public static uint PlaySound(string soundString, GameObject gameObject) => 0;
        public static Quaternion QuaternionSafeLookRotation(Vector3 forward) => forward == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(forward);
        public static bool CheckRoll(float percentChance) => UnityEngine.Random.Range(0f, 100f) < percentChance;
    }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary = new GenericSkill();
        public GenericSkill secondary = new GenericSkill();
        public GenericSkill utility = new GenericSkill();
        public GenericSkill special = new GenericSkill();

        internal override UnityEngine.Object CloneComponent()
        {
            var copy = (SkillLocator)base.CloneComponent();
            copy.primary = primary.Copy();
            copy.secondary = secondary.Copy();
            copy.utility = utility.Copy();
            copy.special = special.Copy();
            return copy;
        }

        public void DeductCooldownFromAllSkillsServer(float deduction)
        {
            foreach (GenericSkill skill in new[] { primary, secondary, utility, special }) skill.RunRecharge(deduction);
        }
    }

    /// <summary>A skill slot: stock recharges one stock per interval until full.</summary>
    public class GenericSkill
    {
        public SkillDef skillDef;
        public SkillDef baseSkill;
        public int stock;
        public float rechargeStopwatch;
        public float baseRechargeInterval = 4f;
        public int maxStock = 1;

        /// <summary>
        /// This stub uses the skill def's interval as it is. The game's finalRechargeInterval also
        /// applies the skill's cooldown scale and flat cooldown reduction, with a lower limit of
        /// half a second.
        /// </summary>
        public float finalRechargeInterval => skillDef ? skillDef.baseRechargeInterval : baseRechargeInterval;
        internal GenericSkill Copy() => (GenericSkill)MemberwiseClone();

        public void RunRecharge(float dt)
        {
            if (stock >= maxStock) return;
            rechargeStopwatch += dt;
            while (stock < maxStock && rechargeStopwatch >= finalRechargeInterval)
            {
                stock++;
                rechargeStopwatch -= finalRechargeInterval;
            }
            if (stock >= maxStock) rechargeStopwatch = 0f;
        }
    }

    public class CharacterMotor : MonoBehaviour
    {
        public Vector3 velocity;
        public bool isGrounded;

        /// <summary>
        /// This stub divides by a fixed 100. The game's ApplyForce divides the force by the motor's
        /// mass.
        /// </summary>
        public void ApplyForce(Vector3 force, bool alwaysApply = false, bool disableAirControlUntilCollision = false) => velocity += force / 100f;
    }

    public class InputBankTest : MonoBehaviour
    {
        public Vector3 aimDirection = Vector3.forward;
        public Vector3 aimOrigin;
        public ButtonState skill4;

        public struct ButtonState
        {
            public bool down;
            public bool justPressed;
            public bool hasPressBeenClaimed;
        }
    }

    public class CharacterMaster : MonoBehaviour
    {
        public bool seekerRevivedOnce;
        public bool seekerSelfRevive;
        public bool seekerRevitalize;
        public byte seekerChakraGate;
        public CharacterBody body;
        public bool dead;

        public CharacterBody GetBody() => body;
        public bool IsDeadAndOutOfLivesServer() => dead;
        public Vector3 CalculateSafeRespawnPosition() => body ? body.transform.position : Vector3.zero;

        /// <summary>
        /// This stub moves and refills the existing body. The game's Respawn spawns a new body for
        /// the master at the given position.
        /// </summary>
        public CharacterBody Respawn(Vector3 footPosition, Quaternion rotation, bool wasRevivedMidStage = false)
        {
            dead = false;
            if (body)
            {
                body.transform.position = footPosition;
                body.healthComponent.health = body.maxHealth;
            }
            return body;
        }

        /// <summary>Returns whether the body is revived; the revive itself is scheduled with Invoke.</summary>
        public bool TryReviveOnBodyDeath(CharacterBody body) => (bool)HookEndpoint.Run(M.GetCurrentMethod(), a => false, this, body);

        public void RespawnSeekerRevive() => Respawn(CalculateSafeRespawnPosition(), Quaternion.identity, true);
    }

    public class PlayerCharacterMasterController : MonoBehaviour
    {
        public static readonly List<PlayerCharacterMasterController> instances = new();
        public bool isConnected = true;
        public CharacterMaster master => GetComponent<CharacterMaster>();
    }

    public class Run
    {
        public static Run instance { get; set; }
        public DifficultyIndex selectedDifficulty { get; set; }
    }

    public class EntityStateMachine : MonoBehaviour
    {
        public string customName = "Body";
        public EntityStates.EntityState state;
        public EntityStates.SerializableEntityStateType initialStateType;
        public EntityStates.SerializableEntityStateType mainStateType;

        /// <summary>Leaves the current state and enters the new one.</summary>
        public void SetState(EntityStates.EntityState newState)
        {
            state?.OnExit();
            state = newState;
            newState.outer = this;
            newState.OnEnter();
        }

        /// <summary>
        /// This stub always enters Idle. The game's SetNextStateToMain enters a new state of the
        /// machine's mainStateType.
        /// </summary>
        public void SetNextStateToMain() => SetState(new EntityStates.Idle());

        /// <summary>Runs the state's fixed updates over the given time.</summary>
        public void Simulate(float seconds)
        {
            for (float t = 0f; t < seconds; t += Time.fixedDeltaTime)
            {
                state.fixedAge += Time.fixedDeltaTime;
                state.FixedUpdate();
                GetComponent<CharacterBody>()?.FixedUpdate(Time.fixedDeltaTime);
            }
        }
    }

    public class DotController : MonoBehaviour
    {
        public enum DotIndex { None = -1, Bleed, Burn, Helfire, PercentBurn, Poison, Blight, SuperBleed, Count }

        public class DotDef
        {
            public float interval;
            public float damageCoefficient;
            public DamageColorIndex damageColorIndex;
            public BuffDef associatedBuff;
        }

        public class DotStack
        {
            public DotIndex dotIndex;
            public GameObject attackerObject;
            public float timer;
            public float totalDuration;
            public float damage;
        }

        public static DotDef[] dotDefs = Enumerable.Range(0, (int)DotIndex.Count).Select(i => new DotDef
        {
            interval = 0.25f,
            damageCoefficient = 0.25f,
            associatedBuff = (DotIndex)i == DotIndex.Blight ? RoR2Content.Buffs.Blight : null
        }).ToArray();

        public readonly List<DotStack> dotStackList = new();
        public GameObject victimObject;
        readonly Dictionary<DotIndex, float> tickTimers = new();

        public static DotController FindDotController(GameObject victim) => victim.GetComponent<DotController>();

        public static void InflictDot(ref InflictDotInfo info)
        {
            if (!info.victimObject || !info.victimObject.GetComponent<HealthComponent>()) return;
            DotController controller = FindDotController(info.victimObject) ?? info.victimObject.AddComponent<DotController>();
            controller.victimObject = info.victimObject;
            controller.AddDot(info.attackerObject, info.duration, null, info.dotIndex, info.damageMultiplier, info.procChainMask, info.maxStacksFromAttacker, info.totalDamage, null);
        }

        /// <summary>
        /// Adds a stack of the dot with its own timer and buff stack; with maxStacksFromAttacker
        /// reached, the attacker's oldest stack is refreshed instead.
        /// </summary>
        public void AddDot(GameObject attackerObject, float duration, HurtBox hitHurtBox, DotIndex dotIndex, float damageMultiplier, ProcChainMask procChainMask, uint? maxStacksFromAttacker, float? totalDamage, DotIndex? preUpgradeDotIndex) =>
            HookEndpoint.Run(M.GetCurrentMethod(), a =>
            {
                DotDef def = dotDefs[(int)dotIndex];
                var body = attackerObject ? attackerObject.GetComponent<CharacterBody>() : null;
                var own = dotStackList.Where(s => s.dotIndex == dotIndex && s.attackerObject == attackerObject).ToList();
                if (maxStacksFromAttacker.HasValue && own.Count >= maxStacksFromAttacker.Value)
                {
                    own[0].timer = own[0].totalDuration = duration;
                    return null;
                }
                dotStackList.Add(new DotStack
                {
                    dotIndex = dotIndex,
                    attackerObject = attackerObject,
                    timer = duration,
                    totalDuration = duration,
                    damage = (body ? body.damage : 0f) * def.damageCoefficient * damageMultiplier
                });
                GetComponent<CharacterBody>()?.AddBuff(def.associatedBuff);
                return null;
            }, this, attackerObject, duration, hitHurtBox, dotIndex, damageMultiplier, procChainMask, maxStacksFromAttacker, totalDamage, preUpgradeDotIndex);

        /// <summary>Passes game time: each stack deals its damage every interval and runs out.</summary>
        public void FixedUpdate(float deltaTime)
        {
            foreach (var group in dotStackList.GroupBy(s => s.dotIndex).ToList())
            {
                DotDef def = dotDefs[(int)group.Key];
                tickTimers[group.Key] = tickTimers.GetValueOrDefault(group.Key) + deltaTime;
                while (tickTimers[group.Key] >= def.interval)
                {
                    tickTimers[group.Key] -= def.interval;
                    foreach (DotStack stack in group)
                        GetComponent<HealthComponent>()?.TakeDamage(new DamageInfo { damage = stack.damage, attacker = stack.attackerObject, damageColorIndex = def.damageColorIndex, procCoefficient = 0f });
                }
                foreach (DotStack stack in group)
                {
                    stack.timer -= deltaTime;
                    if (stack.timer > 0f) continue;
                    dotStackList.Remove(stack);
                    GetComponent<CharacterBody>()?.RemoveBuff(def.associatedBuff);
                }
            }
        }
    }

    public struct InflictDotInfo
    {
        public GameObject victimObject;
        public GameObject attackerObject;
        public DotController.DotIndex dotIndex;
        public float duration;
        public float damageMultiplier;
        public ProcChainMask procChainMask;
        public uint? maxStacksFromAttacker;
        public float? totalDamage;
    }

    public struct LayerMask
    {
        public int value;
    }

    public static class LayerIndex
    {
        public static class CommonMasks
        {
            public static LayerMask bullet = new LayerMask { value = 1 };
            public static LayerMask interactable = new LayerMask { value = 2 };
        }
    }

    /// <summary>
    /// A hitscan attack: it hits every other body in the scene lying along its aim within
    /// maxDistance, each with a DamageInfo carrying the bullet's damage and damage type.
    /// </summary>
    public class BulletAttack
    {
        public enum FalloffModel { None, DefaultBullet, Buckshot }

        public GameObject owner;
        public GameObject weapon;
        public Vector3 origin;
        public Vector3 aimVector = Vector3.forward;
        public float damage;
        public float procCoefficient = 1f;
        public bool isCrit;
        public float maxDistance = 200f;
        public FalloffModel falloffModel = FalloffModel.DefaultBullet;
        public DamageTypeCombo damageType;
        public LayerMask stopperMask = LayerIndex.CommonMasks.bullet;
        public GameObject tracerEffectPrefab;

        public void Fire()
        {
            // A body is hit when its position lies within maxDistance and nearly straight along
            // the aim. falloffModel, stopperMask and tracerEffectPrefab are ignored. The game's
            // bullets raycast against hurtboxes, stop at walls and lose damage with distance by
            // the falloff model.
            foreach (CharacterBody target in CharacterBody.instancesList.ToList())
            {
                if (!target || target.gameObject == owner) continue;
                Vector3 to = target.transform.position - origin;
                if (to.magnitude > maxDistance || Vector3.Dot(to.normalized, aimVector.normalized) < 0.99f) continue;
                target.healthComponent.TakeDamage(new DamageInfo
                {
                    damage = damage,
                    attacker = owner,
                    inflictor = weapon,
                    crit = isCrit,
                    procCoefficient = procCoefficient,
                    position = target.transform.position,
                    damageType = damageType
                });
            }
        }
    }

    public class OverlapAttack
    {
        public DamageTypeCombo damageType;
        public float damage;
    }

    public class BlastAttack
    {
        public struct Result
        {
            public int hitCount;
        }
    }

    public class SetStateOnHurt : MonoBehaviour
    {
        public EntityStateMachine targetStateMachine;
        public bool spawnedOverNetwork = true;
        public bool canBeFrozen = true;
        public bool canBeStunned = true;
        public float frozenDuration;

        public void OnTakeDamageServer(DamageReport damageReport) => HookEndpoint.Run(M.GetCurrentMethod(), a =>
        {
            var report = (DamageReport)a[1];
            // This stub only raises frozenDuration to 5 seconds. In the game, a Shock5s hit puts
            // the body into a shocked state.
            if ((report.damageInfo.damageType.damageType & DamageType.Shock5s) != 0 && canBeStunned) frozenDuration = Math.Max(frozenDuration, 5f);
            return null;
        }, this, damageReport);

        public void SetFrozen(float duration) => frozenDuration = duration;
    }

    public class VoidSurvivorController : MonoBehaviour
    {
        public float corruption;
        public float maxCorruption = 100f;
        public int voidItemCount;
        public float corruptionForFullHeal = -100f;
        public float corruptionPerCrit = 2f;

        public void AddCorruption(float amount) => corruption = Math.Clamp(corruption + amount, 0f, maxCorruption);

        public void OnInventoryChanged() => Stand.Run(M.GetCurrentMethod(), this, () => { });
        public void OnEnable() => Stand.Run(M.GetCurrentMethod(), this, () => { corruptionForFullHeal = -100f; corruptionPerCrit = 2f; });
    }

    public class SeekerController : MonoBehaviour
    {
        public SkillDef meditateSkillDef;
        public Vector3 randomDistanceForPlayerRespawn = new Vector3(3f, 3f, 3f);
        public byte pedalsValue;

        public CharacterBody characterBody => GetComponent<CharacterBody>();
        public GenericSkill specialSkillSlot => characterBody.skillLocator.special;

        public bool IsPositionWithinBounds(Vector3 position) => position.magnitude < 10000f;
        public Vector3 FindNewSpawnPosition(Vector3 position) => Vector3.zero;

        public void UnlockGateEffects(byte chakraGate) => HookEndpoint.Run(M.GetCurrentMethod(), a =>
        {
            characterBody.AddBuff(DLC2Content.Buffs.ChakraBuff);
            CallRpcSetPedalsValue((byte)a[1]);
            return null;
        }, this, chakraGate);

        public void CallRpcSetPedalsValue(byte value) => pedalsValue = value;

        /// <summary>A command runs on the server: from a client it is only sent, and nothing changes here.</summary>
        public void CallCmdRemoveChakraGate()
        {
            if (!UnityEngine.Networking.NetworkServer.active) return;
            CharacterMaster master = characterBody.master;
            if (master.seekerChakraGate > 0) master.seekerChakraGate--;
            characterBody.RemoveBuff(DLC2Content.Buffs.ChakraBuff);
        }
    }

    public class SojournVehicle : MonoBehaviour
    {
        public CharacterBody characterBody;
        public float totalHealth = 100f;

        public void Start() => Stand.Run(M.GetCurrentMethod(), this, () => { });
    }
}

namespace RoR2.ContentManagement
{
    public class NamedAssetCollection<T> : IEnumerable<T>
    {
        readonly List<T> items = new();
        public void Add(T[] assets) => items.AddRange(assets);
        public int Length => items.Count;
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class ContentPack
    {
        public string identifier;
        public NamedAssetCollection<BuffDef> buffDefs = new();
        public NamedAssetCollection<EffectDef> effectDefs = new();
        public NamedAssetCollection<GameObject> projectilePrefabs = new();

        public static void Copy(ContentPack src, ContentPack dest)
        {
            dest.identifier = src.identifier;
            dest.buffDefs.Add(src.buffDefs.ToArray());
            dest.effectDefs.Add(src.effectDefs.ToArray());
            dest.projectilePrefabs.Add(src.projectilePrefabs.ToArray());
        }
    }

    public class ReadOnlyContentPack
    {
        internal ReadOnlyContentPack(ContentPack pack) => this.pack = pack;
        readonly ContentPack pack;
        public string identifier => pack.identifier;
        public IEnumerable<BuffDef> buffDefs => pack.buffDefs;
        public IEnumerable<EffectDef> effectDefs => pack.effectDefs;
        public IEnumerable<GameObject> projectilePrefabs => pack.projectilePrefabs;
    }

    public class ProgressArgs
    {
        public float progress;
        public void ReportProgress(float value) => progress = value;
    }

    public class LoadStaticContentAsyncArgs : ProgressArgs { }
    public class GetContentPackAsyncArgs : ProgressArgs { public ContentPack output = new ContentPack(); }
    public class FinalizeAsyncArgs : ProgressArgs { }

    public interface IContentPackProvider
    {
        string identifier { get; }
        IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args);
        IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args);
        IEnumerator FinalizeAsync(FinalizeAsyncArgs args);
    }

    public static class ContentManager
    {
        public delegate void AddContentPackProviderDelegate(IContentPackProvider contentPackProvider);
        public static event Action<AddContentPackProviderDelegate> collectContentPackProviders;

        public static List<ReadOnlyContentPack> allLoadedContentPacks { get; } = new();

        /// <summary>
        /// Collects the providers, runs each one's load, generate and finalize steps to the end,
        /// and registers the buffs of the packs it gets.
        /// </summary>
        public static void LoadContentPacks()
        {
            var providers = new List<IContentPackProvider>();
            collectContentPackProviders?.Invoke(providers.Add);
            foreach (IContentPackProvider provider in providers)
            {
                Drain(provider.LoadStaticContentAsync(new LoadStaticContentAsyncArgs()));
                var generate = new GetContentPackAsyncArgs();
                Drain(provider.GenerateContentPackAsync(generate));
                Drain(provider.FinalizeAsync(new FinalizeAsyncArgs()));
                // Only buffs get catalog indices here. The game also registers the packs' effects,
                // projectiles and other content in their catalogs.
                foreach (BuffDef buff in generate.output.buffDefs) BuffCatalog.Register(buff);
                allLoadedContentPacks.Add(new ReadOnlyContentPack(generate.output));
            }
        }

        static void Drain(IEnumerator routine)
        {
            while (routine.MoveNext()) { }
        }
    }
}

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public string skillDescriptionToken;
        public string[] keywordTokens = Array.Empty<string>();
        public Sprite icon;
        public float baseRechargeInterval = 4f;
        public int baseMaxStock = 1;
        public int rechargeStock = 1;
        public bool resetCooldownTimerOnUse;
        public bool isCooldownBlockedUntilManuallyReset;
        public bool cancelSprintingOnActivation = true;
        public bool canceledFromSprinting;
    }

    public class ReloadSkillDef : SkillDef { }
    public class SteppedSkillDef : SkillDef { }
    public class MercDashSkillDef : SkillDef { }

    public class VoidSurvivorSkillDef : SkillDef
    {
        public float minimumCorruption;
    }
}

namespace RoR2.Projectile
{
    public class ProjectileController : MonoBehaviour
    {
        public GameObject owner;
        public GameObject ghostPrefab;
        public float procCoefficient = 1f;
    }

    public class ProjectileDamage : MonoBehaviour
    {
        public float damage;
        public bool crit;
        public float force;
        public DamageTypeCombo damageType;
    }

    public class ProjectileDotZone : MonoBehaviour
    {
        public float damageCoefficient = 1f;
        public float fireFrequency = 1f;
        public float resetFrequency = 1f;
        public float overlapProcCoefficient = 1f;
    }

    public class ProjectileImpactExplosion : MonoBehaviour
    {
        public float blastRadius = 1f;
        public float blastDamageCoefficient = 1f;
        public GameObject impactEffect;
    }

    public struct FireProjectileInfo
    {
        public GameObject projectilePrefab;
        public Vector3 position;
        public Quaternion rotation;
        public GameObject owner;
        public float damage;
        public float force;
        public bool crit;
        public DamageTypeCombo? damageTypeOverride;
    }

    /// <summary>Fires a projectile: a copy of the prefab owned by the shooter, carrying the given damage.</summary>
    public class ProjectileManager
    {
        public static ProjectileManager instance = new ProjectileManager();

        /// <summary>Every projectile fired, in order.</summary>
        public readonly List<GameObject> fired = new();

        public void FireProjectile(FireProjectileInfo info)
        {
            GameObject projectile = UnityEngine.Object.Instantiate(info.projectilePrefab, info.position, info.rotation);
            ProjectileController controller = projectile.GetComponent<ProjectileController>() ?? projectile.AddComponent<ProjectileController>();
            controller.owner = info.owner;
            ProjectileDamage damage = projectile.GetComponent<ProjectileDamage>() ?? projectile.AddComponent<ProjectileDamage>();
            damage.damage = info.damage;
            damage.crit = info.crit;
            damage.force = info.force;
            if (info.damageTypeOverride.HasValue) damage.damageType = info.damageTypeOverride.Value;
            fired.Add(projectile);
        }
    }

    public static class TrajectoryAimAssist
    {
        public static void ApplyTrajectoryAimAssist(ref Ray aimRay, GameObject projectilePrefab, GameObject owner, float strength) { }
    }

    public class UnseenHandHealingProjectile : MonoBehaviour
    {
        public bool addHealing = true;
        public bool addBarrier;
        public float fractionOfDamage = 0.1f;
        public int chakraCount;
        public ProjectileController projectileController => GetComponent<ProjectileController>();

        /// <summary>Heals (or shields) the owner for a fraction of the damage dealt.</summary>
        public void OnDamageInflictedServer(DamageReport damageReport) => HookEndpoint.Run(M.GetCurrentMethod(), a =>
        {
            var report = (DamageReport)a[1];
            HealthComponent owner = projectileController.owner ? projectileController.owner.GetComponent<HealthComponent>() : null;
            if (!owner) return null;
            if (addHealing) owner.Heal(report.damageDealt * fractionOfDamage, default);
            if (addBarrier) owner.AddBarrier(report.damageDealt * fractionOfDamage);
            return null;
        }, this, damageReport);
    }

    public class PalmBlastProjectileController : MonoBehaviour
    {
        public float damageCoefficient = 5f;
        public float bonusDamageCoefficientPerStack = 1f;
        public float allyHealingPercent = 0.1f;
        public float bonusAllyHealingPercentPerStack = 0.01f;
        public int charactersHit;
        public int charactersNeeded = 3;
        public CharacterBody ownerBody;

        public void OnInitialized(ProjectileController controller) => HookEndpoint.Run(M.GetCurrentMethod(), a =>
        {
            ownerBody = controller.owner ? controller.owner.GetComponent<CharacterBody>() : null;
            return null;
        }, this, controller);

        /// <summary>Counts a hit; true once three targets, or a single boss, have been hit.</summary>
        public bool IncreaseCharactersHit(bool isSpecialEnemy) => (bool)HookEndpoint.Run(M.GetCurrentMethod(), a =>
        {
            charactersHit++;
            return (bool)a[1] || charactersHit == charactersNeeded;
        }, this, isSpecialEnemy);
    }

    public class SoulSpiralProjectile : MonoBehaviour
    {
        public float angle;
    }

    public class SoulSpiralOrbiter : MonoBehaviour
    {
        public float orbitSpeed = 180f;

        /// <summary>Moves each spiral along its orbit by one fixed step.</summary>
        public void UpdateSpirals(ref SoulSpiralProjectile[] array)
        {
            object[] args = { this, array };
            HookEndpoint.Run(M.GetCurrentMethod(), a =>
            {
                foreach (SoulSpiralProjectile spiral in (SoulSpiralProjectile[])a[1]) spiral.angle += orbitSpeed * Time.fixedDeltaTime;
                return null;
            }, args);
            array = (SoulSpiralProjectile[])args[1];
        }
    }
}

namespace RoR2.Orbs
{
    public class DelayedHitOrb
    {
        public HurtBox target;
        public GameObject attacker;
        public float damageValue;
        public bool isCrit;
        public GameObject delayedEffectPrefab;
        public DamageTypeCombo damageType;

        /// <summary>The orb lands: its target takes the orb's damage.</summary>
        public void OnArrival() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            if (target && target.healthComponent)
                target.healthComponent.TakeDamage(new DamageInfo { damage = damageValue, attacker = attacker, crit = isCrit, damageType = damageType, inflictedHurtbox = target });
        });
    }
}

namespace RoR2.CharacterSpeech
{
    public class CharacterSpeechController : MonoBehaviour { }
}

namespace RoR2.Items
{
    public class BaseItemBodyBehavior : MonoBehaviour { }
}

namespace RoR2.Networking
{
    public class NetworkManagerSystem : MonoBehaviour { }
}

namespace RoR2.UI
{
    public class HUD : MonoBehaviour { }
}

namespace HG
{
    public static class ArrayUtils
    {
        public static T GetSafe<T>(T[] array, int index) => index >= 0 && index < array.Length ? array[index] : default;
    }
}

namespace EntityStates
{
    using RoR2;

    public enum InterruptPriority { Any, Skill, PrioritySkill, Pain, Frozen, Vehicle, Death }

    public struct SerializableEntityStateType
    {
        public Type stateType;
        public SerializableEntityStateType(Type stateType) => this.stateType = stateType;
    }

    public class EntityState
    {
        public EntityStateMachine outer;
        public float fixedAge;
        public float age;

        public GameObject gameObject => outer.gameObject;
        public Transform transform => outer.transform;
        public CharacterBody characterBody => gameObject.GetComponent<CharacterBody>();
        public HealthComponent healthComponent => gameObject.GetComponent<HealthComponent>();
        public SkillLocator skillLocator => gameObject.GetComponent<SkillLocator>();
        public CharacterMotor characterMotor => gameObject.GetComponent<CharacterMotor>();
        public InputBankTest inputBank => gameObject.GetComponent<InputBankTest>();
        /// <summary>
        /// This stub always gives true. In the game it is true only where this client has network
        /// authority over the body.
        /// </summary>
        public bool isAuthority => true;
        public bool isGrounded => characterMotor && characterMotor.isGrounded;

        public virtual void OnEnter() { }
        public virtual void OnExit() { }
        public virtual void FixedUpdate() { }
        public virtual void Update() { }
        public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Skill;

        public Ray GetAimRay() => new Ray(inputBank ? inputBank.aimOrigin : transform.position, inputBank ? inputBank.aimDirection : Vector3.forward);
        /// <summary>
        /// This stub searches the body object's own children by name. The game looks the name up in
        /// the model's ChildLocator.
        /// </summary>
        public Transform FindModelChild(string childName) => transform.Find(childName);
        public void PlayAnimation(string layerName, int animationStateHash) { }
        public void PlayAnimation(string layerName, int animationStateHash, int playbackRateParamHash, float duration) { }
    }

    public class Idle : EntityState { }

    public class BaseState : EntityState
    {
        public float attackSpeedStat = 1f;
        public float damageStat;
        public float critStat;
        public float moveSpeedStat;

        public override void OnEnter()
        {
            if (characterBody)
            {
                attackSpeedStat = characterBody.attackSpeed;
                damageStat = characterBody.damage;
                critStat = characterBody.crit;
                moveSpeedStat = characterBody.moveSpeed;
            }
        }

        public bool RollCrit() => characterBody && Util.CheckRoll(critStat);
    }

    /// <summary>Fires one projectile on entering: damageStat × damageCoefficient.</summary>
    public class GenericProjectileBaseState : BaseState
    {
        public GameObject projectilePrefab = new GameObject("GenericProjectile");
        public float damageCoefficient = 1f;
        public float force;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            base.OnEnter();
            FireProjectile();
        });

        public void FireProjectile()
        {
            Ray aimRay = GetAimRay();
            var info = new FireProjectileInfo
            {
                projectilePrefab = projectilePrefab,
                position = aimRay.origin,
                rotation = Util.QuaternionSafeLookRotation(aimRay.direction),
                owner = gameObject,
                damage = damageStat * damageCoefficient,
                force = force,
                crit = RollCrit()
            };
            ModifyProjectileInfo(ref info);
            ProjectileManager.instance.FireProjectile(info);
        }

        public virtual void ModifyProjectileInfo(ref FireProjectileInfo fireProjectileInfo) { }
    }

    /// <summary>Fires one bullet on entering: damageStat × damageCoefficient.</summary>
    public class GenericBulletBaseState : BaseState
    {
        public float damageCoefficient = 1f;
        public float maxDistance = 200f;
        public GameObject tracerEffectPrefab;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            base.OnEnter();
            FireBullet(GetAimRay());
        });

        public void FireBullet(Ray aimRay)
        {
            var bullet = new BulletAttack
            {
                owner = gameObject,
                origin = aimRay.origin,
                aimVector = aimRay.direction,
                damage = damageStat * damageCoefficient,
                isCrit = RollCrit(),
                maxDistance = maxDistance,
                tracerEffectPrefab = tracerEffectPrefab
            };
            ModifyBullet(bullet);
            bullet.Fire();
        }

        public void ModifyBullet(BulletAttack bulletAttack) => HookEndpoint.Run(M.GetCurrentMethod(), a => null, this, bulletAttack);
    }

    /// <summary>A melee swing: its overlap attack carries damageStat × damageCoefficient.</summary>
    public class BasicMeleeAttack : BaseState
    {
        public float damageCoefficient = 1f;
        public OverlapAttack overlapAttack;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            base.OnEnter();
            overlapAttack = new OverlapAttack { damage = damageStat * damageCoefficient };
        });
    }

    public class FireFlower2 : BaseState
    {
        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }
}

namespace EntityStates.Commando
{
    public class DodgeState : BaseState
    {
        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class SlideState : BaseState
    {
        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }
}

namespace EntityStates.Commando.CommandoWeapon
{
    public class FirePistol2 : BaseState
    {
        public static float baseDuration = 0.2f;
    }

    public class FireBarrage : BaseState
    {
        public static int baseBulletCount = 6;
        public static float baseDurationBetweenShots = 0.12f;
    }

    public class FireFMJ : GenericProjectileBaseState { }
    public class FireShotgunBlast : GenericBulletBaseState { }

    public class ThrowGrenade : GenericProjectileBaseState
    {
        public override void ModifyProjectileInfo(ref FireProjectileInfo fireProjectileInfo)
        {
            object[] args = { this, fireProjectileInfo };
            HookEndpoint.Run(M.GetCurrentMethod(), a => null, args);
            fireProjectileInfo = (FireProjectileInfo)args[1];
        }
    }
}

namespace EntityStates.Commando.StickyGrenade
{
    using RoR2;

    public class StickyGrenadeExplodeState : BaseState
    {
        public static float damageCoefficient = 1.8f;
        public ProjectileDamage projectileDamage = new ProjectileDamage();
        public DamageTypeCombo explosionDamageType;

        public void Fire() => Stand.Run(M.GetCurrentMethod(), this, () => { explosionDamageType = projectileDamage.damageType; });
    }
}

namespace EntityStates.Huntress
{
    public class ArrowRain : BaseState
    {
        public static float arrowRainRadius = 7.5f;
        public static GameObject projectilePrefab = UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Huntress/ArrowRainProjectile.prefab").WaitForCompletion();

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class BlinkState : BaseState
    {
        public override void OnExit() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnExit());
    }

    public class MiniBlinkState : BlinkState { }
}

namespace EntityStates.Huntress.HuntressWeapon
{
    public class FireSeekingArrow : BaseState
    {
        public float baseDuration = 2f;
        public float orbDamageCoefficient = 1.5f;
        public float orbProcCoefficient = 1f;
        public float arrowDamage;

        /// <summary>The arrow's damage is damageStat × orbDamageCoefficient.</summary>
        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            base.OnEnter();
            arrowDamage = damageStat * orbDamageCoefficient;
        });
    }

    public class FireFlurrySeekingArrow : FireSeekingArrow
    {
        public FireFlurrySeekingArrow()
        {
            orbDamageCoefficient = 1f;
            orbProcCoefficient = 0.7f;
        }
    }
}

namespace EntityStates.Bandit2.Weapon
{
    public class SlashBlade : BasicMeleeAttack
    {
        public static float selfForceStrength = 1000f;
    }

    public class Bandit2FirePrimaryBase : GenericBulletBaseState
    {
        public float minimumBaseDuration = 0.3f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class Bandit2FireRifle : Bandit2FirePrimaryBase { }

    /// <summary>Throws maxShivCount shivs, one FireShiv each.</summary>
    public class Bandit2FireShiv : BaseState
    {
        public static float baseDelayBetweenShivs = 0.1f;
        public static GameObject muzzleEffectPrefab;
        public static string muzzleString = "MuzzleShiv";
        public GameObject projectilePrefab = new GameObject("Bandit2ShivProjectile");
        public float force;
        public int maxShivCount = 2;
        public int shivCount;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            base.OnEnter();
            for (shivCount = 1; shivCount <= maxShivCount; shivCount++) FireShiv();
        });

        public void FireShiv() => Stand.Run(M.GetCurrentMethod(), this, () => ProjectileManager.instance.FireProjectile(new FireProjectileInfo
        {
            projectilePrefab = projectilePrefab,
            owner = gameObject,
            damage = damageStat,
            damageTypeOverride = new RoR2.DamageTypeCombo(RoR2.DamageType.Generic, RoR2.DamageTypeExtended.Generic, RoR2.DamageSource.Secondary)
        }));
    }

    public class BaseSidearmState : BaseState
    {
        public override InterruptPriority GetMinimumInterruptPriority() => Stand.Run(M.GetCurrentMethod(), this, () => InterruptPriority.PrioritySkill);
    }

    public class BaseFireSidearmRevolverState : BaseSidearmState
    {
        public float damageCoefficient = 6f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class FireSidearmResetRevolver : BaseFireSidearmRevolverState { }
}

namespace EntityStates.Mage
{
    public class FlyUpState : BaseState
    {
        public static float duration = 1.65f;

        public override void FixedUpdate() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            if (fixedAge >= duration) outer.SetNextStateToMain();
        });
    }
}

namespace EntityStates.Mage.Weapon
{
    /// <summary>
    /// The Artificer's utility: on entering it charges, then fires waveCount waves of bolts, one
    /// from each hand, fireInterval apart.
    /// </summary>
    public class FireEarthShards : BaseState
    {
        public static float baseDuration = 1f;
        public static int maxProjectiles = 8;
        public static float fireTime = 0.5f;
        public static float damageCoefficient = 1f;
        public static float selfKnockbackSpeed = 10f;
        public static string enterSoundString = "Play_mage_m2_charge";
        public static string attackSoundString = "Play_mage_m2_shoot";
        public static string muzzleString = "MuzzleBetween";
        public static int PrepWallStateHash = 1, PrepWallParamHash = 2, FireWallStateHash = 3;
        public static GameObject projectilePrefab = new GameObject("MageEarthShardProjectile");

        public float duration;
        public int waveCount = 1;
        public float fireInterval;
        public bool isCrit;
        public bool startedStateGrounded;
        public GameObject chargeEffect;
        public Vector3 aimVector;
        public int wavesFired;
        float fireStopwatch;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            base.OnEnter();
            duration = baseDuration / attackSpeedStat;
            fireInterval = duration * fireTime;
        });

        public override void FixedUpdate()
        {
            fireStopwatch += Time.fixedDeltaTime;
            while (wavesFired < waveCount && fireStopwatch >= fireInterval)
            {
                fireStopwatch -= fireInterval;
                wavesFired++;
                PlayAttackEffect();
                foreach (string muzzle in new[] { "MuzzleLeft", "MuzzleRight" }) FireBolt(muzzle);
            }
            if (wavesFired >= waveCount && fixedAge >= duration) outer.SetNextStateToMain();
        }

        void FireBolt(string muzzle)
        {
            ProjectileManager.instance.FireProjectile(new FireProjectileInfo
            {
                projectilePrefab = projectilePrefab,
                position = transform.position,
                rotation = Util.QuaternionSafeLookRotation(GetAimRay().direction),
                owner = gameObject,
                damage = damageStat * damageCoefficient,
                crit = isCrit
            });
        }

        public void PlayAttackEffect() => Stand.Run(M.GetCurrentMethod(), this, () => DestroyChargeEffect());

        public void DestroyChargeEffect()
        {
            if (chargeEffect) UnityEngine.Object.Destroy(chargeEffect);
        }
    }

    /// <summary>Fires one bolt on entering: damageStat × damageCoefficient.</summary>
    public class FireFireBolt : BaseState
    {
        public GameObject projectilePrefab;
        public float damageCoefficient = 2.2f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            base.OnEnter();
            ProjectileManager.instance.FireProjectile(new FireProjectileInfo { projectilePrefab = projectilePrefab, owner = gameObject, damage = damageStat * damageCoefficient });
        });
    }

    /// <summary>The Plasma Bolt: the fire bolt's state, set up with the lightning bolt prefab.</summary>
    public class FireLightningBolt : FireFireBolt
    {
        public FireLightningBolt() => projectilePrefab = UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Mage.MageLightningboltBasic_prefab).WaitForCompletion();
    }

    public class ThrowIcebomb : BaseState
    {
        public float charge;

        public void ModifyProjectile(ref FireProjectileInfo fireProjectileInfo)
        {
            object[] args = { this, fireProjectileInfo };
            HookEndpoint.Run(M.GetCurrentMethod(), a => null, args);
            fireProjectileInfo = (FireProjectileInfo)args[1];
        }
    }

    public class Flamethrower : BaseState
    {
        public static float baseEntryDuration = 1f;
        public static float ignitePercentChance = 50f;
        public float tickDamageCoefficient = 1f;
        public float maxDistance = 20f;
        public bool hasBegunFlamethrower;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());

        public override void FixedUpdate() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            if (fixedAge >= baseEntryDuration) hasBegunFlamethrower = true;
        });
    }
}

namespace EntityStates.Merc
{
    using RoR2;

    public class Assaulter2 : BasicMeleeAttack { }

    public class WhirlwindBase : BaseState
    {
        public float baseDamageCoefficient = 2f;
        public int swingCount;
        public OverlapAttack overlapAttack = new OverlapAttack();

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
        public override void FixedUpdate() => Stand.Run(M.GetCurrentMethod(), this, () => { });
    }

    public class FocusedAssaultDash : BaseState
    {
        public float delayedDamageCoefficient = 7f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class EvisDash : BaseState
    {
        public override void FixedUpdate() => Stand.Run(M.GetCurrentMethod(), this, () => { });
    }

    public class Evis : BaseState
    {
        public static float damageFrequency = 7f;
        public static float damageCoefficient = 1.1f;
        public static GameObject hitEffectPrefab = new GameObject("OmniImpactVFXSlashMerc");
    }
}

namespace EntityStates.Merc.Weapon
{
    public class GroundLight2 : BasicMeleeAttack { }
}

namespace EntityStates.Treebot
{
    public class Proliferation : BaseState
    {
        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class TreebotFireFruitSeed : BaseState
    {
        public float baseDuration = 1f;
        public float damageCoefficient = 3f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }
}

namespace EntityStates.Treebot.Weapon
{
    using RoR2;

    /// <summary>Firing the mortar costs healthCostFraction of the body's health.</summary>
    public class AimMortar2 : BaseState
    {
        public float healthCostFraction = 0.15f;

        public void OnProjectileFiredLocal() => Stand.Run(M.GetCurrentMethod(), this, () =>
            healthComponent.TakeDamage(new DamageInfo
            {
                damage = healthComponent.combinedHealth * healthCostFraction,
                position = transform.position,
                damageType = DamageType.NonLethal | DamageType.BypassArmor
            }));
    }

    public class AimMortarRain : AimMortar2 { }

    public class FirePlantSonicBoom : BaseState
    {
        public static float healthCostFraction = 0.2f;
        public static float procCoefficient = 0.5f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }
}

namespace EntityStates.Croco
{
    using RoR2;

    public class Slash : BasicMeleeAttack
    {
        public static float comboFinisherDamageCoefficient = 4f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class Bite : BasicMeleeAttack
    {
        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class BaseLeap : BaseState
    {
        public float blastDamageCoefficient = 3.2f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());

        public BlastAttack.Result DetonateAuthority() => new BlastAttack.Result();
    }

    public class ChainableLeap : BaseLeap
    {
        public static float refundPerHit = 2f;

        public void DoImpactAuthority() => Stand.Run(M.GetCurrentMethod(), this, () => { DetonateAuthority(); });
    }
}

namespace EntityStates.VoidSurvivor
{
    public class CorruptionTransitionBase : BaseState
    {
        public float duration = 1f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class EnterCorruptionTransition : CorruptionTransitionBase { }
    public class ExitCorruptionTransition : CorruptionTransitionBase { }

    /// <summary>A blink: the body moves at GetVelocity each fixed update for duration.</summary>
    public class VoidBlinkBase : BaseState
    {
        public float duration = 0.3f;
        public float speedCoefficient = 2f;
        public Vector3 forwardVector = Vector3.forward;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
        public override void OnExit() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnExit());

        public override void FixedUpdate()
        {
            if (characterMotor) characterMotor.velocity = GetVelocity();
            if (fixedAge >= duration) outer.SetNextStateToMain();
        }

        public Vector3 GetVelocity() => Stand.Run(M.GetCurrentMethod(), this, () => forwardVector * speedCoefficient * moveSpeedStat);

        public class VoidBlinkUp : VoidBlinkBase { }
        public class VoidBlinkDown : VoidBlinkBase { }
    }
}

namespace EntityStates.VoidSurvivor.Weapon
{
    public class FireHandBeam : BaseState
    {
        public float baseDuration = 0.3f;
        public float damageCoefficient = 3f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class FireCorruptHandBeam : BaseState
    {
        public float tickRate = 5f;

        public void FireBullet() => Stand.Run(M.GetCurrentMethod(), this, () => { });
    }

    public class ChargeMegaBlaster : BaseState
    {
        public float duration = 1f;

        public override void FixedUpdate() => Stand.Run(M.GetCurrentMethod(), this, () => { });
    }

    public class ReadyMegaBlaster : BaseState
    {
        public override void FixedUpdate() => Stand.Run(M.GetCurrentMethod(), this, () => { });
    }

    public class FireMegaBlasterBase : BaseState
    {
        public float damageCoefficient = 4f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class FireMegaBlasterBig : FireMegaBlasterBase { }

    public class FireCorruptDisks : BaseState
    {
        public float damageCoefficient = 11f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
        public void FireProjectiles() => Stand.Run(M.GetCurrentMethod(), this, () => { });
    }

    public class ChargeCrushBase : BaseState
    {
        public float baseDuration = 0.5f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class ChargeCrushCorruption : ChargeCrushBase { }
    public class ChargeCrushHealth : ChargeCrushBase { }

    /// <summary>Heals selfHealFraction of full health (or costs it, when negative) and changes corruption.</summary>
    public class CrushBase : BaseState
    {
        public float selfHealFraction = 0.25f;
        public float corruptionChange = -25f;
        public float baseDuration = 0.5f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            base.OnEnter();
            GetComponent<RoR2.VoidSurvivorController>()?.AddCorruption(corruptionChange);
            if (selfHealFraction > 0f) healthComponent.Heal(healthComponent.fullHealth * selfHealFraction, default);
            else healthComponent.TakeDamage(new RoR2.DamageInfo { damage = healthComponent.fullHealth * -selfHealFraction, damageType = RoR2.DamageType.NonLethal | RoR2.DamageType.BypassArmor });
        });

        T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class CrushCorruption : CrushBase { }
    public class CrushHealth : CrushBase { }
}

namespace EntityStates.Seeker
{
    public class SpiritPunch : BaseState
    {
        public enum Gauntlet { Left, Right, Explode }

        public Gauntlet gauntlet;
        public float baseDuration = 0.6f;
        public float paddingBetweenAttacks = 0.3f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class Reprieve : BaseState
    {
        public float barrierTranquilityGrowth = 0.01f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
    }

    public class Meditate : BaseState
    {
        public float startingOverShieldPercentage = 0.1f;
        public float healingExplosionAmount = 0.1f;
        public float damageCoefficient = 4f;
        public float duration = 5f;
        public float blastRadiusScaling = 0.2f;

        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () =>
        {
            base.OnEnter();
            healthComponent.AddBarrier(healthComponent.fullCombinedHealth * startingOverShieldPercentage);
        });

        public override void Update() => Stand.Run(M.GetCurrentMethod(), this, () => { });

        public float CalculateBlastEffectScale(int chakraAmount) =>
            (float)MonoMod.RuntimeDetour.HookEndpoint.Run(M.GetCurrentMethod(), a => 1f + blastRadiusScaling * (int)a[1], this, chakraAmount);
    }
}

namespace EntityStates.FalseSon
{
    public class ClubSwing : BasicMeleeAttack { }
    public class LunarSpikes : GenericProjectileBaseState { }

    public class LaserFather : GenericBulletBaseState
    {
        public override void OnEnter() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnEnter());
        public override void OnExit() => Stand.Run(M.GetCurrentMethod(), this, () => base.OnExit());
    }
}

namespace EntityStates.Engi
{
    public class EngiWeapon : BaseState { }
}
