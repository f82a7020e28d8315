/*
 * Holds the game's fixed tuning data in one static class: a volume level for each listed
 * SoundEffect, then timings, cooldowns, damage and health figures for runes, enemies and the
 * player, resource folder paths, a reference resolution with its pixel scale, and a few UI and
 * screen-effect settings. Every member is a compile-time constant except the volume table, which
 * is built once, the first time the class is touched. Most damage figures are negative, and one is
 * positive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Static, so it has no instances and members are read as Constants.NAME; const values are copied
/// into the calling code when it is compiled.
/// </summary>
public static class Constants
{
    /// <summary>
    /// Looked up by SoundEffect. The indexer throws KeyNotFoundException for an effect not listed
    /// here, while TryGetValue returns false instead. Each key may appear only once, because a
    /// duplicate in this initializer throws during static setup and makes the first use of
    /// Constants fail. Levels run from 0 for CatchOnFire up to 1.8 for the footsteps, so they are
    /// not kept inside 0–1. The field is public, static and not readonly, so any code can change
    /// the table or replace it.
    /// </summary>
    public static Dictionary<SoundEffect, float> SOUND_VOLUME_TABLE = new Dictionary<SoundEffect, float>()
    {
        // Narration
        { SoundEffect.NarrationIntro, 1f},
        { SoundEffect.NarrationOutro, 1f},

        { SoundEffect.FireLevel,  0.15f},
        { SoundEffect.FireLevelAmbient,  0.5f},

        //Steps
        { SoundEffect.Walk1, 1.8f },
        { SoundEffect.Walk2, 1.8f },
        { SoundEffect.Walk3, 1.8f },
        { SoundEffect.NewWalk, 1.8f },
        { SoundEffect.WoodWalk1, 1.8f },
        { SoundEffect.WoodWalk2, 1.8f },
        { SoundEffect.WoodWalk3, 1.8f },
        { SoundEffect.HardSurfaceWalk1, 1.8f },
        { SoundEffect.HardSurfaceWalk2, 1.8f },
        { SoundEffect.HardSurfaceWalk3, 1.8f },

        // player Sounds
        { SoundEffect.AttackBlocked1, 1.15f },
        { SoundEffect.AttackBlocked2, 1.15f },
        { SoundEffect.PlayerAttack1, 1.15f },
        { SoundEffect.PlayerAttack2, 1.15f },
        { SoundEffect.PlayerAttack3, 1.15f },
        { SoundEffect.PlayerAxeSwing1, 0.6f },
        { SoundEffect.PlayerAxeSwing2, 0.6f },
        { SoundEffect.PlayerAxeSwing3, 0.6f },
        { SoundEffect.PlayerAxeHit1, 0.55f },
        { SoundEffect.PlayerAxeHit2, 0.55f },
        { SoundEffect.PlayerAxeHit3, 0.55f },
        { SoundEffect.PlayerHurt1, 1.2f },
        { SoundEffect.PlayerHurt2, 1.2f },
        { SoundEffect.PlayerHurt3, 1.2f },
        { SoundEffect.PlayerHurtByFire1, 1.2f },
        { SoundEffect.PlayerHurtByFire2, 1.2f },
        { SoundEffect.PlayerHurtByFire3, 1.2f },
        { SoundEffect.PlayerRangeDamage, 1.2f },
        { SoundEffect.PlayerRangeDeath, 1.2f },

        { SoundEffect.Scream1, 0.1f },
        { SoundEffect.Scream2, 0.2f },
        { SoundEffect.Scream3, 0.1f },
        { SoundEffect.Scream4, 0.2f },

        // enviro sounds
        { SoundEffect.Fire, 1f },
        { SoundEffect.Lava, 0.05f },
        { SoundEffect.LavaSizzling, 0.3f },
        { SoundEffect.MeteorExplode1, 0.5f },
        { SoundEffect.MeteorExplode2, 0.5f },
        { SoundEffect.MeteorFall, 0.3f },
        { SoundEffect.MeteorSplash, 0.6f },
        { SoundEffect.CollisionRock, 1f },
        { SoundEffect.RockSmash, 1f },
        { SoundEffect.GeyserEruption, 0.3f },
        { SoundEffect.GeyserPreEruption, 1f },
        { SoundEffect.GeyserSizzling, 1f },

        // draugr
        { SoundEffect.DraugrIdle, 0.6f },
        { SoundEffect.DraugrMeleeDamage, 1f },
        { SoundEffect.DraugrMeleeDeath, 1.2f },
        { SoundEffect.DraugrSpellDamage, 0.6f },
        { SoundEffect.DraugrSpellDeath, 0.6f },

        // draugr archer
        { SoundEffect.DrawBow, 0.6f},
        { SoundEffect.ArrowFlying, 0.5f},

        // wolf
        { SoundEffect.WolfLightGrowl, 0.8f },
        { SoundEffect.WolfBark1, 0.6f },
        { SoundEffect.WolfBark2, 0.6f },
        { SoundEffect.WolfDeepGrowl1, 0.5f },
        { SoundEffect.WolfDeepGrowl2, 0.5f },
        { SoundEffect.WolfDeath, 0.8f },
        { SoundEffect.WolfDeath2, 0.8f },
        { SoundEffect.WolfHurt1, 1f },
        { SoundEffect.WolfHurtByFire, 0.8f },
        { SoundEffect.WolfPanting1, 1f },
        { SoundEffect.WolfPanting2, 1f },
        { SoundEffect.WolfPanting3, 1f },
        { SoundEffect.WolfSnarl1, 0.8f },
        { SoundEffect.WolfSnarl2, 0.8f },

        // fire giant
        { SoundEffect.FireArmorGiantHurt1, 1.1f },
        { SoundEffect.FireGiantAggro1, 1.2f },
        { SoundEffect.FireGiantAggro2, 1.2f },
        { SoundEffect.FireGiantAggro3, 1.2f },
        { SoundEffect.FireGiantAnvilHit1, 0.8f },
        { SoundEffect.FireGiantAnvilHit2, 0.8f },
        { SoundEffect.FireGiantAnvilHit3, 0.8f },
        { SoundEffect.FireGiantAxeSwing1, 1f },
        { SoundEffect.FireGiantAxeSwing2, 1f },
        { SoundEffect.FireGiantAxeSwing3, 1f },
        { SoundEffect.FireGiantDeath1, 1f },
        { SoundEffect.FireGiantDeath2, 1f },
        { SoundEffect.FireGiantDeath3, 1f },
        { SoundEffect.FireGiantDeathCollapse, 1f },
        { SoundEffect.FireGiantFinalRoar, 0.9f },
        { SoundEffect.FireGiantHurt1, 1f },
        { SoundEffect.FireGiantHurt2, 1f },
        { SoundEffect.FireGiantHurt3, 1f },
        { SoundEffect.FireGiantWalk1, 0.8f },
        { SoundEffect.FireGiantWalk2, 0.8f },
        { SoundEffect.FireGiantHammerHit1, 0.9f },
        { SoundEffect.FireGiantSpearHit1, 0.2f },
        { SoundEffect.FireGiantSpearHitGround, 0.2f },
        { SoundEffect.FireGiantSpearWoosh, 1.1f },
        { SoundEffect.FireGiantSpellCast, 1f },

        // Enemy rune effects
        { SoundEffect.EnemyFreezing, 1f },
        { SoundEffect.EnemyThawing, 1f },

        // Player Rune Effects
        { SoundEffect.RuneCollection, 0.2f },
        { SoundEffect.RuneOnCooldown, 1f },
        { SoundEffect.RuneAxeSwing1, 1f },
        { SoundEffect.RuneAxeSwing2, 1f },
        { SoundEffect.RuneAxeSwing3, 1f },
        { SoundEffect.RuneAxeSwing4, 1f },
        { SoundEffect.RuneBuildLong1, 0.7f },
        { SoundEffect.RuneBuildLong2, 0.7f },

        { SoundEffect.DestructionRuneAIHit, 1f },
        { SoundEffect.DestructionRuneExplosion, 1f },
        { SoundEffect.DestructionRuneGroundCrack, 1f },
        { SoundEffect.DestructionRuneGroundHit, 1f },
        { SoundEffect.GroundCrackingSound, 1f },
        { SoundEffect.LightRocksHittingGround, 1f },
        { SoundEffect.RumbleSound, 1f },

        { SoundEffect.ProtectionRuneBreak, 1f },
        { SoundEffect.ProtectionRuneEnd, 1f },
        { SoundEffect.ProtectionRuneHum, 1f },
        { SoundEffect.ProtectionRuneStart, 1f },

        { SoundEffect.IceRuneBlast, 1.3f },
        { SoundEffect.IceRuneCast, 1f },
        { SoundEffect.IceRuneShattering, 1.5f },
        { SoundEffect.IceRuneFreezingLava1, 0.6f },
        { SoundEffect.IceRuneFreezingLava2, 0.6f },
        { SoundEffect.IceRuneFreezingLavaQuick, 1.3f },
        { SoundEffect.FreezingSound, 1f },
        { SoundEffect.IceCrackSound, 1f },
        { SoundEffect.IceFlyingSound, 1f },
        { SoundEffect.IcePickSound, 1f },

        { SoundEffect.AntiEnergyAbsorb1, 0.35f },
        { SoundEffect.DrainRuneCast1, 0.2f },
        { SoundEffect.DrainRuneCast2, 0.2f },
        { SoundEffect.DrainRuneHitEnemy1, 0.5f },
        { SoundEffect.EnergyAbsorb1, 0.35f },
        { SoundEffect.HealthDamage1, 0.5f },
        { SoundEffect.HealthRestoreLong, 0.35f },
        { SoundEffect.HealthRestoreShort, 0.5f },
        { SoundEffect.HitNoEffect1, 0.5f },
        { SoundEffect.SnakeSound1, 0.4f },

        { SoundEffect.ChompSound, 1f },
        { SoundEffect.DraugrLifeDrainSound, 1f },
        { SoundEffect.HissingSound, 1f },
        { SoundEffect.LifeDrainRuneSound, 1f },

        { SoundEffect.FireRuneCast, 0.4f},
        { SoundEffect.FireRuneBlast, 0.3f },
        { SoundEffect.CatchOnFire, 0f },
        { SoundEffect.DamagedByFire, 0.2f },
        { SoundEffect.FireRuneVacuum1, 0.2f },
        { SoundEffect.FireRuneFlamethrower1, 1f },
        { SoundEffect.FireRuneFlamethrower2, 1f },

        { SoundEffect.CollectibleSpawn1, 0.2f },
        { SoundEffect.CollectibleSpawn2, 0.2f },
        { SoundEffect.CollectibleSpawn3, 0.2f },
        { SoundEffect.CollectibleSpawn4, 0.2f },
        { SoundEffect.CollectibleSpawn5, 0.2f },
        { SoundEffect.CollectibleSpawn6, 0.2f },

        { SoundEffect.MoneyEarned1, 0.5f},
        { SoundEffect.MoneyEarned2, 0.5f},
        { SoundEffect.MoneyEarned3, 0.5f},

        // Presure Switch Sounds
        { SoundEffect.PressureSwitchDown1, 1f},
        { SoundEffect.PressureSwitchDown2, 1f},
        { SoundEffect.PressureSwitchDown3, 1f},
        { SoundEffect.PressureSwitchUp1, 1f},
        { SoundEffect.PressureSwitchUp2, 1f},

        { SoundEffect.UIClick1, 1f},

        { SoundEffect.ButtonMouseOver, 0.5f},
    
        { SoundEffect.JournalOpen, 1.1f},
        { SoundEffect.JournalFlip, 0.4f},
        { SoundEffect.JournalClose, 0.8f}
    };

    //Runes
    public const float FIRERUNE_COOLDOWN = 10f;
    /// <summary>
    /// Paired with BURNING_DAMAGE, this gives 3 × -10, the same sum as the direct FIRERUNE_DAMAGE
    /// of -30.
    /// </summary>
    public const int BURNING_TICKS = 3;
    /// <summary>
    /// Three ticks at 0.75 each add up to 2.25.
    /// </summary>
    public const float BURNING_TICK_TIMER = 0.75f;
    public const float BURNING_DAMAGE = -10f;   // 30 total damage
    public const float FIRERUNE_DAMAGE = -30f;
    /// <summary>
    /// A magnitude of 999 is far above both WOLF_HEALTH (50) and DRAUGR_HEALTH (75), so a single
    /// application of this value exceeds either total.
    /// </summary>
    public const float FIRERUNE_DAMAGE_DRAUGR = -999f;
    public const float FIRERUNE_DELAY = 0.2f;
    /// <summary>
    /// Three times FIRERUNE_DELAY: 0.6 against 0.2.
    /// </summary>
    public const float FIRERUNE_VACUUM_DELAY = 0.6f;
    public const float FIRERUNE_DISTANCE = 7f;
    /// <summary>
    /// Covering FIRERUNE_DISTANCE of 7 in 1 works out to 7 units per second if the blast moves at
    /// an even speed.
    /// </summary>
    public const float FIREBLAST_TIME_TO_TRAVEL = 1f;
    /// <summary>
    /// Shorter than FIRERUNE_COOLDOWN: 6 against 10.
    /// </summary>
    public const float FIRERUNE_FREEZE_TIME = 6f;

    /// <summary>
    /// 3 is the shortest of the five rune cooldowns here, which are 10, 3, 6, 7 and 10.
    /// </summary>
    public const float ICERUNE_COOLDOWN = 3f;
    public const float FREEZE_EFFECT_DURATION = 6f;
    public const float ICERUNE_LENGTH = 1.5f;
    public const float ICERUNE_DELAY = 1f;
    /// <summary>
    /// Twice FREEZE_EFFECT_DURATION: 12 against 6.
    /// </summary>
    public const float LAVA_FREEZE_DURATION = 12f;
    /// <summary>
    /// At 4 it is longer than ICERUNE_COOLDOWN of 3. It holds the same number as
    /// DESTRUCTION_FREEZE_TIME and FREEZE_TIME_DURATION, but each is a separate constant, so
    /// changing one leaves the others as they are.
    /// </summary>
    public const float ICERUNE_FREEZE_TIME = 4f;

    public const float DEFENSERUNE_COOLDOWN = 6f;
    /// <summary>
    /// One less than DEFENSERUNE_COOLDOWN: 5 against 6.
    /// </summary>
    public const float DEFENSE_RUNE_DURATION = 5f;
    public const float DEFENSE_FREEZE_TIME = 3f;

    public const float DRAINRUNE_COOLDOWN = 7f;
    public const float DRAIN_DELAY = 1f;
    /// <summary>
    /// Declared as an int while most health figures here are floats; C# widens an int to float
    /// implicitly wherever the two are combined.
    /// </summary>
    public const int DRAIN_AMOUNT = 30;
    public const float DRAIN_MOVE = 0.5f;
    public const float DRAIN_FREEZE_TIME = 6f;

    public const float DESTRUCTIONRUNE_COOLDOWN = 10f;
    /// <summary>
    /// Positive 35, unlike the other damage values in this class, which are all negative.
    /// </summary>
    public const float DESTRUCTIONRUNE_DAMAGE = 35f;
    public const int AMOUNT_OF_SHAKES = 5;
    /// <summary>
    /// If measured in world units, 0.05 equals 6.4 pixels at PIXELS_PER_UNIT of 128.
    /// </summary>
    public const float SHAKE_AMOUNT = 0.05f;
    public const float SHAKE_SPEED = 13f;
    public const float DESTRUCTION_FREEZE_TIME = 4f;
   
    public const float PIXELS_PER_UNIT = 128f;

    /// <summary>
    /// At PIXELS_PER_UNIT of 128, this width spans 1280 / 128 = 10 units, and DEFAULT_HEIGHT spans
    /// 720 / 128 = 5.625 units, a 16:9 frame.
    /// </summary>
    public const float DEFAULT_WIDTH = 1280f;
    public const float DEFAULT_HEIGHT = 720f;

    /// <summary>
    /// A bare folder name with no separator, unlike the nested paths below.
    /// </summary>
    public const string AUDIO_FILE_LOCATION = "Sound";
    /// <summary>
    /// Each "\\" in the literal is one escaped backslash, so the stored text is Prefabs\Characters.
    /// </summary>
    public const string CHARACTER_PREFAB_PATH = "Prefabs\\Characters";
    public const string ENVIRONMENT_PREFAB_PATH = "Prefabs\\Environment";
    public const string TILESET_PATH = "Art\\Tilesets";
    public const string ANIMATION_PATH = "Animations";
    public const string SCREEN_PATH = "Prefabs\\Screens";
    /// <summary>
    /// SCREEN_PATH followed by \HUD; if SCREEN_PATH changes, this literal does not follow it.
    /// </summary>
    public const string HUD_PATH = "Prefabs\\Screens\\HUD";
    public const string RUNE_COMPONENT_PATH = "Scripts\\Runes";
    public const string MATERIAL_PATH = "Art\\Materials";
    public const string PARTICLE_PATH = "Art\\ParticleEffects";

    /// <summary>
    /// At 1 it leaves any volume it multiplies unchanged.
    /// </summary>
    public const float AUDIO_SOUND_EFFECT_VOLUME_MULTIPLIER = 1f;
    /// <summary>
    /// A whole number, unlike the float durations around it. It shares the value 30 with
    /// PLAYER_ATTACK_SOUND_DELAY and WOLF_HURT_SOUND_DELAY.
    /// </summary>
    public const int WALL_COLLISION_SOUND_DELAY = 30;

    // Characters
    public const float DEATH_DELAY = 1.3f;

    // Destruction Rune
    public const float COLLECTABLE_DESPAWN_TIMER = 5f;

    // Props
    public const float PROP_CONTENTS_CHANCE = 0.5f;

    // Enemy
    public const float DAMAGE = -10f;

    // Animals (Mammal)
    public const float WOLF_DAMAGE = -5f;

    // Draugr
    public const int DRAUGR_DAMAGE = -10;
    /// <summary>
    /// Multiplied by DEFAULT_ARROW_DESTROY_TIME of 5, this gives 50 units of travel if an arrow
    /// flies at constant speed for the full time.
    /// </summary>
    public const float DRAUGR_ARROW_VELOCITY = 10f;

    // Spear Giant
    public const float SPEAR_GIANT_PUNCH = -5f;
    /// <summary>
    /// Three times SPEAR_GIANT_PUNCH, -15 against -5, and stored as an int where the punch is a
    /// float.
    /// </summary>
    public const int SPEAR_GIANT_DAMAGE = -15;
    /// <summary>
    /// Despite the FIRE_GIANT prefix, it sits with the spear giant values; it is more than three
    /// times SPEAR_GIANT_SPEAR_TIME.
    /// </summary>
    public const float FIRE_GIANT_SPEAR_THROW_DELAY = 10f;
    public const float SPEAR_GIANT_SPEAR_TIME = 3f;


    // Projectile
    public const float DEFAULT_ARROW_DESTROY_TIME = 5f;

    // Room Geyser
    public const int GEYSER_DAMAGE = -10;

    // Enemy Health
    public const float WOLF_HEALTH = 50f;
    /// <summary>
    /// If FIRERUNE_DAMAGE is applied directly, three hits (30, 60, 90) are needed to pass 75, while
    /// WOLF_HEALTH of 50 falls after two (60). DESTRUCTIONRUNE_DAMAGE likewise needs three hits
    /// here: 35, 70, 105.
    /// </summary>
    public const float DRAUGR_HEALTH = 75f;

    // Sound Constants
    public const float MIN_TIME_BETWEEN_AMBIENT_SOUNDS = 4f;
    /// <summary>
    /// 0.4 × PLAYER_MOVE_SPEED of 7 gives 2.8 units per interval, if speed is counted in units per
    /// second.
    /// </summary>
    public const float WALK_SOUND_INTERVAL = 0.4f;

    // Player
    public const float PLAYER_MOVE_SPEED = 7f;
    public const int PLAYER_ATTACK_SOUND_DELAY = 30;

    // Wolf Sounds
    public const int WOLF_HURT_SOUND_DELAY = 30;

    // UI
    public const float HEALTH_TEXT_DURATION = 0.5f;
    /// <summary>
    /// Holds the same 4 as ICERUNE_FREEZE_TIME but is a separate constant.
    /// </summary>
    public const float FREEZE_TIME_DURATION = 4f;
    /// <summary>
    /// Less than half of HEALTH_TEXT_DURATION: 0.2 against 0.5.
    /// </summary>
    public const float FLASH_DURATION = 0.2f; //max time between when an entity is damaged and their original color is restored

    // Animation
    public const float PROCESS_RANGE = 6f; // max distance for animations to process

    // Special Effects
    public const float CASTING_VIG_INTENSITY = 0.5f; // The intensity of the vignette during rune casting
    public const float CASTING_VIG_SMOOTHNESS = 1f; // The smoothness of the vignette during rune casting
    public const float CASTING_VIG_ROUNDNESS = 1f; // The roundness of the vignette during rune casting
}
