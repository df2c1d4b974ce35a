/*
 * Starts the plug-in for tests and gives them helpers to drive it. The nested Started class's
 * static constructor does the loader's and game's start (config path, Awake, content packs,
 * onLoad) at most once per process, and records every log event from then on. Spawn, Enter and
 * LastFired let tests place bodies, enter states and read fired projectiles, while Manipulate runs
 * one of the plug-in's IL manipulators on a method built with Cecil. NextStart writes a config
 * into a fresh folder and reruns this assembly as a child, whose Main sets configPath before Start
 * and prints a probe's result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using MethodBody = Mono.Cecil.Cil.MethodBody;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Logging;
using Mono.Cecil;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValreRex.Tests
{
    /// <summary>
    /// The plug-in started once per test process as the loader and the game start it, with every
    /// switch at its default; and a next start in a child process for a written config file.
    /// </summary>
    public static class Game
    {
        public static readonly List<LogEventArgs> Log = new();
        /// <summary>
        /// A new GUID per test process, so each run writes its config files and child folders into
        /// a folder of its own.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "valrerex-tests", Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Null in the test process, so the config goes under Folder; Main sets it in a child
        /// before Start, because the static constructor reads it only once.
        /// </summary>
        static string configPath;

        /// <summary>Starts the plug-in once: loader, content packs, then the game's onLoad.</summary>
        public static void Start() => Started.Touch();

        static class Started
        {
            /// <summary>
            /// A static constructor runs once per process on first use, so every test may call
            /// Start and the plug-in still starts once.
            /// </summary>
            static Started()
            {
                Directory.CreateDirectory(Folder);
                // Set before AddComponent creates the plug-in, because BepInEx builds the
                // plug-in's Config from Paths.ConfigPath.
                Paths.ConfigPath = configPath ?? Path.Combine(Folder, "BepInEx", "config");
                ManualLogSource.Listeners += (_, e) => Log.Add(e);
                MainPlugin plugin = new GameObject("BepInEx_Manager").AddComponent<MainPlugin>();
                Chainloader.PluginInfos[MainPlugin.PluginGUID] = plugin.Info;
                plugin.Awake();
                ContentManager.LoadContentPacks();
                RoR2Application.InvokeOnLoad();
            }

            /// <summary>
            /// Empty on purpose: calling it is what triggers the static constructor.
            /// </summary>
            public static void Touch() { }
        }

        /// <summary>A body of the given prefab put in the scene.</summary>
        public static CharacterBody Spawn(string prefabKey)
        {
            Start();
            GameObject prefab = Addressables.LoadAssetAsync<GameObject>(prefabKey).WaitForCompletion();
            CharacterBody body = UnityEngine.Object.Instantiate(prefab).GetComponent<CharacterBody>();
            body.Start();
            return body;
        }

        public static T Enter<T>(CharacterBody body, T state) where T : EntityStates.EntityState
        {
            body.GetComponent<EntityStateMachine>().SetState(state);
            return state;
        }

        /// <summary>
        /// Last throws if no projectile has been fired yet.
        /// </summary>
        public static GameObject LastFired => RoR2.Projectile.ProjectileManager.instance.fired.Last();

        /// <summary>Runs the named manipulator the plug-in keeps for the method on a body of the given instructions.</summary>
        public static MethodDefinition Manipulate(Type type, string method, string manipulator, Func<ModuleDefinition, MethodBody, Instruction[]> build)
        {
            Start();
            var module = ModuleDefinition.CreateModule("Game", ModuleKind.Dll);
            var target = new MethodDefinition(method, Mono.Cecil.MethodAttributes.Public, module.TypeSystem.Void);
            // The target is an instance method, so the DamageInfo is argument 1, the slot
            // IL_PreventCurse loads with Ldarg_1.
            target.Parameters.Add(new ParameterDefinition(module.ImportReference(typeof(DamageInfo))));
            var declaring = new TypeDefinition("Game", type.Name, Mono.Cecil.TypeAttributes.Public, module.TypeSystem.Object);
            declaring.Methods.Add(target);
            module.Types.Add(declaring);
            foreach (Instruction i in build(module, target.Body)) target.Body.Instructions.Add(i);
            // Single throws unless exactly one manipulator of that name is registered for the
            // method, so hooks added twice fail here.
            ILContext.Manipulator m = ILHook.For(HookEndpoint.Method(type, method)).Single(x => x.Method.Name == manipulator);
            m(new ILContext(target));
            return target;
        }

        /// <summary>
        /// Finds the one instruction operand of type T; throws if there are none or several.
        /// </summary>
        public static T Delegate<T>(this MethodDefinition method) where T : System.Delegate =>
            method.Body.Instructions.Select(i => i.Operand).OfType<T>().Single();

        public static MethodReference Ref(this ModuleDefinition module, Type type, string name) =>
            module.ImportReference((MethodBase)type.GetMethod(name) ?? type.GetConstructor(Type.EmptyTypes));

        public static FieldReference Field(this ModuleDefinition module, Type type, string name) => module.ImportReference(type.GetField(name));

        public static VariableDefinition Local(this MethodBody body, Type type)
        {
            var v = new VariableDefinition(body.Method.Module.ImportReference(type));
            body.Variables.Add(v);
            return v;
        }

        /// <summary>Starts the plug-in anew in a child process with the given config file, and returns what the probe printed.</summary>
        public static string NextStart(string config, string probe)
        {
            string folder = Path.Combine(Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "BepInEx", "config"));
            File.WriteAllText(Path.Combine(folder, "BepInEx", "config", MainPlugin.PluginGUID + ".cfg"), config);
            return Run(typeof(Game).Assembly.Location, folder, probe);
        }

        public static string Run(string assembly, string folder, params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(assembly);
            foreach (string a in args) info.ArgumentList.Add(a);
            using Process p = Process.Start(info);
            string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            p.WaitForExit();
            // The combined output becomes the failure message, so a failed child shows what it
            // printed.
            Assert.True(p.ExitCode == 0, output);
            return output;
        }

        /// <summary>The child process: the loader's and the game's start in the working folder, then the probe.</summary>
        public static int Main(string[] args)
        {
            // Points the config at the working folder NextStart prepared, so the child reads the
            // file written there.
            configPath = Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
            Start();
            // args[0] names a public static method on Probes that takes no arguments; its result
            // is printed after "PROBE ".
            Console.WriteLine("PROBE " + typeof(Probes).GetMethod(args[0]).Invoke(null, null));
            return 0;
        }
    }
}
