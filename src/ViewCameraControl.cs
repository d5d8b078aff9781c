/*
 * Moves the camera in one of two ways. It can follow the player at cameraDistance, or, with
 * fixToPlayer off, pan across the ground when the mouse nears a screen edge. The camera's rotation
 * is never changed; only its position moves.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ViewCameraControl : MonoBehaviour
{
    public PlayerControl player;
    public bool fixToPlayer = true;
    public float cameraDistance = 20.0f;

    public float freeMovementEdge = 0.05f;
    public float freeMovementSpeed = 1f;

    private Camera viewCamera;
    
    private void Awake() 
    {
		viewCamera = GetComponent<Camera>();
    }

    private void OnEnable()
    {
        // Snapping to the player on enable avoids a first frame at the old position.
        UpdateFixedPlayer();
    }

    private void Update()
    {
        if(fixToPlayer)
        {
            UpdateFixedPlayer();
        }
        else
        {
            UpdateFreeMovement();
        }
    }

    private void UpdateFixedPlayer()
    {
        Vector3 playerPos = player.transform.position;

        Vector3 viewDirection = transform.forward;

        // The player stays centred on screen because the camera sits cameraDistance back along its
        // own forward axis from the player.
        Vector3 camPos = playerPos - viewDirection * cameraDistance;

        transform.position = camPos;
    }

    private void UpdateFreeMovement()
    {
        Vector2 mousePos = Input.mousePosition;

        // The edge band is a fraction of the shorter screen side. For example, 1920×1080 with 0.05
        // gives 54 pixels.
        float dimension = Mathf.Min(Screen.width, Screen.height) * freeMovementEdge;
        
        Vector2 direction = Vector2.zero;
        // The bounds checks ignore a cursor outside the window, where the mouse position can be
        // negative or beyond the screen size.
        if(mousePos.x >= 0.0f && mousePos.x < dimension)
        {
            direction.x = -1;
        }
        else if(mousePos.x < Screen.width && mousePos.x >= Screen.width - dimension)
        {
            direction.x = 1;
        }

        if(mousePos.y >= 0.0f && mousePos.y < dimension)
        {
            // A vertical edge pushes √3 times as hard as a horizontal one.
            direction.y = -Mathf.Sqrt(3);
        }
        else if(mousePos.y < Screen.height && mousePos.y >= Screen.height - dimension)
        {
            direction.y = Mathf.Sqrt(3);
        }

        // The screen-space direction is turned −45° about z and then mapped so that x goes to
        // world x and y goes to world z.
        direction = Quaternion.Euler(0, 0, -45) * direction;

        direction = direction * freeMovementSpeed;
        transform.position += new Vector3(direction.x, 0, direction.y) * Time.deltaTime;
    }
}
