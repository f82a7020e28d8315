// Stand-in for the Unity player's start-up: registers the editor's content (art, prefabs, level, scenes) once, then loads the first scene.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityPlayer
{
    public static class Boot
    {
        static bool registered;

        // Art first (the prefabs load it through Resources), characters before the environment (the boss waves hold them).
        public static void Init()
        {
            if (!registered) {
                ArtAssets.Register();
                ScreenPrefabs.Register();
                SpellPrefabs.Register();
                Level.Load("Main");
                CharacterPrefabs.Register();
                EnvironmentPrefabs.Register();
                Scenes.Register();
                registered = true;
            }
            Engine.SceneBuilder = Scenes.Build;
        }

        // A fresh game at the given scene, its first frame run.
        public static void Start(string scene = "Menu")
        {
            Engine.Reset();
            Init();
            SceneManager.LoadScene(scene);
            Engine.RunFrame();
        }
    }
}
