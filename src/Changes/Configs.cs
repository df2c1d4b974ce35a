/*
 * Declares a BepInEx boolean toggle for each supported survivor and for each of its changed
 * skills, stats or debuffs. SetupConfig binds them all, with one config section per survivor.
 * Every property stays null until SetupConfig runs, so it must be called before Main.Initialize
 * reads the Enable entries to choose which survivor change classes to build. All defaults are
 * true, so a new config file turns every change on.
 */
using BepInEx.Configuration;
using System;

namespace ValreRex.Changes
{
    /// <summary>
    /// Only static members exist, so every reader shares the single set of entries that SetupConfig
    /// binds. A property's public setter would swap the entry for all readers at once.
    /// </summary>
    public class Configs
    {
        /// <summary>
        /// Commando entries. Main.Initialize reads commandoEnable.Value once, during its own
        /// Initialize, and builds CommandoChanges only when it is true, so flipping it after
        /// start-up neither adds nor removes those changes. The other entries are named for base
        /// stats and single skills.
        /// </summary>
        public static ConfigEntry<bool> commandoEnable { get; set; }
        public static ConfigEntry<bool> commandoStats { get; set; }
        public static ConfigEntry<bool> commandoPrimary { get; set; }
        public static ConfigEntry<bool> commandoFMJ { get; set; }
        public static ConfigEntry<bool> commandoBlast { get; set; }
        public static ConfigEntry<bool> commandoRoll { get; set; }
        public static ConfigEntry<bool> commandoBarrage { get; set; }
        public static ConfigEntry<bool> commandoGrenade { get; set; }
        public static ConfigEntry<bool> commandoSticky { get; set; }


        /// <summary>
        /// Huntress entries. huntressEnable is the gate Main.Initialize checks before it builds and
        /// initializes HuntressChanges, and each skill toggle is its own entry.
        /// </summary>
        public static ConfigEntry<bool> huntressEnable { get; set; }
        public static ConfigEntry<bool> huntressStats { get; set; }
        public static ConfigEntry<bool> huntressStrafe { get; set; }
        public static ConfigEntry<bool> huntressFlurry { get; set; }
        public static ConfigEntry<bool> huntressCyclone { get; set; }
        public static ConfigEntry<bool> huntressBlink { get; set; }
        public static ConfigEntry<bool> huntressRain { get; set; }

        /// <summary>
        /// Bandit entries. Unlike Commando and Huntress there is no base-stat toggle, only the
        /// survivor gate and one entry per skill.
        /// </summary>
        public static ConfigEntry<bool> banditEnable { get; set; }
        public static ConfigEntry<bool> banditBlast { get; set; }
        public static ConfigEntry<bool> banditDagger { get; set; }
        public static ConfigEntry<bool> banditShiv { get; set; }
        public static ConfigEntry<bool> banditRevolver { get; set; }

        /// <summary>
        /// Artificer entries, again with no base-stat toggle; artiEnable gates ArtificerChanges in
        /// Main.Initialize.
        /// </summary>
        public static ConfigEntry<bool> artiEnable { get; set; }
        public static ConfigEntry<bool> artiPlasma { get; set; }
        public static ConfigEntry<bool> artiSpear { get; set; }
        public static ConfigEntry<bool> artiBlast { get; set; }
        public static ConfigEntry<bool> artiFlame { get; set; }
        public static ConfigEntry<bool> artiSurge { get; set; }

        /// <summary>
        /// Mercenary entries. mercExpose covers a debuff rather than a skill, as its bound
        /// description says, and mercEnable gates MercenaryChanges.
        /// </summary>
        public static ConfigEntry<bool> mercEnable { get; set; }
        public static ConfigEntry<bool> mercExpose { get; set; }
        public static ConfigEntry<bool> mercSword { get; set; }
        public static ConfigEntry<bool> mercWhirlwind { get; set; }
        public static ConfigEntry<bool> mercAssault { get; set; }
        public static ConfigEntry<bool> mercFocus { get; set; }
        public static ConfigEntry<bool> mercEviscerate { get; set; }

