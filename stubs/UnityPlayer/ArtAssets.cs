// Stand-in for the game's art and audio assets: blank clips, materials, particle prefabs and sized empty sprites.
using System;
using UnityEngine;

namespace UnityPlayer
{
    public static class ArtAssets
    {
        public const int TileCells = 48;   // a 4-column, 12-row sheet, as LavaScript reads the index

        public static void Register()
        {
            Engine.AssetMode = true;
            foreach (SoundEffect s in Enum.GetValues(typeof(SoundEffect)))
                Resources.Register(@"Sound\" + s, AudioClip.Create(s.ToString(), ClipLength(s)));

            foreach (MaterialRef m in Enum.GetValues(typeof(MaterialRef)))
                if (m != MaterialRef.None) Resources.Register(@"Art\Materials\" + m, NewMaterial(m.ToString()));

            foreach (ParticleEffect p in Enum.GetValues(typeof(ParticleEffect)))
                Resources.Register(@"Art\ParticleEffects\" + p, Particle(p));

            // Tileset sheets: the cave tiles and the lava tiles (named Lava_<index> for LavaScript).
            for (int i = 0; i < TileCells; i++)
            {
                Resources.Register($@"Art\Tilesets\Cave_Tileset_{i}", Sprite.Create($"Cave_Tileset_{i}", 128, 128));
                Resources.Register($@"Art\Tilesets\Lava_{i}", Sprite.Create($"Lava_{i}", 128, 128));
            }

            // Rune icons, in RuneType order (ActiveRune indexes them by the enum's value).
            foreach (RuneType r in Enum.GetValues(typeof(RuneType)))
                Resources.Register($@"Art\UI\Runes\Rune{(int)r}_{r}", Sprite.Create($"Rune{(int)r}_{r}", 128, 128));

            foreach (var page in new[] { "Opening", "DestructionRune", "ProtectionRune", "IceRune", "DrainRune", "FireRune",
                                         "Wolf", "Draugr", "FireGiants", "Instructions", "Closing" })
                Resources.Register("Art/UI/Journal/Journal" + page, Sprite.Create("Journal" + page, 1024, 768));

            // Other UI art the screens use.
            foreach (var ui in new[] { "Button", "Panel", "Arrow", "HealthBarBack", "HealthBarFill", "HoverBox", "Black" })
                Resources.Register(@"Art\UI\" + ui, Sprite.Create(ui, 128, 32));
            Engine.AssetMode = false;
        }

        // A tileset sprite by name (Cave_Tileset_<i> or Lava_<i>).
        public static Sprite Tile(string name) => Resources.Load<Sprite>(@"Art\Tilesets\" + name);

        // A sprite served under Art\UI (the screens' art).
        public static Sprite UI(string name) => Resources.Load<Sprite>(@"Art\UI\" + name);

        public static Material Mat(MaterialRef m) => Resources.Load<Material>(@"Art\Materials\" + m);

        // An empty sprite of the given size for a prefab that shows one.
        public static Sprite Blank(string name, int width = 128, int height = 128) => Sprite.Create(name, width, height);

        static Material NewMaterial(string name) => new Material(Shader.Find("Sprites/Default")) { name = name };

        static float ClipLength(SoundEffect s)
        {
            var n = s.ToString();
            if (s == SoundEffect.FireLevel || s == SoundEffect.FireLevelAmbient) return 120f;
            if (n.StartsWith("Narration")) return 45f;
            if (s == SoundEffect.Lava) return 10f;
            if (n.Contains("Walk")) return 0.35f;
            if (n.StartsWith("UIClick") || s == SoundEffect.ButtonMouseOver) return 0.2f;
            if (n.StartsWith("Journal")) return 0.5f;
            if (n.StartsWith("Scream") || n.Contains("Sizzling") || n.StartsWith("RuneBuildLong") || s == SoundEffect.RumbleSound
                || s == SoundEffect.ProtectionRuneHum || s == SoundEffect.MeteorFall || s == SoundEffect.GeyserEruption) return 2.5f;
            return 1f;
        }

        // One particle prefab: a ParticleSystem that plays for a short while, and its renderer.
        static GameObject Particle(ParticleEffect p)
        {
            var go = new GameObject(p.ToString());
            var ps = go.AddComponent<ParticleSystem>();
            ps.loop = false;
            ps.duration = p switch
            {
                ParticleEffect.Frost_system => 6f,
                ParticleEffect.Protection_system => 5f,
                ParticleEffect.Fire_System => 2.5f,
                ParticleEffect.GroundFrost_system or ParticleEffect.Destruction_system or ParticleEffect.embers => 2f,
                ParticleEffect.Smoke_system or ParticleEffect.FireBlast or ParticleEffect.Fireblast_start or ParticleEffect.Drain_explosion => 0.5f,
                _ => 1f,
            };
            ps.startLifetime = Math.Min(ps.duration, 0.5f);   // short-lived particles, so the system stops soon after its cycle
            ps.startSpeed = 1f;
            go.AddComponent<ParticleSystemRenderer>().material = Mat(MaterialRef.Default_particle);
            switch (p)
            {
                case ParticleEffect.Fire_System:        // a burning enemy: the catch-on-fire sound
                    go.AddComponent<AudioSource>();
                    go.AddComponent<FireParticleScript>();
                    break;
                case ParticleEffect.Fireblast_start:    // turned to the player's facing
                    go.AddComponent<FireBlastParticles>();
                    break;
                case ParticleEffect.Drain_system:       // the drained energy flowing off the snake
                    go.AddComponent<DrainParticles>();
                    break;
            }
            return go;
        }
    }
}
