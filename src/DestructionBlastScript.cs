/*
 * Plays an area blast once. It fades the sprite's material in by raising its _Threshold value. A
 * quarter second after the first frame, it damages enemies and strikes rocks in three nested boxes
 * around the blast's position. When the hits are done it ends the player's AttackRune cast.
 */
using System.Collections;
using UnityEngine;

public class DestructionBlastScript : MonoBehaviour
{
    /// <summary>
    /// Guards Update so the two coroutines start only once; Attack sets it before its first yield,
    /// in the same frame the coroutines start.
    /// </summary>
    private bool attacked = false;
    public Vector2 halfExtents1;
    public Vector2 halfExtents2;
    public Vector2 halfExtents3;

    public Collider2D[] firstArea;
    public Collider2D[] secondArea;
    public Collider2D[] thirdArea;

    public Material material;

    private void Start()
    {
        material = GetComponent<SpriteRenderer>().material;
        material.SetFloat("_Threshold", 0);
        // Box sizes passed to OverlapBoxAll, growing from 2.5 to 5.5 units.
        halfExtents1 = new Vector2(2.5f, 2.5f);
        halfExtents2 = new Vector2(4.0f, 4.0f);
        halfExtents3 = new Vector2(5.5f, 5.5f);
        attacked = false;
    }

    private void Update()
    {
        if (!attacked)
        {
            StartCoroutine(Reveal());
            StartCoroutine(Attack());
        }
    }

    IEnumerator Reveal()
    {
        // Threshold climbs from 0 toward 100 as time passes; at 0.5 s it is 50.
        for (float time = 0; time <= 1.0f; time += Time.deltaTime)
        {
            if (time > 1.0f)
            {
                time = 1.0f;
            }
            material.SetFloat("_Threshold", time * 100);
            yield return null;
        }
    }

    IEnumerator Attack()
    {
        attacked = true;
        yield return new WaitForSeconds(0.25f);

        // The boxes are nested, so a collider in the smallest box is returned by all three queries
        // and hit three times. One in the middle band is hit twice, and one in only the outer band
        // once.
        firstArea = Physics2D.OverlapBoxAll(transform.position, halfExtents1, 0);
        Damage(firstArea);

        secondArea = Physics2D.OverlapBoxAll(transform.position, halfExtents2, 0);
        Damage(secondArea);

        thirdArea = Physics2D.OverlapBoxAll(transform.position, halfExtents3, 0);
        Damage(thirdArea);

        EndCasting();
    }

    /// <summary>
    /// Enemies with an Entity lose DESTRUCTIONRUNE_DAMAGE health and obstacles with a RockObject
    /// get Hit. Colliders with other tags or without those components are skipped.
    /// </summary>
    void Damage(Collider2D[] area)
    {
        foreach (Collider2D col in area)
        {
            if (col.gameObject.tag == "Enemy")
            {
                if (col.GetComponent<Entity>() != null)
                {
                    col.GetComponent<Entity>().ChangeHealth(-Constants.DESTRUCTIONRUNE_DAMAGE, false);
                }
            }

            if (col.gameObject.tag == "Obstacle")
            {
                if (col.GetComponent<RockObject>() != null)
                {
                    col.GetComponent<RockObject>().Hit();
                }
            }
        }
    }

    public void EndCasting()
    {
        GameManager.Instance.Player.GetComponent<AttackRune>().EndCasting();
    }
}
