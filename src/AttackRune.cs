/*
 * Casts the destruction spell. Activate first runs the base cooldown-sound check. It then refuses
 * while the rune is cooling down, while a spell is casting, while a blast is already pending, or
 * while the player moves. Otherwise it shakes the camera, spawns particles and a disabled blast at
 * the player's position, and plays the blast sounds. Update lets the base timers tick, then
 * enables the pending blast and clears the pending state. Awake registers the rune's key with the
 * PlayerController on the same object.
 */
using UnityEngine;

public class AttackRune : BaseRune
{
    private GameObject destructionPrefab;
    private GameObject destructionBlast;
    private AudioSource audioSource;

    private bool IsActive;

    public override void Initialize() {
        // Initialize runs the parent Start so timers and player references are set up before first
        // use.
        base.Start(); //Needed for initalizing the inital timers in the parent class
        // Overrides the base default so StartCasting freezes time for the destruction-specific
        // duration.
        freezeTimeAmount = Constants.DESTRUCTION_FREEZE_TIME;

        destructionPrefab = Resources.Load("Prefabs/Spells/DestructionBlast") as GameObject;
        print("Initialized Destruction Rune");

    }

    public override void Activate()
    {
        // Runs before the cooldown return, so a press during cooldown still gets the throttled
        // on-cooldown sound.
        base.Activate();
        if (isCoolingDown)
            return; 

        if (!isSpellCasting && !IsActive && !playerController.Moving)
        {
            Debug.Log("Initialized Destruction Rune");
            
            if(destructionBlast == null)
            {
                isSpellCasting = true;
                StartCoroutine(GameManager.Instance.MainCamera.GetComponent<CameraController>().ShakeCamera(Constants.AMOUNT_OF_SHAKES, Constants.SHAKE_AMOUNT, Constants.SHAKE_SPEED));
                ArtManager.Instance.SetParticleEffect(ParticleEffect.Destruction_system, transform.position, MaterialRef.None);

                destructionPrefab = Resources.Load("Prefabs/Spells/DestructionBlast") as GameObject;
                destructionBlast = Instantiate(destructionPrefab, playerController.transform.position, Quaternion.identity);           //Attack relative to players position
                destructionBlast.SetActive(false);
                audioSource = destructionBlast.GetComponent<AudioSource>();

                canSpellActivate = false;         //stop additional activation until on cooldown

                //Audio
                SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.RumbleSound }, 1f, audioSource, hasPriority: true, isRandomPitch: true);
                SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.GroundCrackingSound }, 1f, null, false, false);
                SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.LightRocksHittingGround }, 1f, audioSource, hasPriority: true, isRandomPitch: true);



                IsActive = true;
            }


        }
    }
    void Awake() {

        type = RuneType.Hagalaz;
        runeName = "Destruction";
        playerController = this.transform.GetComponent<PlayerController>();
        playerController.AddRuneKey(runeName);
    }
    protected override void Start()
    {
        base.Start();
        // This is set after base.Start has already copied the old cooldownTotal into
        // cooldownRemaining. EndCasting later reloads cooldownRemaining from this value.
        cooldownTotal = Constants.DESTRUCTIONRUNE_COOLDOWN;
    }
    protected override void Update()
    {
        base.Update(); //Handles timers
        // IsActive and destructionBlast together mark a pending blast. After enabling the blast
        // the rune drops its reference, so it never disables or destroys that instance.
        if (IsActive && destructionBlast != null)
        {
            destructionBlast.SetActive(true);
            destructionBlast = null;
            IsActive = false;


        }
    }
}
