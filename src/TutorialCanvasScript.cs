/*
 * Tutorial screen that keeps the main camera's yaw between minCamY and maxCamY. When Space is
 * pressed it starts the game and hides itself, unless a loading animation is playing.
 */
using UnityEngine;

public class TutorialCanvasScript : MonoBehaviour
{
    private Camera cam;
    [SerializeField] float minCamY, maxCamY;

    void Awake()
    {
        cam = Camera.main;


    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Space is ignored while a loading animation plays, so a transition cannot be started
            // a second time.
            if (LoadingScreen.instance.isAnimating) return;
            HUDModeManager.instance.StartGame();
            gameObject.SetActive(false);
        }
    }

    private void LateUpdate()
    {
        Vector3 angles = cam.transform.eulerAngles;
        // The clamp runs in LateUpdate so it applies after any Update-time camera rotation in the
        // same frame.
        cam.transform.eulerAngles = new Vector3(angles.x, Utils.Clamp(angles.y, minCamY, maxCamY), angles.z);
    }

}
