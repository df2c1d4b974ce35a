/*
 * Entry point that wires up logging, content registration and gameplay changes when the mod loads.
 * Also defines a static logger wrapper that the other modules write through.
 */
using BepInEx;
using BepInEx.Configuration;

namespace ValreRex
{
    /// <summary>
    /// R2API must be present; the other plugin is optional and, when installed, loads first.
    /// </summary>
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [BepInDependency(R2API.R2API.PluginGUID, BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency(StormboundFalseSonPluginGUID, BepInDependency.DependencyFlags.SoftDependency)]
    public class MainPlugin : BaseUnityPlugin
    {
        public const string PluginAuthor = "Renvirix";
        public const string PluginName = "ValreRex";
        public const string PluginVersion = "0.1.0";
        public const string PluginGUID = "com." + PluginAuthor + "." + PluginName;
        public const string StormboundFalseSonPluginGUID = "com." + PluginAuthor + ".StormboundFalseSon";


        public void Awake()
        {
            // Runs first because the modules below log through Log, which throws until Init has
            // stored a source.
            Log.Init(Logger);

            var myContentManager = new Modules.ContentPacks();

            // Registers effects, assets and projectiles and subscribes the content provider.
            // Config is then bound before the changes initialize.
            myContentManager.Initialize();
            Changes.Main myChanges = new Changes.Main();
            Changes.Configs.SetupConfig(Config);
            myChanges.Initialize();


        }

    }

    internal static class Log
    {
        private static BepInEx.Logging.ManualLogSource _logSource;

        internal static void Init(BepInEx.Logging.ManualLogSource logSource)
        {
            _logSource = logSource;
        }

        internal static void Debug(object data) => _logSource.LogDebug(data);
        internal static void Error(object data) => _logSource.LogError(data);
        internal static void Fatal(object data) => _logSource.LogFatal(data);
        internal static void Info(object data) => _logSource.LogInfo(data);
        internal static void Message(object data) => _logSource.LogMessage(data);
        internal static void Warning(object data) => _logSource.LogWarning(data);
    }
}
