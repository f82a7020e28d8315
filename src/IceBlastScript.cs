/*
 * Runs one ice blast: on start it plays sounds and a frost effect, fades the sprite in through a
 * shader threshold, records its position in a global shader slot and starts freezing nearby tiles.
 * Trigger contacts freeze lava, enemies and freezable obstacles once each until EndCasting, which
 * a timer calls after Constants.ICERUNE_LENGTH seconds. EndCasting stops further freezes, notifies
 * the player's IceRune and destroys the object six seconds later, when OnDestroy re-arms enemy
 * collision sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceBlastScript : MonoBehaviour {
    public List<Collider2D> colliders;
    private bool attacked;
    public Material material;
    private AudioSource audioSource;

    [SerializeField]
    private Material frozenGeyserMaterial;
    [SerializeField]
    private Material frozenEntityMaterial;

    public Vector2 halfExtents = new Vector3(1.5f, 1.5f);

    // Use this for initialization
    void Start () {

        // Tracks every collider already handled so a collider that re-enters is not frozen twice.
        this.colliders = new List<Collider2D>();
        material = GetComponent<SpriteRenderer>().material;
        // Starting at 0 lets Reveal raise the threshold toward 1.
        material.SetFloat("_Threshold", 0);
        audioSource = GetComponent<AudioSource>();
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.IcePickSound }, 1f, audioSource, true, true);
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.IceRuneCast }, 1f, audioSource, true, true);
        ArtManager.Instance.SetParticleEffect(ParticleEffect.Frost_Explosion,gameObject.transform.position);
        StartCoroutine(Reveal());
        StartCoroutine(WaitForBlast());

        // The static AnimFrame picks one of six slots: three global vectors, each holding two
        // positions in xy and zw. For example frame 3 writes this position into zw of _Point1,
        // keeping its xy. Any other frame leaves the vector zero and writes it to _Point0.
        Vector4 shaderVec = Vector4.zero;
        string pointName = "_Point0";
        switch (FreezeTileAnimScr.AnimFrame) {
            case 0:
                pointName = "_Point0";
                shaderVec = Shader.GetGlobalVector(pointName);
                shaderVec.x = transform.position.x;
                shaderVec.y = transform.position.y;
                break;
            case 1:
                pointName = "_Point0";
                shaderVec = Shader.GetGlobalVector(pointName);
                shaderVec.z = transform.position.x;
                shaderVec.w = transform.position.y;
                break;
            case 2:
                pointName = "_Point1";
                shaderVec = Shader.GetGlobalVector(pointName);
                shaderVec.x = transform.position.x;
                shaderVec.y = transform.position.y;
                break;
            case 3:
                pointName = "_Point1";
                shaderVec = Shader.GetGlobalVector(pointName);
                shaderVec.z = transform.position.x;
                shaderVec.w = transform.position.y;
                break;
            case 4:
                pointName = "_Point2";
                shaderVec = Shader.GetGlobalVector(pointName);
                shaderVec.x = transform.position.x;
                shaderVec.y = transform.position.y;
                break;
            case 5:
                pointName = "_Point2";
                shaderVec = Shader.GetGlobalVector(pointName);
                shaderVec.z = transform.position.x;
                shaderVec.w = transform.position.y;
                break;
        }
        Shader.SetGlobalVector(pointName, shaderVec);

        // This local array shadows the colliders field; tiles within radius 3 that carry
        // FreezeTileAnimScr start their freeze animation.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), 3f);
        foreach (Collider2D collider in colliders) {
            FreezeTileAnimScr freezer = collider.GetComponent<FreezeTileAnimScr>();
            if (freezer != null) {
                    freezer.BeginFreeze();
            }
        }

        // Advancing the shared counter makes the next blast write the following slot.
        FreezeTileAnimScr.AnimFrame++;

    }

    /// <summary>
    /// Freezes the entity it hits by calling a function on the object it hit
    /// </summary>
    private void FreezeCollision(Collider2D other) {  
        // A collider with a ValueTracker is only handled when myValue is 11, through LavaScript:
        // the first hit sets Freeze, a later one sets ReFreeze, and either way SendAnimInfo is
        // called. Other tracked values do nothing and skip the enemy branch.
        if(other != null && other.GetComponent<ValueTracker>()) {

            if (other.GetComponent<ValueTracker>().myValue == 11) {
                SoundManager.Instance.PlayOneShot(SoundEffect.IceRuneFreezingLava1, SoundEffect.IceRuneFreezingLava2, SoundEffect.IceRuneFreezingLavaQuick);
                if (!other.GetComponent<LavaScript>().Freeze) {                    
                    other.GetComponent<LavaScript>().Freeze = true;
                }
                //Already Frozen, now refreeze it to update.
                else {
                    other.GetComponent<LavaScript>().ReFreeze = true;
                }
                other.GetComponent<LavaScript>().SendAnimInfo();
            }
        }
        else if(other != null && (other.gameObject.tag == "Enemy" || other.gameObject.tag == "Obstacle")) {
            SoundManager.Instance.PlayOneShot(SoundEffect.FreezingSound, SoundEffect.IceCrackSound);
            ArtManager.Instance.AttachParticleEffect(ParticleEffect.Frost_system, other.transform.gameObject);
            if (other.gameObject.GetComponent<Enemy>()) {
                other.gameObject.GetComponent<AIStateMachine>().IsFrozen = true;
                other.GetComponent<SpriteRenderer>().material = frozenEntityMaterial;
                // The flag limits the blocked sound to once per enemy for this blast; OnDestroy
                // sets it back.
                if (other.GetComponent<Enemy>().canPlayCollidingSound) {
                    SoundManager.Instance.PlayOneShot(SoundEffect.AttackBlocked1, SoundEffect.AttackBlocked2);
                    Debug.Log("Sound collided with enemy");
                    other.GetComponent<Enemy>().canPlayCollidingSound = false;
                }
            }
            else if (other.gameObject.GetComponent<EnvironmentObject>().IsFreezable) {
                other.gameObject.GetComponent<LavaGeyser>().Freeze(MaterialRef.Lava_Geyser_mat);
            }
        }
    }

    //Service coroutine for the timing of the blast
    private IEnumerator WaitForBlast() {
        yield return new WaitForSeconds(Constants.ICERUNE_LENGTH);
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.IceFlyingSound }, 1f, audioSource, true, false);
        EndCasting();
    }


    //Coroutine for the disolve shader
    private IEnumerator Reveal() {

        float time = 0f;
        // Time grows by the frame delta after each yield, so the threshold climbs from 0 to at
        // most 1 over about one second and the loop ends once time passes 1.
        while (time <= 1f) {
            if (time > 1)
                time = 1;
            material.SetFloat("_Threshold", time);
            yield return null;
            time += Time.deltaTime;
        }
    }

    //Trigger enter for the collider of the iceblast
    private void OnTriggerEnter2D(Collider2D collision) {
        // After EndCasting sets attacked, new contacts are ignored.
        if(!colliders.Contains(collision) && attacked == false) {
            colliders.Add(collision);
            FreezeCollision(collision);
        }
    }

    private void OnDestroy() {
        foreach(Collider2D hitObject in colliders) {
            if (hitObject != null && hitObject.gameObject.tag == "Enemy") {
                hitObject.GetComponent<Enemy>().canPlayCollidingSound = true;
            }
        }
    }
    //Invokes the function for the casting end
    public void EndCasting() {
        // Setting attacked first closes the trigger before the rune is told casting ended; the
        // object stays six seconds more.
        attacked = true;
        GameManager.Instance.Player.GetComponent<IceRune>().EndCasting();
        ArtManager.Instance.SetParticleEffect(ParticleEffect.GroundFrost_system, transform.position);
        Destroy(gameObject,6);
    }
}
