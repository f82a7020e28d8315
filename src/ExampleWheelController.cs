using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }


    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the physics angular speed cap so that holding a key keeps spinning the wheel
        // faster.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    // Update is called once per frame
    void Update()
    {
        // Not the cleanest way to apply torque but it'll do for our example here...
        if (Input.GetKey(KeyCode.UpArrow))
        {
            // Up and Down push in opposite directions about local x. Up wins if both are held.
            m_Rigidbody.AddRelativeTorque(new Vector3(-acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // Kind of a hack. Since motion vector is based on rotation & position, we'll simulate "motion" on the shader side so it will only
        // output velocity but won't actually moves the vertices.
        float turn = -m_Rigidbody.angularVelocity.x / 100f;

        // An angular x of -10 rad/s gives 0.1. The clamp caps the amount at ±0.25, which is
        // reached at 25 rad/s. Using .material gives this renderer its own material copy.
        if (motionVectorRenderer != null)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(turn, -.25f, .25f));
    }
}
