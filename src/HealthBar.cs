/*
 * Drives a floating health slider for one owner transform. ChangeHealth moves the value and raises
 * HealthChanged, while LateUpdate tracks the owner on screen, hides the bar beyond 6 units from
 * the player and destroys it once the owner is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour  {

    private Slider healthSlider;
    public GameObject healthFill;
    private Color fillColor;
    private bool visible = true;

    public Transform Owner { get; set; }
    public float CurrentHealth{ get { return healthSlider.value; } }
    public float MaxHealth { set { healthSlider.maxValue = value; } get{ return healthSlider.maxValue; } }

    //Event handler for liquid style appearence
    public event Delegates.HealthChangedHandler HealthChanged;

    //grabs slider component
    void Awake() {
        healthSlider = gameObject.GetComponent<Slider>();
        fillColor = healthFill.GetComponent<Image>().color;
    }

    public void ChangeHealth(float amount) {
        // Slider clamps the value to its range, so with maxValue 100, value 20 and amount -30 the
        // value ends at 0 and the fill goes transparent.
        healthSlider.value += amount;
        // The event is raised only when a fill object is also assigned.
        if(HealthChanged != null && healthFill != null) {
            HealthChanged(this, amount);
        }
        if(healthSlider.value == 0) {
            healthFill.GetComponent<Image>().color = new Color(0,0,0,0);
        }
        else {
            healthFill.GetComponent<Image>().color = fillColor;
        }
    }

    //This function will make everything else (excluding canvas) with the super
    //class visible or not depending on the value passed in of "on"
    public void Visible(bool on) {
        // The flag outlives this call: LateUpdate resets this same CanvasGroup's alpha from it
        // every frame while the owner is within range.
        visible = on;
        if(on == true) {
            healthSlider.GetComponent<CanvasGroup>().alpha = 1;
        } 
        else {
            healthSlider.GetComponent<CanvasGroup>().alpha = 0;
        }
    }
    private void SetLocation() {
        if(Owner != null) {
            //position hud relative to the screen
            Vector3 screenPos = GameManager.Instance.MainCamera.WorldToScreenPoint(Owner.position);
            transform.position = screenPos;
        }
    }

    void LateUpdate() {
        if(Owner == null) {
            Destroy(gameObject);
        }
        else {
            // Out of range returns early, so the bar is not repositioned that frame.
            if(Vector3.Distance(Owner.position,GameManager.Instance.Player.transform.position) > 6) {
                
                GetComponent<CanvasGroup>().alpha = 0;
                return;
            }
            else {
                GetComponent<CanvasGroup>().alpha = visible ? 1 : 0;
            }
        }
        SetLocation();

    }
}