        /// <summary>
        /// REX entries. rexDamage is declared before rexStats but bound after it, which makes no
        /// difference because each property is assigned on its own. Its description ties rexDamage
        /// to REX's self-damage.
        /// </summary>
        public static ConfigEntry<bool> rexEnable { get; set; }
        public static ConfigEntry<bool> rexDamage { get; set; }
        public static ConfigEntry<bool> rexStats { get; set; }
        public static ConfigEntry<bool> rexSyringe { get; set; }
        public static ConfigEntry<bool> rexDrill { get; set; }
        public static ConfigEntry<bool> rexMortar { get; set; }
        public static ConfigEntry<bool> rexDisperse { get; set; }
        public static ConfigEntry<bool> rexBramble { get; set; }
        public static ConfigEntry<bool> rexHarvest { get; set; }

        /// <summary>
        /// Acrid entries; acridEnable gates AcridChanges, and each skill has its own toggle.
        /// </summary>
        public static ConfigEntry<bool> acridEnable { get; set; }
        public static ConfigEntry<bool> acridBlight { get; set; }
        public static ConfigEntry<bool> acridSlash { get; set; }
        public static ConfigEntry<bool> acridBite { get; set; }
        public static ConfigEntry<bool> acridLeap { get; set; }
        public static ConfigEntry<bool> acridBreath { get; set; }

        /// <summary>
        /// Void Fiend entries come in pairs: one for a skill's plain form and one, with the suffix
        /// 2, for its corrupted form, so the two can be switched on and off separately.
        /// viendPassive covers corruption itself, and viendEnable gates VoidFiendChanges.
        /// </summary>
        public static ConfigEntry<bool> viendEnable { get; set; }
        public static ConfigEntry<bool> viendPassive { get; set; }
        public static ConfigEntry<bool> viendDrown { get; set; }
        public static ConfigEntry<bool> viendDrown2 { get; set; }
        public static ConfigEntry<bool> viendFlood { get; set; }
        public static ConfigEntry<bool> viendFlood2 { get; set; }
        public static ConfigEntry<bool> viendTrespass { get; set; }
        public static ConfigEntry<bool> viendTrespass2 { get; set; }
        public static ConfigEntry<bool> viendSuppress { get; set; }
        public static ConfigEntry<bool> viendSuppress2 { get; set; }

        /// <summary>
        /// Seeker entries, including a base-stat toggle; seekerEnable gates SeekerChanges in
        /// Main.Initialize.
        /// </summary>
        public static ConfigEntry<bool> seekerEnable { get; set; }
        public static ConfigEntry<bool> seekerStats { get; set; }
        public static ConfigEntry<bool> seekerPunch { get; set; }
        public static ConfigEntry<bool> seekerHand { get; set; }
        public static ConfigEntry<bool> seekerSpiral { get; set; }
        public static ConfigEntry<bool> seekerSojourn { get; set; }
        public static ConfigEntry<bool> seekerReprieve { get; set; }
        public static ConfigEntry<bool> seekerMeditate { get; set; }
        public static ConfigEntry<bool> seekerPalm { get; set; }

