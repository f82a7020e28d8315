// Stand-in for the editor's scenes: each holds a Main Camera and the Manager with GameManager's inspector settings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace UnityPlayer
{
    public static class Scenes
    {
        public static readonly string[] Names = { "Menu", "Instructions", "Main", "Geyser_Insanity", "GameOver" };
        public static GameObject Manager { get; private set; }   // the Manager as every scene's inspector holds it
        static PostProcessingProfile profile;

        // Builds the Manager once, as an asset the scenes copy (needs the level and the prefabs).
        public static void Register()
        {
            var wasAsset = Engine.AssetMode;
            Engine.AssetMode = true;
            Manager = new GameObject("Manager");
            var gm = Manager.AddComponent<GameManager>();
            gm.myMaps = new[] { Level.Map };
            Kit.Set(gm, "PairDictionary", Pairs());
            gm.Isaz = EnvironmentPrefabs.Load(EnvironmentPrefab.IsazPickup);
            gm.Naudiz = EnvironmentPrefabs.Load(EnvironmentPrefab.NaudizPickup);
            gm.Hagalaz = EnvironmentPrefabs.Load(EnvironmentPrefab.HagalazPickup);
            gm.Algiz = EnvironmentPrefabs.Load(EnvironmentPrefab.AlgizPickup);
            gm.Kenaz = EnvironmentPrefabs.Load(EnvironmentPrefab.KenazPickup);
            Kit.Set(gm, "Gate", EnvironmentPrefabs.Load(EnvironmentPrefab.TutorialGate));
            gm.meteor = EnvironmentPrefabs.Load(EnvironmentPrefab.MeteorShadow);
            gm.geyser = EnvironmentPrefabs.Load(EnvironmentPrefab.Lava_Geyser_Bottom);
            gm.meteorSpawnLocation = EnvironmentPrefabs.Load(EnvironmentPrefab.MeteorSpawnLocation);
            gm.meteorZones = new List<GameObject>();
            Kit.Set(gm, "meteorZoneGrid", Level.MeteorZones);
            // FreezeTime's t runs 0..1: time drops to a quarter, holds, and comes back to 1.
            Kit.Set(gm, "_slowTime", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.15f, 0.25f), new Keyframe(0.75f, 0.25f), new Keyframe(1, 1)));
            profile = new PostProcessingProfile { name = "CastingProfile" };
            Engine.AssetMode = wasAsset;
        }

        // GameManager's private ColorLUT[]: one entry per map colour, entry 0 (the wall) being its fallback.
        static Array Pairs()
        {
            var lut = typeof(GameManager).GetNestedType("ColorLUT", BindingFlags.NonPublic);
            var entries = new List<Level.Entry>();
            foreach (var e in Level.Legend)
                if (!entries.Any(x => x.Color == e.Color)) entries.Add(e);
            var pairs = Array.CreateInstance(lut, entries.Count);
            for (int i = 0; i < entries.Count; i++) {
                var pair = Activator.CreateInstance(lut);
                Kit.Set(pair, "col", entries[i].Color);
                Kit.Set(pair, "val", entries[i].Value);
                Kit.Set(pair, "prefab", Resources.Load<GameObject>(entries[i].Prefab)
                    ?? throw new InvalidOperationException("No prefab at " + entries[i].Prefab));
                pairs.SetValue(pair, i);
            }
            return pairs;
        }

        // Engine.SceneBuilder: the scene's objects, before SceneManager.sceneLoaded fires.
        public static void Build(string scene)
        {
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<Camera>().orthographicSize = 720 / 2f / 128;
            cam.AddComponent<PostProcessingBehaviour>().profile = profile;
            UnityEngine.Object.Instantiate(Manager).name = "Manager";
        }
    }
}
