/*
 * Checks what the plugin does at start: one test runs the example program in a fresh folder and
 * reads its log and config file, some start the game again in a child process with a config
 * snippet and read back one probe result, and one inspects the loaded content pack. Each Probes
 * method runs in that child process and returns a pipe-joined string, which the tests match after
 * "PROBE".
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EntityStates.Mage;
using R2API;
using RoR2;
using RoR2.ContentManagement;
using RoR2BepInExPack.GameAssetPathsBetter;
using ValreRex.Changes;
using ValreRex.Modules;
using Xunit;

namespace ValreRex.Tests
{
    /// <summary>What a probe reports from a next start in a child process.</summary>
    public static partial class Probes
    {
        /// <summary>
        /// A key maps to "True" when LanguageAPI has a text for it, so a fully enabled start gives
        /// "True|True|True" and each change left out turns its slot to "False".
        /// </summary>
        public static string Texts() => string.Join("|", new[] { "MAGE_UTILITY_ALT_NAME", "HUNTRESS_SPECIAL_DESCRIPTION", "HUNTRESS_PRIMARY_DESCRIPTION" }.Select(t => LanguageAPI.Get(t) != null));

        /// <summary>The age Ion Surge has after one update with its input released early.</summary>
        public static string IonSurgeAge()
        {
            CharacterBody mage = Game.Spawn(RoR2_Base_Mage.MageBody_prefab);
            FlyUpState surge = Game.Enter(mage, new FlyUpState());
            // The age is set to 0.1 before a single FixedUpdate so the returned value shows how
            // far that update moves it.
            surge.fixedAge = 0.1f;
            surge.FixedUpdate();
            return surge.fixedAge.ToString();
        }
    }

    public static partial class Probes
    {
        /// <summary>Whether the laser armours False Son, and which of the laser and club texts were added.</summary>
        public static string FalseSonLaser()
        {
            CharacterBody falseSon = Game.Spawn(RoR2_DLC2_FalseSon.FalseSonBody_prefab);
            Game.Enter(falseSon, new EntityStates.FalseSon.LaserFather());
            // Three slots in a fixed order: armour buff present, laser text added, club text
            // added.
            return $"{falseSon.HasBuff(BuffDefs.LaserArmorBuff)}|{LanguageAPI.Get("FALSESON_SPECIAL_DESCRIPTION") != null}|{LanguageAPI.Get("FALSESON_PRIMARY_DESCRIPTION") != null}";
        }
    }

    public class StartTests
    {
        [Fact]
        public void ExampleStartsThePluginWritesEverySwitchAndPrintsWhatItRegistered()
        {
            string folder = Path.Combine(Game.Folder, "example");
            Directory.CreateDirectory(folder);
            string output = Game.Run(Path.Combine(AppContext.BaseDirectory, "Example.dll"), folder);

            // Any logged error fails the run even when every expected line is printed.
            Assert.DoesNotContain("[Error", output);
            Assert.Contains("effects:     BraleriaHuntressArrowRain, TracerStormboundAurelioniteLaser", output);
            Assert.Contains("projectiles: BraleriaVolcanicBlast", output);
            Assert.Contains("Tectonic Blast: Volcanic Blast, icon texVolcanicBlastAlt, cooldown 6s, projectile BraleriaVolcanicBlast", output);
            Assert.Contains("FALSESON_SPECIAL_DESCRIPTION: Fire a laser", output);
            string config = File.ReadAllText(Path.Combine(folder, "BepInEx", "config", "com.Renvirix.ValreRex.cfg"));
            // The pattern counts lines that do not start with '#' and end in " = true", so comment
            // lines are skipped and 78 is the number of switches written, all on by default.
            Assert.Equal(78, Regex.Matches(config, "^[^#].* = true$", RegexOptions.Multiline).Count);
            Assert.DoesNotContain("= false", config);
        }

        [Fact]
        public void SwitchSetFalseInTheFileLeavesItsChangeOutOnTheNextStart()
        {
            string output = Game.NextStart("[Artificer]\nEnable Changes = false\n\n[Huntress]\nArrow Rain = false\n", nameof(Probes.Texts));

            // With the Artificer section off, the alt utility name is gone, Arrow Rain off removes
            // the special description, and the primary description, under neither switch, stays.
            Assert.Contains("PROBE False|False|True", output);
        }

        [Fact]
        public void FalseSonLaserSwitchSetFalseLeavesTheLaserChangeOut()
        {
            string output = Game.NextStart("[False Son]\nLaser of the Father = false\n", nameof(Probes.FalseSonLaser));

            Assert.Contains("PROBE False|False|True", output);
        }

        [Fact]
        public void IonSurgeFollowsItsOwnSwitchNotTectonicBlasts()
        {
            string output = Game.NextStart("[Artificer]\nTectonic Blast = false\n", nameof(Probes.IonSurgeAge));

            // 0.8 is expected even though Tectonic Blast is off, so Ion Surge's change is still
            // applied.
            Assert.Contains("PROBE 0.8", output);
        }

        [Fact]
        public void ContentPackHandsTheGameTheModsBuffsEffectsAndProjectiles()
        {
            Game.Start();
            // Single throws if no loaded pack has this identifier or more than one does.
            ReadOnlyContentPack pack = ContentManager.allLoadedContentPacks.Single(p => p.identifier == "com.Renvirix.ValreRex");

            // Assert.Equal on sequences checks order as well as members, so registration order is
            // part of the test.
            Assert.Equal(new[] { BuffDefs.GrowthBuff, BuffDefs.LaserArmorBuff, BuffDefs.BlinkSpeedBuff, BuffDefs.SuffocateDebuff, BuffDefs.TrespassShieldBuff, BuffDefs.FloodGravityBuff, BuffDefs.SeekerReviveBuff }, pack.buffDefs);
            Assert.All(pack.buffDefs, b => Assert.NotEqual(BuffIndex.None, b.buffIndex));
            Assert.Equal(new[] { HuntressChanges.scaledHuntressVFX, FalseSonChanges.laserTracer }, pack.effectDefs.Select(e => e.prefab));
            Assert.True(HuntressChanges.scaledHuntressVFX.GetComponent<EffectComponent>().positionAtReferencedTransform);
            Assert.Equal(new[] { Projectiles.volcanicBlast }, pack.projectilePrefabs);
        }
    }
}