        /// <summary>
        /// False Son entries. falseSonRuin covers a debuff and falseSonPassive the passive, while
        /// falseSonEnable gates FalseSonChanges.
        /// </summary>
        public static ConfigEntry<bool> falseSonEnable { get; set; }
        public static ConfigEntry<bool> falseSonRuin { get; set; }
        public static ConfigEntry<bool> falseSonPassive { get; set; }
        public static ConfigEntry<bool> falseSonClub { get; set; }
        public static ConfigEntry<bool> falseSonSpike { get; set; }
        public static ConfigEntry<bool> falseSonStake { get; set; }
        public static ConfigEntry<bool> falseSonDash { get; set; }
        public static ConfigEntry<bool> falseSonMeridian { get; set; }
        public static ConfigEntry<bool> falseSonLaser { get; set; }
        public static ConfigEntry<bool> falseSonBurst { get; set; }
        /// <summary>
        /// Binds every entry against the given ConfigFile. Bind creates the setting with its
        /// default when the file lacks it and otherwise loads the saved value, so the true defaults
        /// only matter the first time a key appears. A section and key pair is a setting's identity
        /// in the file: renaming either one makes BepInEx treat it as new, and users' saved choices
        /// under the old name no longer apply.
        /// </summary>
        public static void SetupConfig(ConfigFile cfg)
        {
            // The section string becomes the [Commando] header of the .cfg file and the key is the
            // setting name users edit. The description is written as a comment above that setting,
            // and field names never appear in the file.
            commandoEnable = cfg.Bind<bool>("Commando", "Enable Changes", true, "Enables the changes to this survivor.");
            commandoStats = cfg.Bind<bool>("Commando", "Base Stat Changes", true, "Enables the changes to this survivor's stats.");
            commandoPrimary = cfg.Bind<bool>("Commando", "Double Tap", true, "Enables the changes to this skill.");
            commandoFMJ = cfg.Bind<bool>("Commando", "Phase Round", true, "Enables the changes to this skill.");
            commandoBlast = cfg.Bind<bool>("Commando", "Phase Blast", true, "Enables the changes to this skill.");
            commandoRoll = cfg.Bind<bool>("Commando", "Tactical Dive", true, "Enables the changes to this skill.");
            commandoBarrage = cfg.Bind<bool>("Commando", "Suppressive Fire", true, "Enables the changes to this skill.");
            commandoGrenade = cfg.Bind<bool>("Commando", "Frag Grenade", true, "Enables the changes to this skill.");
            commandoSticky = cfg.Bind<bool>("Commando", "Sabotage", true, "Enables the changes to this skill.");

            huntressEnable = cfg.Bind<bool>("Huntress", "Enable Changes", true, "Enables the changes to this survivor.");
            huntressStats = cfg.Bind<bool>("Huntress", "Base Stat Changes", true, "Enables the changes to this survivor's stats.");
            huntressStrafe = cfg.Bind<bool>("Huntress", "Strafe", true, "Enables the changes to this skill.");
            huntressFlurry = cfg.Bind<bool>("Huntress", "Flurry", true, "Enables the changes to this skill.");
            // Binding a section and key that is already bound, as Strafe is here, gives back the
            // entry BepInEx already holds for it rather than creating a second setting.
            huntressStrafe = cfg.Bind<bool>("Huntress", "Strafe", true, "Enables the changes to this skill.");
            huntressCyclone = cfg.Bind<bool>("Huntress", "Laser Cyclone", true, "Enables the changes to this skill.");
            huntressBlink = cfg.Bind<bool>("Huntress", "Blink", true, "Enables the changes to this skill.");
            huntressRain = cfg.Bind<bool>("Huntress", "Arrow Rain", true, "Enables the changes to this skill.");

            // Keys may contain spaces, as in Serrated Dagger, and are written to the file exactly
            // as given.
            banditEnable = cfg.Bind<bool>("Bandit", "Enable Changes", true, "Enables the changes to this survivor.");
            banditBlast = cfg.Bind<bool>("Bandit", "Blast", true, "Enables the changes to this skill.");
            banditDagger = cfg.Bind<bool>("Bandit", "Serrated Dagger", true, "Enables the changes to this skill.");
            banditShiv = cfg.Bind<bool>("Bandit", "Serrated Shiv", true, "Enables the changes to this skill.");
            banditRevolver = cfg.Bind<bool>("Bandit", "Lights Out", true, "Enables the changes to this skill.");

            // The section takes the full survivor name while the fields use the arti prefix; only
            // the strings reach the file.
            artiEnable = cfg.Bind<bool>("Artificer", "Enable Changes", true, "Enables the changes to this survivor.");
            artiPlasma = cfg.Bind<bool>("Artificer", "Plasma Bolt", true, "Enables the changes to this skill.");
            artiSpear = cfg.Bind<bool>("Artificer", "Cast Nano Spear", true, "Enables the changes to this skill.");
            artiBlast = cfg.Bind<bool>("Artificer", "Tectonic Blast", true, "Enables the replacement to this skill.");
            artiFlame = cfg.Bind<bool>("Artificer", "Flamethrower", true, "Enables the changes to this skill.");
            artiSurge = cfg.Bind<bool>("Artificer", "Ion Surge", true, "Enables the changes to this skill.");

            // The section is named Mercenary even though the fields use merc, so a user looks for
            // this header, not the field names.
            mercEnable = cfg.Bind<bool>("Mercenary", "Enable Changes", true, "Enables the changes to this survivor.");
            mercExpose = cfg.Bind<bool>("Mercenary", "Expose", true, "Enables the changes to this debuff.");
            mercSword = cfg.Bind<bool>("Mercenary", "Laser Sword", true, "Enables the changes to this skill.");
            mercWhirlwind = cfg.Bind<bool>("Mercenary", "Whirlwind", true, "Enables the changes to this skill.");
            mercAssault = cfg.Bind<bool>("Mercenary", "Blinding Assault", true, "Enables the changes to this skill.");
            mercFocus = cfg.Bind<bool>("Mercenary", "Focused Assault", true, "Enables the changes to this skill.");
            mercEviscerate = cfg.Bind<bool>("Mercenary", "Eviscerate", true, "Enables the changes to this skill.");

            // Keys such as DIRECTIVE: Inject contain a colon, which BepInEx accepts. It rejects
            // keys that contain =, quote marks, square brackets, a backslash, a tab or a newline,
            // so edits to these strings must avoid those characters.
            rexEnable = cfg.Bind<bool>("REX", "Enable Changes", true, "Enables the changes to this survivor.");
            rexStats = cfg.Bind<bool>("REX", "Base Stat Changes", true, "Enables the changes to this survivor's stats.");
            rexDamage = cfg.Bind<bool>("REX", "Self-Damage", true, "Enables the changes to REX's self-damage.");
            rexSyringe = cfg.Bind<bool>("REX", "DIRECTIVE: Inject", true, "Enables the changes to this skill.");
            rexDrill = cfg.Bind<bool>("REX", "DIRECTIVE: Drill", true, "Enables the changes to this skill.");
            rexMortar = cfg.Bind<bool>("REX", "Seed Barrage", true, "Enables the changes to this skill.");
            rexDisperse = cfg.Bind<bool>("REX", "DIRECTIVE: Disperse", true, "Enables the changes to this skill.");
            rexBramble = cfg.Bind<bool>("REX", "Bramble Volley", true, "Enables the changes to this skill.");
            rexHarvest = cfg.Bind<bool>("REX", "DIRECTIVE: Harvest", true, "Enables the changes to this skill.");

            acridEnable = cfg.Bind<bool>("Acrid", "Enable Changes", true, "Enables the changes to this survivor.");
            acridBlight = cfg.Bind<bool>("Acrid", "Blight", true, "Enables the changes to this skill.");
            acridSlash = cfg.Bind<bool>("Acrid", "Vicious Wounds", true, "Enables the changes to this skill.");
            acridBite = cfg.Bind<bool>("Acrid", "Ravenous Bite", true, "Enables the changes to this skill.");
            acridLeap = cfg.Bind<bool>("Acrid", "Frenzied Leap", true, "Enables the changes to this skill.");
            acridBreath = cfg.Bind<bool>("Acrid", "Cloying Breath", true, "Enables the changes to this skill.");

            // Section names may contain spaces too; Void Fiend is written as the header unchanged,
            // and each corrupted form gets its own key.
            viendEnable = cfg.Bind<bool>("Void Fiend", "Enable Changes", true, "Enables the changes to this survivor.");
            viendPassive = cfg.Bind<bool>("Void Fiend", "Void Corruption", true, "Enables the passive changes to corruption.");
            viendDrown = cfg.Bind<bool>("Void Fiend", "Drown", true, "Enables the changes to this skill.");
            viendDrown2 = cfg.Bind<bool>("Void Fiend", "Corrupted Drown", true, "Enables the changes to this skill.");
            viendFlood = cfg.Bind<bool>("Void Fiend", "Flood", true, "Enables the changes to this skill.");
            viendFlood2 = cfg.Bind<bool>("Void Fiend", "Corrupted Flood", true, "Enables the changes to this skill.");
            viendTrespass = cfg.Bind<bool>("Void Fiend", "Trespass", true, "Enables the changes to this skill.");
            viendTrespass2 = cfg.Bind<bool>("Void Fiend", "Corrupted Trespass", true, "Enables the changes to this skill.");
            viendSuppress = cfg.Bind<bool>("Void Fiend", "Suppress", true, "Enables the changes to this skill.");
            viendSuppress2 = cfg.Bind<bool>("Void Fiend", "Corrupted Suppress", true, "Enables the changes to this skill.");

            // Seeker section, binding the stat and skill toggles declared above.
            seekerEnable = cfg.Bind<bool>("Seeker", "Enable Changes", true, "Enables the changes to this survivor.");
            seekerStats = cfg.Bind<bool>("Seeker", "Base Stat Changes", true, "Enables the changes to this survivor's stats.");
            seekerPunch = cfg.Bind<bool>("Seeker", "Spirit Punch", true, "Enables the changes to this skill.");
            seekerHand = cfg.Bind<bool>("Seeker", "Unseen Hand", true, "Enables the changes to this skill.");
            seekerSpiral = cfg.Bind<bool>("Seeker", "Soul Spiral", true, "Enables the changes to this skill.");
            seekerSojourn = cfg.Bind<bool>("Seeker", "Sojourn", true, "Enables the changes to this skill.");
            seekerReprieve = cfg.Bind<bool>("Seeker", "Reprieve", true, "Enables the changes to this skill.");
            seekerMeditate = cfg.Bind<bool>("Seeker", "Meditate", true, "Enables the changes to this skill.");
            seekerPalm = cfg.Bind<bool>("Seeker", "Palm Blast", true, "Enables the changes to this skill.");

            falseSonEnable = cfg.Bind<bool>("False Son", "Enable Changes", true, "Enables the changes to this survivor.");
            falseSonRuin = cfg.Bind<bool>("False Son", "Lunar Ruin", true, "Enables the changes to this debuff.");
            falseSonPassive = cfg.Bind<bool>("False Son", "Tampered Heart", true, "Enables the changes to this skill.");
            falseSonClub = cfg.Bind<bool>("False Son", "Club of the Forsaken", true, "Enables the changes to this skill.");
            falseSonSpike = cfg.Bind<bool>("False Son", "Lunar Spikes", true, "Enables the changes to this skill.");
            falseSonStake = cfg.Bind<bool>("False Son", "Lunar Stakes", true, "Enables the changes to this skill.");
            falseSonDash = cfg.Bind<bool>("False Son", "Step of the Brothers", true, "Enables the changes to this skill.");
            // The key has no apostrophe; a quote character in a key makes BepInEx throw when
            // binding.
            falseSonMeridian = cfg.Bind<bool>("False Son", "Meridians Will", true, "Enables the changes to this skill.");
            falseSonLaser = cfg.Bind<bool>("False Son", "Laser of the Father", true, "Enables the changes to this skill.");
            falseSonBurst = cfg.Bind<bool>("False Son", "Laser Burst", true, "Enables the changes to this skill.");
        }
    }
}
