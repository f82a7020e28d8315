// Stand-in for the editor's spell prefabs (Prefabs/Spells): the runes' blasts, shield, snake and the frozen effect.
using UnityEngine;

namespace UnityPlayer
{
    public static class SpellPrefabs
    {
        public static void Register()
        {
            Engine.AssetMode = true;
            Resources.Register("Prefabs/Spells/FrozenEffect", FrozenEffect());
            Resources.Register("Prefabs/Spells/IceBlast", IceBlast());
            Resources.Register("Prefabs/Spells/FireBlast", FireBlast());
            Resources.Register("Prefabs/Spells/Sheild", Shield());
            Resources.Register("Prefabs/Spells/DrainSnake", DrainSnake());
            Resources.Register("Prefabs/Spells/DestructionBlast", DestructionBlast());
            Engine.AssetMode = false;
        }

        // The curve a ground tile's FreezeTileAnimScr plays over its 12 s: ice spreads in, holds, and melts.
        public static AnimationCurve FreezeCurve() =>
            new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1), new Keyframe(10, 1), new Keyframe(12, 0));

        // Ice crystals shown on a frozen enemy (AIStateMachine parents it and turns it on and off).
        static GameObject FrozenEffect()
        {
            var go = new GameObject("FrozenEffect");
            Kit.Render(go, ArtAssets.Blank("FrozenEffect", 128, 128), 5, ArtAssets.Mat(MaterialRef.Ice_shards));
            var ps = go.AddComponent<ParticleSystem>();
            ps.duration = 6f; ps.loop = true; ps.startLifetime = 1f; ps.startSpeed = 0.5f;
            go.AddComponent<ParticleSystemRenderer>().material = ArtAssets.Mat(MaterialRef.Ice_Cast_Particle);
            return go;
        }

        // Isaz: a dissolving 3x3 burst around the player whose trigger freezes what it touches.
        static GameObject IceBlast()
        {
            var go = new GameObject("IceBlast");
            Kit.Render(go, ArtAssets.Blank("IceBlast", 384, 384), 4, ArtAssets.Mat(MaterialRef.Ice_shards));
            Kit.TriggerBody(go, 2.8f, 2.8f);
            go.AddComponent<AudioSource>();
            var ice = go.AddComponent<IceBlastScript>();
            Kit.Set(ice, "frozenGeyserMaterial", ArtAssets.Mat(MaterialRef.Lava_Geyser_mat));
            Kit.Set(ice, "frozenEntityMaterial", ArtAssets.Mat(MaterialRef.Enemy_Frozen_mat));
            return go;
        }

        // Sowilo: a blast that charges on the player, then (bool "casted") flies seven tiles; its box is sized by the script.
        static GameObject FireBlast()
        {
            var go = new GameObject("FireBlast");
            Kit.Render(go, ArtAssets.Blank("FireBlast", 384, 128), 4, ArtAssets.Mat(MaterialRef.Fire_Particles));
            Kit.TriggerBody(go, 1, 1);
            go.AddComponent<AudioSource>();
            var c = new RuntimeAnimatorController { name = "FireBlast" };
            c.AddState("Charge", 0.35f, true, null).When("casted", true, "Blast");
            c.AddState("Blast", 0.5f, true, null);
            go.AddComponent<Animator>().runtimeAnimatorController = c;
            go.AddComponent<FireBlastScript>();
            var flames = new GameObject("Flames");
            flames.transform.SetParent(go.transform, false);
            var ps = flames.AddComponent<ParticleSystem>();
            ps.duration = 1f; ps.loop = true; ps.startLifetime = 0.3f; ps.startSpeed = 1f;
            flames.AddComponent<ParticleSystemRenderer>().material = ArtAssets.Mat(MaterialRef.Fire_Particles);
            flames.AddComponent<FireBlastParticles>();
            return go;
        }

        // Algiz: the shield round the player; bool "broken" plays Break, bool "fade" plays Fade.
        static GameObject Shield()
        {
            var go = new GameObject("Sheild");
            Kit.Render(go, ArtAssets.Blank("Sheild", 192, 192), 6, ArtAssets.Mat(MaterialRef.Protection_Cast_Particle));
            var c = new RuntimeAnimatorController { name = "Sheild" };
            var idle = c.AddState("Shield", 1f, true, null);
            idle.When("broken", true, "Break");
            idle.When("fade", true, "Fade");
            c.AddState("Break", 0.4f, false, "Break");
            c.AddState("Fade", 0.5f, false, "Fade");
            go.AddComponent<Animator>().runtimeAnimatorController = c;
            return go;
        }

        // Naudiz: a snake that slides a tile and, on the "Chomp" trigger, bites (the Chomp clip's event calls Chomp).
        static GameObject DrainSnake()
        {
            var go = new GameObject("DrainSnake");
            Kit.Render(go, ArtAssets.Blank("DrainSnake", 128, 64), 5, ArtAssets.Mat(MaterialRef.Drain_Cast_Particle));
            Kit.TriggerBody(go, 0.6f, 0.6f);
            go.AddComponent<AudioSource>();
            var c = new RuntimeAnimatorController { name = "DrainSnake" };
            c.AddState("Slither", 0.5f, true, null).On("Chomp", "Chomp");
            c.AddState("Chomp", 0.5f, false, "Chomp").Event(0.25f, "Chomp");
            go.AddComponent<Animator>().runtimeAnimatorController = c;
            go.AddComponent<DrainSnake>();
            return go;
        }

        // Hagalaz: the fissure that dissolves in and hits three boxes round the player (OverlapBoxAll, no collider).
        static GameObject DestructionBlast()
        {
            var go = new GameObject("DestructionBlast");
            Kit.Render(go, ArtAssets.Blank("DestructionBlast", 704, 704), 1, ArtAssets.Mat(MaterialRef.Destruction_Rune_Material));
            go.AddComponent<AudioSource>();
            go.AddComponent<DestructionBlastScript>();
            go.AddComponent<AttackRuneAutoDestroy>();
            return go;
        }
    }
}
