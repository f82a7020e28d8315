//DON'T MESS WITH THE ENUM ORDER, WE ARE CHANGING SOME THRU INDEX FOR ASSET BUNDLE
public enum RuneType { Hagalaz, Isaz, Algiz, Sowilo, Naudiz }
/// <summary>
/// Members take the values 0, 1 and 2 in declaration order, so Normal is also the value of any
/// DrainEffect field that is never assigned.
/// </summary>
public enum DrainEffect { Normal, Inverse, Immmune }
 
/// <summary>
/// Three members numbered 0 to 2, and the digit in each name equals its integer value, so casting
/// index i gives the member ending in i.
/// </summary>
public enum FreezeShaderPoints { _Point0, _Point1, _Point2 }
/// <summary>
/// Six members, _IceRange0 = 0 through _IceRange5 = 5; casting an int from 0 to 5 lands on the
/// member with that digit, while 6 or more gives an unnamed value without an exception.
/// </summary>
public enum FreezeFrame { _IceRange0, _IceRange1, _IceRange2, _IceRange3, _IceRange4, _IceRange5 }



/// <summary>
/// None comes first, so it is 0 and the default for an unassigned MaterialRef; the materials
/// themselves run from Anti_Energy_mat = 1 to Ice_shards = 16.
/// </summary>
public enum MaterialRef { None, Anti_Energy_mat, Enemy_Frozen_mat, Energy_particle_mat,
                        Lava_Bubble_Material, Lava_Geyser_mat, Fire_Particles,
                        Default_particle, Fire_Cast_Particle, Ice_Cast_Particle,
                        Drain_Cast_Particle, Destruction_Cast_Particle, Protection_Cast_Particle,
                        Destruction_Rune_Material,Freezing_Ground_Mat, Rock_mat, Ice_shards}

/// <summary>
/// Six values, from XDirection = 0 to IsDead = 5.
/// </summary>
public enum AnimVariable { XDirection, YDirection, XSpeed, YSpeed, IsMoving, IsDead}
/// <summary>
/// NONE is last (4), so default(Direction) is UP rather than NONE; a field that should start with
/// no direction must be set to NONE explicitly.
/// </summary>
public enum Direction { UP, DOWN, LEFT, RIGHT, NONE}
/// <summary>
/// Members are numbered in the order listed, so inserting a sound anywhere but the end shifts the
/// value of every later sound; numbered variants sit in adjacent values, for example Walk1 = 4
/// through Walk3 = 6.
/// </summary>
public enum SoundEffect {
    NarrationIntro, NarrationOutro,
    FireLevel, FireLevelAmbient,
    Walk1, Walk2, Walk3, NewWalk,
    WoodWalk1, WoodWalk2, WoodWalk3,
    HardSurfaceWalk1, HardSurfaceWalk2, HardSurfaceWalk3,
    AttackBlocked1, AttackBlocked2,
    PlayerAttack1, PlayerAttack2, PlayerAttack3,
    PlayerAxeSwing1, PlayerAxeSwing2, PlayerAxeSwing3,
    PlayerAxeHit1, PlayerAxeHit2, PlayerAxeHit3,
    PlayerHurt1, PlayerHurt2, PlayerHurt3,
    PlayerHurtByFire1, PlayerHurtByFire2, PlayerHurtByFire3,
    PlayerRangeDamage, PlayerRangeDeath,
    Scream1, Scream2, Scream3, Scream4,
    Fire, Lava, LavaSizzling,
    MeteorExplode1, MeteorExplode2, MeteorFall, MeteorSplash,
    CollisionRock, RockSmash,
    GeyserEruption, GeyserPreEruption, GeyserSizzling,
    DraugrIdle, DraugrMeleeDamage, DraugrMeleeDeath, DraugrSpellDamage, DraugrSpellDeath,
    DrawBow, ArrowFlying,
    WolfLightGrowl, WolfBark1, WolfBark2, WolfDeepGrowl1, WolfDeepGrowl2,
    WolfDeath, WolfDeath2, WolfHurt1, WolfHurtByFire,
    WolfPanting1, WolfPanting2, WolfPanting3, WolfSnarl1, WolfSnarl2,
    FireArmorGiantHurt1,
    FireGiantAggro1, FireGiantAggro2, FireGiantAggro3,
    FireGiantAnvilHit1, FireGiantAnvilHit2, FireGiantAnvilHit3,
    FireGiantAxeSwing1, FireGiantAxeSwing2, FireGiantAxeSwing3,
    FireGiantDeath1, FireGiantDeath2, FireGiantDeath3,
    FireGiantDeathCollapse, FireGiantFinalRoar,
    FireGiantHurt1, FireGiantHurt2, FireGiantHurt3,
    FireGiantWalk1, FireGiantWalk2,
    FireGiantHammerHit1, FireGiantSpearHit1, FireGiantSpearHitGround, FireGiantSpearWoosh,
    FireGiantSpellCast,
    EnemyFreezing, EnemyThawing,
    RuneCollection, RuneOnCooldown,
    RuneAxeSwing1, RuneAxeSwing2, RuneAxeSwing3, RuneAxeSwing4,
    RuneBuildLong1, RuneBuildLong2,
    DestructionRuneAIHit, DestructionRuneExplosion, DestructionRuneGroundCrack, DestructionRuneGroundHit,
    GroundCrackingSound, LightRocksHittingGround, RumbleSound,
    ProtectionRuneBreak, ProtectionRuneEnd, ProtectionRuneHum, ProtectionRuneStart,
    IceRuneBlast, IceRuneCast, IceRuneShattering,
    IceRuneFreezingLava1, IceRuneFreezingLava2, IceRuneFreezingLavaQuick,
    FreezingSound, IceCrackSound, IceFlyingSound, IcePickSound,
    AntiEnergyAbsorb1,
    DrainRuneCast1, DrainRuneCast2, DrainRuneHitEnemy1,
    EnergyAbsorb1,
    HealthDamage1, HealthRestoreLong, HealthRestoreShort,
    HitNoEffect1, SnakeSound1, ChompSound,
    DraugrLifeDrainSound, HissingSound, LifeDrainRuneSound,
    FireRuneCast, FireRuneBlast, CatchOnFire, DamagedByFire,
    FireRuneVacuum1, FireRuneFlamethrower1, FireRuneFlamethrower2,
    CollectibleSpawn1, CollectibleSpawn2, CollectibleSpawn3,
    CollectibleSpawn4, CollectibleSpawn5, CollectibleSpawn6,
    MoneyEarned1, MoneyEarned2, MoneyEarned3,
    PressureSwitchDown1, PressureSwitchDown2, PressureSwitchDown3,
    PressureSwitchUp1, PressureSwitchUp2,
    UIClick1, ButtonMouseOver,
    JournalOpen, JournalFlip, JournalClose
};

