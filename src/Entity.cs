/*
 * Shared base for game characters: it holds a health bar, a drop shadow that follows facing
 * direction, hazard-immunity flags and a damage flash. Subclasses supply Attack and ChangeHealth.
 * They use DetermineChangeAmount to keep health changes within the bar's range and can run Flash
 * as a hit effect. Setting CurrDirection moves and rescales the shadow. AddHealthBar must run
 * before Health or DetermineChangeAmount are used, because both read the bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstract calss for all entities
/// </summary>
public abstract class Entity : MonoBehaviour
{
    #region Variables
    private HealthBar healthBar;
    protected float maxHealth = 100;
    protected Animator animator;
    private Direction direction;
    protected GameObject shadow;
    [SerializeField()]
    private bool useHorizontal;
    [SerializeField()]
    private Vector2 verticalShadowOffset = Vector2.zero;
    [SerializeField()]
    private Vector2 verticalShadowScale = Vector2.zero;
    [SerializeField()]
    private Vector2 horizontalShadowOffset = Vector2.zero;
    [SerializeField()]
    private Vector2 horizontalShadowScale = Vector2.zero;
    protected Material originalMaterial;
    protected List<Component> runeComponents;
    protected Transform healthBarHolder;
    protected bool isPlayer;
    public bool flameableImmune;
    public bool lavaImmune;
    public bool meteorImmune;
    public bool geyserImmune;

    #endregion

    #region Properties
    /// <summary>
    /// Reads through HealthBar, so it is only usable once AddHealthBar has assigned a bar.
    /// </summary>
    public float Health { get { return HealthBar.CurrentHealth; } }

    public Animator Animator { get => animator; }

    public Transform HealthBarHolder { get => healthBarHolder; }

    public HealthBar HealthBar
    {
        get { return healthBar; }
        set { healthBar = value; }
    }

    public Direction CurrDirection
    {
        get { return direction; }
        set
        {
            // The shadow is updated only when the direction actually changes, so repeated
            // assignment of the same direction costs nothing.
            if (direction != value)
            {
                direction = value;
                UpdateShadow(direction);
            }
        }
    }

    public Material OriginalMaterial { get => originalMaterial; }
    #endregion
    #region Methods

    public abstract void Attack(Entity target, float damage);

    public abstract void ChangeHealth(float amount, bool causeRecoil);

    protected virtual void Awake()
    {
        // Creates the shadow up front, so it exists before any direction change.
        UpdateShadow(Direction.UP);
        originalMaterial = GetComponent<SpriteRenderer>().material;
    }

    private void OnDestroy()
    {
        if (healthBar != null)
        {
            // The bar's own GameObject is destroyed together with the entity.
            Destroy(healthBar.gameObject);
        }
    }

    public void AddHealthBar(HealthBar health)
    {
        // Half the sprite height in world units; for example, a sprite 32 pixels tall at 16 pixels
        // per unit puts the holder 1 unit above the pivot.
        float offset = GetComponent<SpriteRenderer>().sprite.rect.height / Constants.PIXELS_PER_UNIT / 2f;

        GameObject holder = new GameObject("HealthBarHolder");
        holder.transform.SetParent(transform);
        holder.transform.localPosition = new Vector3(0, offset, transform.position.z);
        healthBarHolder = holder.transform;

        healthBar = health;
        // The bar is told to follow the holder, and its maximum is taken from this entity's
        // maxHealth.
        HealthBar.Owner = healthBarHolder;
        HealthBar.MaxHealth = maxHealth;
    }

    /// <summary>
    /// Creates the shadow lazily as a child of this entity. It picks offset and scale from the
    /// stored direction field. The horizontal values are used only when the entity faces left or
    /// right and useHorizontal is set; otherwise the vertical values are used.
    /// </summary>
    private void UpdateShadow(Direction currDirection)
    {
        if (shadow == null)
        {
            shadow = Instantiate(GameManager.Instance.EnvironmentPrefabs[EnvironmentPrefab.DropShadow], transform);
        }
        Vector2 offset = verticalShadowOffset;
        Vector2 scale = verticalShadowScale;
        if (direction == Direction.LEFT || direction == Direction.RIGHT)
        {
            if (useHorizontal)
            {
                offset = horizontalShadowOffset;
                scale = horizontalShadowScale;
            }
        }
        shadow.transform.localPosition = new Vector2(offset.x, offset.y);
        shadow.transform.localScale = new Vector2(1f * scale.x, 1f * scale.y);
    }

    /// <summary>
    /// Clamps a signed health change so health stays between zero and the bar's maximum. For
    /// example, with a maximum of 100 and current health of 90, +25 becomes +10; with current
    /// health of 15, -20 becomes -15. An amount of zero is returned unchanged.
    /// </summary>
    protected float DetermineChangeAmount(float amount)
    {
        if (amount > 0)
        {
            float amountCanAdd = HealthBar.MaxHealth - HealthBar.CurrentHealth;
            if (amountCanAdd < amount)
            {
                // if you're adding more healt than you have
                amount = amountCanAdd;
            }
        }
        else if (amount < 0)
        {
            if (-amount > HealthBar.CurrentHealth)
            {
                // if you're taking more damage than you have
                amount = -HealthBar.CurrentHealth;
            }
        }
        return amount;
    }

    /// <summary>
    /// Blends the sprite colour toward white over FLASH_DURATION, then back to its starting colour
    /// over the same time. Percentage works out to elapsed / duration, so with a duration of 0.2
    /// and 0.05 elapsed the blend is 25%. Both phases use scaled time.
    /// </summary>
    protected IEnumerator Flash()
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            float duration = Constants.FLASH_DURATION;
            float startTime = Time.time;
            float endTime = Time.time + duration;
            float elapsedTime = 0;
            Color endColor = Color.white;
            Color startColor = renderer.color;
            Color storage = startColor;

            // The first phase also stops as soon as the sprite's alpha falls below white's full
            // alpha.
            while (Time.time < endTime && renderer.color.a >= endColor.a)
            {
                elapsedTime = Time.time - startTime;
                float percentage = 1f / (duration / elapsedTime);
                storage = Color.Lerp(startColor, endColor, percentage);
                renderer.color = storage;
                yield return new WaitForEndOfFrame();
            }
            renderer.color = endColor;
            startTime = Time.time;
            endTime = Time.time + duration;
            while (Time.time < endTime)
            {
                elapsedTime = Time.time - startTime;
                float percentage = 1f / (duration / elapsedTime);
                storage = Color.Lerp(endColor, startColor, percentage);
                renderer.color = storage;
                yield return new WaitForEndOfFrame();
            }
            renderer.color = startColor;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
    }
    #endregion
}
