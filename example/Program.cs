// The start: does the loader's and the game's part and no more. It creates the plug-in as BepInEx
// does, its config in BepInEx/config under the working folder, and calls Awake, runs the mod's
// content pack provider through ContentManager, fires RoR2Application.onLoad, and prints what the
// mod handed the game.
using System;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using EntityStates.Mage.Weapon;
using R2API;
using RoR2;
using RoR2.ContentManagement;
using RoR2.Skills;
using RoR2BepInExPack.GameAssetPathsBetter;
using UnityEngine;
using UnityEngine.AddressableAssets;
using ValreRex;

MainPlugin plugin = new GameObject("BepInEx_Manager").AddComponent<MainPlugin>();
Chainloader.PluginInfos[MainPlugin.PluginGUID] = plugin.Info;
plugin.Awake();

ContentManager.LoadContentPacks();
RoR2Application.InvokeOnLoad();

Console.WriteLine();
Console.WriteLine($"Config file: {plugin.Config.ConfigFilePath}");
foreach (ReadOnlyContentPack pack in ContentManager.allLoadedContentPacks)
{
    Console.WriteLine($"Content pack {pack.identifier}");
    Console.WriteLine($"  buffs:       {string.Join(", ", pack.buffDefs.Select(b => $"{b.name} (#{(int)b.buffIndex})"))}");
    Console.WriteLine($"  effects:     {string.Join(", ", pack.effectDefs.Select(e => e.prefabName))}");
    Console.WriteLine($"  projectiles: {string.Join(", ", pack.projectilePrefabs.Select(p => p.name))}");
}

SkillDef tectonicBlast = Addressables.LoadAssetAsync<SkillDef>(RoR2_Base_Mage.MageBodyFireEarthShards_asset).WaitForCompletion();
Console.WriteLine($"Tectonic Blast: {Language.GetString("MAGE_UTILITY_ALT_NAME")}, icon {tectonicBlast.icon?.name ?? "none"}, " +
    $"cooldown {tectonicBlast.baseRechargeInterval}s, projectile {FireEarthShards.projectilePrefab.name}");

Console.WriteLine($"Description texts ({LanguageAPI.Texts.Count}):");
foreach (var text in LanguageAPI.Texts.OrderBy(t => t.Key)) Console.WriteLine($"  {text.Key}: {text.Value}");
