// Stand-in for the editor's character prefabs (Prefabs\Characters): the player, the enemies and the spear projectile, with their animator controllers and clip events.
using UnityEngine;

namespace UnityPlayer
{
    public static class CharacterPrefabs
    {
        public static void Register()
        {
            var wasAsset = Engine.AssetMode;
            Engine.AssetMode = true;
            Reg(EntityPrefab.Player, Player());
            // Enemies: the state machine is added by the enemy's Awake, so the prefab carries none.
            Reg(EntityPrefab.Wolf, Enemy<Wolf>("Wolf", 256, 128, Kit.Controller("Wolf",
                "Idle 2 loop, @1 PlayIdleSound, ^Attack>Attack, IsMoving>Walk",
                "Walk 0.5 loop, !IsMoving>Idle, ^Attack>Attack",
                "Attack 0.5 >Idle, @0.25 AttackInitiated",
                "Flinch 0.4 >Idle", "Death 1 >Death")));
            // The Draugr draws (DrawBow), looses (FireArrow, which fires 1.75 s later) and holds until the "FireArrow" trigger.
            Reg(EntityPrefab.Draugr, Enemy<Draugr>("Draugr", 128, 256, Kit.Controller("Draugr",
                "Idle 2 loop, @1 PlayIdleSound, ^Attack>Attack, IsMoving>Walk",
                "Walk 0.5 loop, !IsMoving>Idle",
                "Attack 1 >Hold, @0.05 DrawBow, @0.9 FireArrow",
                "Hold 0.5 loop, ^FireArrow>Idle",
                "Flinch 0.4 >Idle", "Death 1 >Death")));
            // The axe giant swings from its state machine (GiantAttack); its clip only shows it.
            Reg(EntityPrefab.FireGiant, Enemy<FireGiant_Axe1>("FireGiant", 256, 384, Kit.Controller("FireGiant",
                "Idle 2 loop, ^Attack>Attack, IsMoving>Walk",
                "Walk 0.8 loop, !IsMoving>Idle, ^Attack>Attack",
                "Attack 1 >Idle", "Flinch 0.4 >Idle", "Death 1.3 >Death")));
            Reg(EntityPrefab.FireGiantSpear, Enemy<FireGiant_Spear>("FireGiantSpear", 256, 384, Kit.Controller("FireGiantSpear",
                "Idle 2 loop, @1 PlayIdleSound, ^Attack>Attack, IsMoving>Walk",
                "Walk 0.8 loop, @0 PlayWalkSound, !IsMoving>Idle, ^Attack>Attack",
                "Attack 1 >Idle, @0.6 ThrowSpear",
                "Flinch 0.4 >Idle", "Death 1.3 >Death, @0 PlayDeathSound")));
            Reg(EntityPrefab.FireGiantArmor, Enemy<FireGiant_Armored>("FireGiantArmor", 256, 384, Kit.Controller("FireGiantArmor",
                "Idle 2 loop, @1 PlayIdleSound, ^Attack>Attack, IsMoving>Walk",
                "Walk 0.8 loop, @0 PlayWalkSound, !IsMoving>Idle, ^Attack>Attack",
                "Attack 1 >Idle, @0.5 AttackInitiated",
                "Flinch 0.4 >Idle", "Death 1.3 >Death")));
            Reg(EntityPrefab.Spear_Projectile, SpearProjectile());
            Engine.AssetMode = wasAsset;
        }

        public static GameObject Load(EntityPrefab p) => Resources.Load<GameObject>(@"Prefabs\Characters\" + p);
        static void Reg(EntityPrefab p, GameObject go) { go.name = p.ToString(); Resources.Register(@"Prefabs\Characters\" + p, go); }

        // Tag Player on layer 8 (enemies' sight rays find it); a kinematic body so lava, geysers, arrows and pickups meet it.
        static GameObject Player()
        {
            var go = new GameObject("Player") { tag = "Player", layer = EnvironmentPrefabs.PlayerLayer };
            Body(go, 128, 256, 0.8f, false);
            go.AddComponent<AudioSource>();
            go.AddComponent<Animator>().runtimeAnimatorController = Kit.Controller("Player",
                "Idle 1 loop, IsDead>Death, IsAttacking>Attack, IsMoving>Walk, IsFlinching>Flinch",
                "Walk 0.4 loop, @0 PlayWalkSound, IsDead>Death, !IsMoving>Idle",
                "Attack 0.4 >Idle, @0.2 CheckAttackRange, IsDead>Death",
                "Flinch 0.2 >Idle, IsDead>Death",
                "SpellCast 0.6 >Idle, @0.58 CastRune, IsDead>Death",
                "Death 1 >Death, !IsDead>Idle");
            Shadow(go.AddComponent<Player>());
            go.AddComponent<PlayerController>();
            return go;
        }

        // Tag Enemy on layer 9 (the player's swing and step rays find it); a trigger box, smaller than a tile, that tells
        // the state machine when its path runs into the player or another enemy.
        static GameObject Enemy<T>(string name, int w, int h, RuntimeAnimatorController controller) where T : Enemy
        {
            var go = new GameObject(name) { tag = "Enemy", layer = EnvironmentPrefabs.EnemyLayer };
            Body(go, w, h, 0.6f, true);
            go.AddComponent<AudioSource>();
            go.AddComponent<Animator>().runtimeAnimatorController = controller;
            Shadow(go.AddComponent<T>(), w > h);
            return go;
        }

        static void Body(GameObject go, int w, int h, float box, bool trigger)
        {
            Kit.Render(go, ArtAssets.Blank(go.name, w, h), 5);
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Kit.Box(go, box, box, trigger);
        }

        // The drop shadow under the feet; a wide sprite (the wolf) gets a wider one when facing sideways.
        static void Shadow(Entity e, bool horizontal = false)
        {
            Kit.Set(e, "verticalShadowOffset", new Vector2(0, -0.45f));
            Kit.Set(e, "verticalShadowScale", new Vector2(0.6f, 0.3f));
            Kit.Set(e, "useHorizontal", horizontal);
            Kit.Set(e, "horizontalShadowOffset", new Vector2(0, -0.4f));
            Kit.Set(e, "horizontalShadowScale", new Vector2(1.2f, 0.3f));
        }

        // A thrown spear that flies to the player's position; the distance is measured from its first child, the tip.
        static GameObject SpearProjectile()
        {
            var go = new GameObject("Spear_Projectile");
            Kit.Render(go, ArtAssets.Blank("Spear_Projectile", 32, 192), 6);
            go.AddComponent<Rigidbody2D>().gravityScale = 0;
            Kit.Box(go, 0.2f, 1.2f, true);
            var tip = new GameObject("Tip");
            tip.transform.SetParent(go.transform, false);
            tip.transform.localPosition = new Vector3(0, 0.6f, 0);
            go.AddComponent<Spear_Projectile_Script>();
            return go;
        }
    }
}