/// <summary>
/// Cave_Tileset is the only member, so 0 is the only TileSet value with a name.
/// </summary>
public enum TileSet {Cave_Tileset};
/// <summary>
/// Fifteen screens, HealthBar = 0 through OutroCutScene = 14; the two cutscene entries on the next
/// line continue the same numbering.
/// </summary>
public enum ScreenPrefab { HealthBar, HUD, PauseMenu, QuitCheck, MainMenu, InstructionMenu, GameOver, DamageText, DeveloperMenu, OptionsMenu, Journal, HoverBox, FadeScreen,
    IntroCutScene, OutroCutScene}
/// <summary>
/// Eleven pages in reading order, Opening = 0 through Closing = 10, with Control = 9.
/// </summary>
public enum JournalPage { Opening,Destruction, Protection, Ice, Drain, Fire, Wolf, Draugr, Giant, Control, Closing}
/// <summary>
/// Nineteen members, embers = 0 through Destruction_Cast = 18, with names kept in their mixed
/// casing.
/// </summary>
public enum ParticleEffect {
    embers,
    energy_absorbed,
    energy_lost,
    Fire_System,
    GroundFrost_system,
    Frost_system,
    Frost_Explosion,
    Fireblast_start,
    Smoke_system,
    FireBlast,
    Destruction_system,
    Protection_system,
    Drain_system,
    Drain_explosion,
    Fire_Cast,
    Ice_Cast,
    Drain_Cast,
    Protection_Cast,
    Destruction_Cast }
/// <summary>
/// Twenty-six prefabs numbered from Rock = 0; the rune pickups are not in RuneType's order, so a
/// pickup cannot be reached by adding a fixed offset to a RuneType (Hagalaz is 0 but HagalazPickup
/// is 19, Isaz is 1 but IsazPickup is 17).
/// </summary>
public enum EnvironmentPrefab {
    Rock,
    Lava,
    MeteorShadow,
    Meteor,
    Draugr_arrow,
    Lava_Geyser_Bottom,
    Lava_Geyser_Top,
    Crystal_collectible,
    Scabbard_collectible,
    MetalBar_collectible,
    Health_Pickup_collectible,
    Forge_prop,
    MineCart_prop,
    WeaponRack_prop,
    DropShadow,
    MeteorSpawnLocation,
    Boss_Anchor,
    IsazPickup,
    NaudizPickup,
    HagalazPickup,
    KenazPickup,
    AlgizPickup,
    Surtr_Forge,
    Surtr_Spear,
    TutorialGate,
    Fire_Tutorial_Object
}
/// <summary>
/// Seven entities, Player = 0 through Spear_Projectile = 6.
/// </summary>
public enum EntityPrefab { Player, Wolf, FireGiant, FireGiantSpear, FireGiantArmor, Draugr, Spear_Projectile }
