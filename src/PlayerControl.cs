/*
 * Runs the player in two modes. In movement mode, clicks ray-cast into the scene send the
 * NavMeshAgent to a floor point, toward a homeless NPC to make it leave, or to trash to remove it.
 * In photo mode, held with the right mouse button, the photo camera turns with the mouse and zooms
 * with the scroll wheel. A left click stops the soundtrack and starts the loading screen, and its
 * callback runs TakePhotoImage: it picks a target, renders a colour screenshot and an info render,
 * counts the pixel fraction of each type, and hands a PhotoData to PhotoManager.InsertPhoto. The
 * static shooting flag, also read by PhotoManager, blocks overlapping shots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Holds FindTargetObject's result: the target is null when nothing overlaps the photo, rect is
/// normalised to the render rect, and distance stays float.MaxValue when there is no target.
/// </summary>
public struct TargetInfo
{
    public GameObject target;
    public Rect rect;
    public float distance;

    public TargetInfo(GameObject target, Rect rect, float distance)
    {
        this.target = target;
        this.rect = rect;
        this.distance = distance;
    }
}

[RequireComponent(typeof(NavMeshAgent))]
public class PlayerControl : MonoBehaviour
{
    public Camera photoCamera;

    private NavMeshAgent agent;
    private Camera viewCamera;

    /// <summary>
    /// The shots are square, so GetRenderRect takes the largest centred square of the screen.
    /// </summary>
    public static readonly Vector2Int SCREENSHOT_RESOLUTION = new Vector2Int(2048, 2048);
    public float photoRotationSensitivity = 0.1f;
    /// <summary>
    /// Each scroll step multiplies the FOV by this factor; e.g. scrolling 2 steps from 60 gives 60
    /// * 1.05^2 = 66.15, which is then clamped to photoFovLimit (x is the minimum, y the maximum).
    /// </summary>
    public float photoFovSensitivity = 1.05f;
    public Vector2 photoFovLimit = new Vector2(5f, 90f);

    public float getOutDistance = 4f;
    public float trashDistance = 0.5f;

    public LayerMask clickRayNpcMask = ~0;
    public LayerMask clickRayMask = ~0;

    public const string FLOOR_TAG = "Floor";
    public const string HOMELESS_TAG = "Homeless";
    public const string TRASH_TAG = "Trash";


    private MessageBubble bubble;
    private bool soundPlayed = false;
    [EventRef]
    public string endGameSoundEvent = "event:/CoolPhotoDude";
    public EventReference soundtrackEventRef;
    FMOD.Studio.EventInstance soundtrackEventInstance;
    FMOD.Studio.EventInstance coolPhotoDudeInstance;

    /// <summary>
    /// This flag is static, so it outlives scene loads; Start resets it.
    /// </summary>
    public static bool shooting = false;
    [SerializeField]
    private GameObject vignette;

    private static PlayerControl instance;

    public PlayerState state { get; set; }

    public void SwitchState(PlayerState newState)
    {
        switch (newState)
        {
            case PlayerState.Movement:
                SwitchToMovement();
                break;
            case PlayerState.Photo:
                SwitchToPhoto();
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(newState), newState, null);
        }

        state = newState;
    }

    private void SwitchToMovement()
    {
        photoCamera.gameObject.SetActive(false);
        viewCamera.gameObject.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        vignette.SetActive(false);
        state = PlayerState.Movement;
    }

    /// <summary>
    /// Setting the destination to its own position halts the agent, and LookAt aims the photo
    /// camera along the player's facing.
    /// </summary>
    private void SwitchToPhoto()
    {

        photoCamera.gameObject.SetActive(true);
        viewCamera.gameObject.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;

        var position = transform.position;
        agent.SetDestination(position);
        photoCamera.transform.LookAt(position + transform.forward);
        vignette.SetActive(true);
        state = PlayerState.Photo;
    }

    private void Awake()
    {
        instance = this;

        agent = GetComponent<NavMeshAgent>();
        viewCamera = Camera.main;
        bubble = GetComponentInChildren<MessageBubble>(true);

        // This instance is started only once, on the first shot, guarded by soundPlayed.
        coolPhotoDudeInstance = RuntimeManager.CreateInstance(endGameSoundEvent);
    }

    private void Start()
    {
        shooting = false;
        soundtrackEventInstance = RuntimeManager.CreateInstance(soundtrackEventRef);
        soundtrackEventInstance.start();
        SwitchToMovement();
    }

    // Leaving the level ends the soundtrack, if no shot has already stopped it.
    private void OnDestroy()
    {
        soundtrackEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        soundtrackEventInstance.release();
    }


    private void Update()
    {
        switch (state)
        {
            case PlayerState.Movement:
                UpdateMovementState();
                break;
            case PlayerState.Photo:
                UpdateShootState();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void UpdateMovementState()
    {
        if (Input.GetMouseButtonDown(0))
        {

            bool passThrough = true;
            // The NPC mask is tried first; HandleRayClick returns false when it handled the hit,
            // so the second raycast runs only on a miss or an unrecognised tag.
            if (Physics.Raycast(viewCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit rayHitInfo, 1000f, clickRayNpcMask, QueryTriggerInteraction.Collide))
            {
                passThrough = HandleRayClick(rayHitInfo);
            }

            if (passThrough && Physics.Raycast(viewCamera.ScreenPointToRay(Input.mousePosition), out rayHitInfo, 1000f, clickRayMask, QueryTriggerInteraction.Collide))
            {
                HandleRayClick(rayHitInfo);
            }
        }

        // Pressing the right button enters photo mode, and UpdateShootState leaves it when the
        // button is released.
        if (Input.GetMouseButtonDown(1))
        {
            SwitchToPhoto();
        }

        var position = transform.position;

        if (getOutAi != null)
        {
            if (Vector3.Distance(getOutAi.transform.position, position) < getOutDistance)
            {
                bubble.ShowMessage("Get out!", 2f);
                getOutAi.GetOutFrom(transform.position);
                getOutAi = null;
            }
            else
            {
                var getOutOffset = getOutAi.transform.position - position;
                var getOutOffsetMagnitude = getOutOffset.magnitude;

                // The agent heads to a point half of getOutDistance short of the NPC, recomputed
                // each frame as the NPC moves; e.g. with distance 4 and the NPC 10 away, the
                // factor 1 - 0.5 * 4 / 10 = 0.8 aims 2 units short, so the player comes within 4
                // units and the NPC is told to leave.
                agent.SetDestination(position + getOutOffset * (1 - 0.5f * getOutDistance / getOutOffsetMagnitude));
            }
        }

        if (trashObject != null)
        {
            var offset = trashObject.transform.position - position;
            var offsetXz = new Vector2(offset.x, offset.z);

            // Only horizontal distance counts, so height differences between the trash and the
            // agent do not stop the pickup.
            if (offsetXz.magnitude < trashDistance)
            {
                Destroy(trashObject);
                trashObject = null;
            }
        }
    }

    private WanderAI getOutAi;
    private GameObject trashObject;

    private bool HandleRayClick(RaycastHit hit)
    {
        Debug.Log("hit " + hit.collider);
        // Any new click cancels a pending NPC or trash errand first.
        getOutAi = null;
        trashObject = null;

        // check what kind of collider we hit
        if (hit.collider.CompareTag(HOMELESS_TAG))
        {
            getOutAi = hit.collider.GetComponent<WanderAI>();
            return false;
        }

        if (hit.collider.CompareTag(FLOOR_TAG))
        {
            agent.SetDestination(hit.point);
            return false;
        }

        if (hit.collider.CompareTag(TRASH_TAG))
        {
            Debug.Log("Trash clicked");

            var offset = hit.point - transform.position;
            var distance = offset.magnitude;

            // The stopping point is half of trashDistance short of the hit; e.g. 0.5 and 5 units
            // away give 1 - 0.05 = 0.95, which stops 0.25 short, inside the pickup range.
            agent.SetDestination(transform.position + offset * (1 - 0.5f * trashDistance / distance));
            trashObject = hit.collider.gameObject;

            return false;
        }

        // Returning true lets the caller try the second raycast.
        return true;
    }

    private void UpdateShootState() {
        Transform cameraTransform = photoCamera.transform;
        // With a sensitivity of 0.1, one unit of Mouse Y pitches the camera by -1 degree (upward)
        // and one unit of Mouse X yaws it by +1 degree.
        Vector2 mouseOffset = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")) * -10;
        Vector3 cameraRotation = cameraTransform.eulerAngles;
        cameraTransform.eulerAngles = cameraRotation + new Vector3(mouseOffset.y, -mouseOffset.x, 0) * photoRotationSensitivity;
        float fov = Mathf.Pow(photoFovSensitivity, Input.mouseScrollDelta.y) * photoCamera.fieldOfView;
        fov = Mathf.Clamp(fov, photoFovLimit.x, photoFovLimit.y);
        photoCamera.fieldOfView = fov;
        if (Input.GetMouseButtonDown(0)) {
            if (shooting || LoadingScreen.instance.isAnimating)
            {
                return;
            }
            // In the tutorial scene, each shot first wipes the album.
            if (HUDModeManager.currentScene == 2)
            {
                PhotoManager.instance.RemoveAllPhotos();
            }

            if (!soundPlayed)
            {
                coolPhotoDudeInstance.start();
                soundPlayed = true;
            }

            soundtrackEventInstance.setParameterByName("BusinessArea", 0);
            soundtrackEventInstance.setParameterByName("ChurchArea", 0);
            soundtrackEventInstance.setParameterByName("CoolPhotoDude", 0);
            soundtrackEventInstance.setParameterByName("EndOfTheGame", 0);
            soundtrackEventInstance.setParameterByName("HotelZone", 0);
            soundtrackEventInstance.setParameterByName("ParkArea", 0);
            soundtrackEventInstance.setParameterByName("SAVEHIM", 0);
            soundtrackEventInstance.setParameterByName("Statue", 0);
            soundtrackEventInstance.setParameterByName("Theater", 0);

            soundtrackEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            soundtrackEventInstance.release();
            shooting = true;
            // Shooting stays true until the callback has taken the photo; InsertPhoto inside it
            // ends the loading screen.
            LoadingScreen.instance.StartLoadingScreen(() =>
            {
                TakePhotoImage();
                shooting = false;
                SwitchState(PlayerState.Movement);
            });
        }

        if (Input.GetMouseButtonUp(1))
        {
            SwitchToMovement();
        }
    }

    Rect GetRenderRect() {
        float x = Screen.width;
        float y = Screen.height;
        float aspect = (float)SCREENSHOT_RESOLUTION.x / SCREENSHOT_RESOLUTION.y;
        // This fits a rect of the shot's aspect inside the screen and centres it; e.g. at
        // 1920x1080 with aspect 1 it is 1080x1080 at x = 420, y = 0.
        float outsideWidth = Mathf.Min(y * aspect, x);
        float outsideHeight = Mathf.Min(x / aspect, y);
        return new Rect((x - outsideWidth) / 2, (y - outsideHeight) / 2, outsideWidth, outsideHeight);
    }
    Rect ProjectBoundsToPhoto(Bounds bounds) {
        Vector3 corner1 = bounds.min;
        Vector3 corner2 = bounds.max;
        Vector3 min = Vector3.positiveInfinity;
        Vector3 max = Vector3.negativeInfinity;
        // Bits 0, 1 and 2 of i choose min or max for x, y and z, which visits all 8 box corners.
        for (int i = 0; i <= 7; i++) {
            Vector3 cornerPos = new Vector3(
                (i & 0b001) != 0 ? corner1.x : corner2.x,
                (i & 0b010) != 0 ? corner1.y : corner2.y,
                (i & 0b100) != 0 ? corner1.z : corner2.z);
            Vector3 pos = photoCamera.WorldToScreenPoint(cornerPos);
            // A corner behind the camera has a negative depth and a mirrored screen position, so it
            // is left out; a target wholly behind the camera then gives a rect that overlaps nothing.
            if (pos.z <= 0) continue;
            min = new Vector3(Mathf.Min(min.x, pos.x), Mathf.Min(min.y, pos.y), Mathf.Min(min.z, pos.z));
            max = new Vector3(Mathf.Max(max.x, pos.x), Mathf.Max(max.y, pos.y), Mathf.Max(max.z, pos.z));
        }
        Vector2 outMin = new Vector2(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y));
        Vector2 size = new Vector2(Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));

        Rect renderRect = GetRenderRect();
        // The rect is expressed relative to the render rect, so (0,0) is its bottom-left and (1,1)
        // its top-right, matching photoRect.
        return new Rect((outMin - renderRect.min) / renderRect.size, size / renderRect.size);
    }

    public TargetInfo FindTargetObject() {
        // Find valid objects
        GameObject pickedObject = null;
        float distance = float.MaxValue;
        Rect pickedProjection = new Rect(0, 0, 0, 0);
        Rect photoRect = new Rect(0, 0, 1, 1);
        Vector2 renderSize = GetRenderRect().size;
        Debug.Log(PhotoManager.instance.targets.Count);
        foreach (GameObject currentObject in PhotoManager.instance.targets) {
            MeshRenderer[] renderers = currentObject.GetComponentsInChildren<MeshRenderer>();
            Vector3 currentMin = Vector3.positiveInfinity;
            Vector3 currentMax = Vector3.negativeInfinity;
            // All child mesh bounds are merged into one world-space box for the target.
            foreach (MeshRenderer renderer in renderers) {
                Bounds meshBounds = renderer.bounds;
                currentMin = Vector3.Min(currentMin, meshBounds.min);
                currentMax = Vector3.Max(currentMax, meshBounds.max);
            }

            Bounds bounds = new Bounds((currentMin + currentMax) / 2, currentMax - currentMin);
            Debug.Log(bounds);
            Rect projection = ProjectBoundsToPhoto(bounds);
            // The distance is measured to the object's pivot, not to its bounds centre.
            float currentDistance = Vector3.Distance(photoCamera.transform.position, currentObject.transform.position);

            // Both rects are normalised, so this keeps targets that overlap the photo.
            if (projection.Overlaps(photoRect)) {
                Debug.Log(currentObject + ": " + projection);

                bool isFirst = pickedObject == null;
                bool newIsBetterPlace = distance - currentDistance > 2f;
                // A later target replaces the current pick only if it is over 2 units closer or
                // its projected diagonal is over 100 screen pixels larger.
                if (!isFirst && !newIsBetterPlace && (projection.size * renderSize).magnitude - (pickedProjection.size * renderSize).magnitude <= 100f) {
                    continue;
                }

                pickedObject = currentObject;
                pickedProjection = projection;
                distance = currentDistance;
            }
        }

        Debug.Log("Picked " + pickedObject);
        return new TargetInfo(pickedObject, pickedProjection, distance);
    }

    Texture2D ReadRenderTexture(RenderTexture renderTexture, TextureFormat format = TextureFormat.RGB24, bool mipmaps=true, bool linear=false) {
        Texture2D outTexture = new Texture2D(renderTexture.width, renderTexture.height, format, mipmaps, linear);
        // ReadPixels reads from the active render texture, so it is swapped in and the previous
        // one restored.
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = renderTexture;
        outTexture.ReadPixels(new Rect(0, 0, outTexture.width, outTexture.height), 0, 0);
        RenderTexture.active = previous;
        return outTexture;
    }

    Texture2D RenderScreenshotTexture() {
        // Render image
        RenderTexture screenshotTexture = RenderTexture.GetTemporary(SCREENSHOT_RESOLUTION.x, SCREENSHOT_RESOLUTION.y);
        photoCamera.targetTexture = screenshotTexture;
        photoCamera.Render();
        Texture2D screenshot = ReadRenderTexture(screenshotTexture);
        photoCamera.targetTexture = null;
        RenderTexture.ReleaseTemporary(screenshotTexture);
        return screenshot;
    }

    Texture2D RenderInfoTexture() {
        UnityEngine.Rendering.Universal.UniversalAdditionalCameraData universalData = photoCamera.GetComponent<UnityEngine.Rendering.Universal.UniversalAdditionalCameraData>();

        // Render info
        RenderTexture infoTexture = RenderTexture.GetTemporary(SCREENSHOT_RESOLUTION.x, SCREENSHOT_RESOLUTION.y, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
        photoCamera.targetTexture = infoTexture;
        int previousCullingMask = photoCamera.cullingMask;
        photoCamera.cullingMask = LayerMask.GetMask("InfoRender");
        CameraClearFlags previousClearFlags = photoCamera.clearFlags;
        photoCamera.clearFlags = CameraClearFlags.SolidColor;
        photoCamera.backgroundColor = Color.black;

        universalData.renderPostProcessing = false;
        universalData.renderShadows = false;
        UnityEngine.Rendering.Universal.AntialiasingMode previousAA = universalData.antialiasing;
        universalData.antialiasing = UnityEngine.Rendering.Universal.AntialiasingMode.None;
        bool previousHDR = universalData.allowHDROutput;
        universalData.allowHDROutput = false;
        universalData.SetRenderer(1);

        photoCamera.Render();
        Texture2D info = ReadRenderTexture(infoTexture, mipmaps: false, linear: true);
        photoCamera.clearFlags = previousClearFlags;
        photoCamera.cullingMask = previousCullingMask;
        photoCamera.targetTexture = null;

        universalData.renderPostProcessing = true;
        universalData.renderShadows = true;
        universalData.antialiasing = previousAA;
        universalData.allowHDROutput = previousHDR;
        universalData.SetRenderer(0);

        RenderTexture.ReleaseTemporary(infoTexture);

        return info;
    }

    Dictionary<PhotoInfoType, float> ComputeTypePercentages(Color[] infoPixels) {
        Dictionary<PhotoInfoType, int> infoTypeCount = new Dictionary<PhotoInfoType, int>();
        foreach (Color pixel in infoPixels) {
            // Round the color to correct floating-point errors
            Color roundedColor = new Color(Mathf.Round(pixel.r), Mathf.Round(pixel.g), Mathf.Round(pixel.b));

            PhotoInfoType type;
            if (!InfoRenderer.colorInfoTypes.TryGetValue(roundedColor, out type)) {
                type = PhotoInfoType.None;
            }

            infoTypeCount.TryAdd(type, 0);
            infoTypeCount[type]++;
        }
        // Each count is divided by the pixel total, so the fractions sum to 1; e.g. 4194 trash
        // pixels out of 2048 * 2048 = 4194304 give about 0.001.
        return infoTypeCount.ToDictionary(x => x.Key, x => (float)x.Value / infoPixels.Length);
    }

    /// <summary>
    /// This returns the share of the rect's area that lies inside the unit square; e.g. min (-0.5,
    /// 0.2) and max (0.5, 0.6) keep half the width and all the height, which gives 0.5.
    /// </summary>
    float ComputeBoundsPercentage(Rect projectedRect) {
        Vector2 min = projectedRect.min;
        Vector2 max = projectedRect.max;
        Vector2 displayMin = new Vector2(Mathf.Max(min.x, 0), Mathf.Max(min.y, 0));
        Vector2 displaySize = new Vector2(Mathf.Min(max.x, 1), Mathf.Min(max.y, 1)) - displayMin;
        Vector2 boundPercent = displaySize / (max - min);
        return boundPercent.x * boundPercent.y;
    }

    void TakePhotoImage() {
        // Find valid objects
        TargetInfo pickedObjInfo = FindTargetObject();

        // Render image
        Texture2D screenshot = RenderScreenshotTexture();
        // This uploads the read pixels and builds mipmaps; the screenshot is kept in PhotoData.
        screenshot.Apply(true);

        // Render info
        Texture2D info = RenderInfoTexture();

        // Calculate info image output
        Dictionary<PhotoInfoType, float> components = ComputeTypePercentages(info.GetPixels());
        // The info texture is only needed for its pixels, so it is freed here.
        Destroy(info);


        Debug.Log("projected BoundingBox " + pickedObjInfo.rect);
        Debug.Log(components.Aggregate("", (current, item) => current + (item.Key + ": " + item.Value + "\n")));

        // With no target there is no rect to divide by, so nothing of a target is in the photo.
        float boundPercent = pickedObjInfo.target == null ? 0 : ComputeBoundsPercentage(pickedObjInfo.rect);
        Debug.Log("Target percentage: " + boundPercent);


        PhotoData data = new PhotoData(screenshot, components, pickedObjInfo.rect, boundPercent,
            pickedObjInfo.distance, photoCamera.fieldOfView);
        // A missing target is filed as "none", which PhotoManager scores as an empty, boring shot.
        PhotoManager.instance.InsertPhoto(pickedObjInfo.target == null ? "none" : pickedObjInfo.target.name, data);
    }

    void SaveImageToFile(Texture2D image, string type) {
        // The file name is the local time in the sortable "s" format plus the type, under
        // persistentDataPath, and the directory is created first.
        string path = System.IO.Path.Join(Application.persistentDataPath, DateTime.Now.ToString("s") + "_" + type + ".png");
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
        Debug.Log(path);
        System.IO.File.WriteAllBytes(path, image.EncodeToPNG());
    }
}
