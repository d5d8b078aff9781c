/*
 * Keeps a world-space canvas turned the same way as the main camera, and hides the canvas whenever
 * that camera is inactive.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class BillboardCanvas : MonoBehaviour
{
	private Camera usedCamera;
	private Canvas canvas;
	
	void Awake() 
    {
		usedCamera = Camera.main;
		canvas = GetComponent<Canvas>();
	}
	
	void Update() 
    {
		if(!usedCamera.isActiveAndEnabled) 
        {
			canvas.enabled = false;
			return;
		}
		
		canvas.enabled = true;
		Vector3 camForward = usedCamera.transform.forward;
		// Looking at a point offset by the camera's forward vector makes the canvas parallel to
		// the view plane, instead of turned toward the camera's position.
		transform.LookAt(transform.position + camForward);
	}
}
