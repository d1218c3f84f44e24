using UnityEngine;

//this script uses billboarding on the healthbar in 3D relative to the camera in 2D
public class Billboard : MonoBehaviour {

    public Transform cam;

    void LateUpdate()
    {
        // Runs in LateUpdate so the rotation uses positions after this frame's Update movement.
        transform.LookAt(transform.position + cam.forward);
    }

}
