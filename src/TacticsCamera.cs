/*
 * Camera rig that turns its pivot in 90-degree steps around the world up axis and toggles its
 * first child camera between an angled view and a top-down one. Start must cache that child before
 * CenitalView runs.
 */
using UnityEngine;

public class TacticsCamera : MonoBehaviour
{


    public float cameraAway = 2f;

    Transform camTransform;

    bool isCenital = false;

    private void Start()
    {
        camTransform = this.transform.GetChild(0);
    }

    public void RotateLeft()
    {
        // Rotation is blocked in the top-down view; the poses CenitalView sets are relative to this
        // pivot, so a turn made before it is kept.
        if (!isCenital)
        {
            transform.Rotate(Vector3.up, 90f, Space.World);
        }
    }
    public void RotateRight()
    {
        if (!isCenital)
        {
            transform.Rotate(Vector3.up, -90f, Space.World);
        }
    }

    public void CenitalView()
    {
        if (isCenital)
        {
            camTransform.localPosition = new Vector3(6.5f, 6.5f, -6.5f);
            camTransform.localRotation = Quaternion.Euler(30f, -45f, 0f);
            // cameraAway is added on entering top-down and taken back on leaving, so size 5 with
            // cameraAway 2 goes to 7 and returns to 5.
            camTransform.GetComponent<Camera>().orthographicSize = camTransform.GetComponent<Camera>().orthographicSize - cameraAway;
            isCenital = false;
        }
        else
        {
            camTransform.localPosition = new Vector3(0f, 10f, 0f);
            camTransform.localRotation = Quaternion.Euler(90f, 180f, 0f);
            camTransform.GetComponent<Camera>().orthographicSize = camTransform.GetComponent<Camera>().orthographicSize + cameraAway;
            isCenital = true;
        }
    }
}
