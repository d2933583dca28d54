/*
 * Orbits this object's transform around a target under mouse control, keeping the yaw and pitch
 * angles in x and y between frames. Start seeds the angles from the current rotation and places
 * the camera once. After that, LateUpdate repositions it only while the left button is held or the
 * scroll wheel moves, and never while the pointer is over a UI element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbit : MonoBehaviour 
{
    public Transform target;
    public float distance = 5.0f;
    public float xSpeed = 120.0f;
    public float ySpeed = 120.0f;

    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    public float distanceMin = 0.5f;
    public float distanceMax = 15f;

    public bool useLineCast = true;


    private Rigidbody rigidbody;
    private float x = 0.0f;
    private float y = 0.0f;

    void Start()
    {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        rigidbody = GetComponent<Rigidbody>();

        // Make the rigid body not change rotation
        if( rigidbody != null )
        {
            rigidbody.freezeRotation = true;
        }

        UpdateCam();
    }

    void LateUpdate()
    {
        if (EventSystem.current.IsPointerOverGameObject()) return;

        if (Input.GetKey(KeyCode.Mouse0) || Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) > 0.05f)
        {
            UpdateCam();
        }

    }

    void UpdateCam()
    {
        // Horizontal speed is scaled by distance, so the same mouse movement turns the view faster
        // when zoomed out; e.g. Mouse X 1, xSpeed 120, distance 5 gives 1 * 120 * 5 * 0.02 = 12
        // degrees.
        x += Input.GetAxis("Mouse X") * xSpeed * distance * 0.02f;
        y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

        // clamp the vertical axis for the orbit effect
        y = ClampAngle(y, yMinLimit, yMaxLimit);

        Quaternion rotation = Quaternion.Euler(y, x, 0);

        distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);

        RaycastHit hit;
        if (useLineCast)
        {
            if (Physics.Linecast(target.position, transform.position, out hit))
            {
                // A blocked line pulls the camera in to the hit point, and the shortened distance
                // persists into later frames.
                distance = hit.distance;
            }
        }

        Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
        Vector3 position = rotation * negDistance + target.position;

        transform.rotation = rotation;
        transform.position = position;
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
