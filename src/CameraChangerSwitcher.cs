/*
 * Keeps one camera from the cameras array active at a time, and moves its FMOD StudioListener with
 * it so sound is heard from the camera on screen when that camera has a listener. Start activates
 * index 0 and turns off every other camera and its listener. Each C press in Update deactivates
 * the current camera, advances the index with wraparound and activates the next camera.
 */
using FMODUnity;
using UnityEngine;

public class CameraChangerSwitcher : MonoBehaviour
{
    public Camera[] cameras;
    private int currentCameraIndex = 0;

    private void Start()
    {
        currentCameraIndex = 0;

        for (int i = 0; i < cameras.Length; i++)
        {
            // Only index 0 is active after Start; every other camera starts off.
            bool active = i == currentCameraIndex;
            cameras[i].gameObject.SetActive(active);

            // Active FMOD Listener on current Camera
            StudioListener cameraListener = cameras[i].GetComponent<StudioListener>();
            if (cameraListener != null)
            {
                cameraListener.enabled = active;
            }
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            cameras[currentCameraIndex].gameObject.SetActive(false);

            // Disable FMOD Listener on old Camera
            StudioListener oldCameraListener = cameras[currentCameraIndex].GetComponent<StudioListener>();
            if (oldCameraListener != null)
            {
                oldCameraListener.enabled = false;
            }

            // The modulo wraps the index: with three cameras, index 2 advances to 0.
            currentCameraIndex = (currentCameraIndex + 1) % cameras.Length;
            cameras[currentCameraIndex].gameObject.SetActive(true);

            // Enable FMOD Listener on new Camera
            StudioListener newCameraListener = cameras[currentCameraIndex].GetComponent<StudioListener>();
            if (newCameraListener != null)
            {
                newCameraListener.enabled = true;
            }

        }
    }
}
