using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Isaz rune: spawns an inactive IceBlast at the player when standing still and activates it on the
/// next Update.
/// </summary>
public class IceRune : BaseRune {

    [SerializeField]
    private GameObject icePrefab;
    private GameObject iceBlast;
    private AudioSource audioSource;
    private bool isCoroutineRunning;
    private float timer = 1;

    // casts the ice rune when the user clicks
    public override void Activate() {
        base.Activate();
        // base.Activate runs even during cooldown; only the cast itself is skipped.
        if (isCoolingDown == true) { return; }
        print("Activate cast");
        Debug.Log("Casting Ice Rune");
        // Casting is refused while the player is moving.
        if (playerController.Moving == false) {
            isSpellCasting = true;
            icePrefab = Resources.Load("Prefabs/Spells/IceBlast") as GameObject;
            iceBlast = Instantiate(icePrefab, playerController.transform.position, Quaternion.identity);
            // Kept inactive so the blast's Start, and with it the freeze, runs only when Update
            // activates it.
            iceBlast.SetActive(false);
            audioSource = iceBlast.GetComponent<AudioSource>();
            canSpellActivate = false;
            // A zero wait makes the Casting coroutine finish on the next frame.
            timer = 0f;
        }


    }

    /// <summary>
    /// Assigns the type of rune and other values
    /// </summary>
    void Awake () {
        type = RuneType.Isaz;
        runeName = "IceBlast";
        playerController = transform.GetComponent<PlayerController>();
        playerController.AddRuneKey(runeName);
    }

    /// <summary>
    /// Sets the cooldown of the rune
    /// </summary>
    protected override void Start() {
        base.Start();
        cooldownTotal = Constants.ICERUNE_COOLDOWN;
    }

    // Update is called once per frame
    protected override void Update () {

        base.Update();

        // The coroutine flag stops a second Casting coroutine while one is waiting.
        if(isSpellCasting == true && isCoroutineRunning == false && iceBlast != null) {
            iceBlast.SetActive(true);
            StartCoroutine(Casting(timer));
        }
        else if(canSpellActivate == true) {
            canSpellActivate = false;
        }
        
    }

    /// <summary>
    /// Coroutine to start and end the casting of the ice
    /// </summary>
    /// <param name="time"> The duration of the casting</param>
    private IEnumerator Casting(float time) {
        isCoroutineRunning = true;   
        yield return new WaitForSeconds(time);
        canSpellActivate = true;
        isCoroutineRunning = false;
    }

    private void SendAnimInfo() {

    }
    
    /// <summary>
    /// Function to assign default values to the rune
    /// </summary>
    public override void Initialize() {
        // Calls base.Start rather than base.Initialize.
        base.Start();
        freezeTimeAmount = Constants.ICERUNE_FREEZE_TIME;
        icePrefab = Resources.Load("Prefabs/Spells/IceBlast") as GameObject;
        print("Initalized Ice Rune");
    }
}
