/*
 * Drives one photo slot in the on-screen strip through four states: hidden, tucked (lowered),
 * drawn (raised on hover) and focused (enlarged toward the right). Each state maps to a pair of
 * anchor corners derived from PhotoUI's layout fields, and ChangeState animates the wrapper's
 * anchors toward them along animationCurve. Focusing also makes PhotoUI tuck the other slots and
 * asks PhotoInfoUI to show this photo's points from PhotoManager at the same index. OnNewPhoto
 * puts a freshly taken picture straight into focus without animating.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public enum PhotoUIState
{
    hidden,
    tucked,
    drawn,
    focused
}

public class PhotoInstance : MonoBehaviour
{
    [SerializeField] private float animationTime = 0.5f;
    [SerializeField] private RawImage image;
    [SerializeField] private RectTransform wrapper;
    public PhotoUIState state = PhotoUIState.hidden;
    public int photoID;

    private Coroutine currentCoroutine;

    [SerializeField]
    private AnimationCurve animationCurve;

    private PhotoUI _photoUI => PhotoUI.instance;
    /// <summary>
    /// This slot's horizontal center, taken from Utils.IndexLerp over its ID, the slot count and
    /// the tab range.
    /// </summary>
    public float photoPosX => Utils.IndexLerp(photoID, _photoUI.photoCount, _photoUI.photoTabStart, _photoUI.photoTabEnd);

    public Vector2 focusedAnchorMin => new Vector2(0.525f, 0.225f);
    public Vector2 focusedAnchorMax => new Vector2(0.85f, 0.825f);

    /// <summary>
    /// With tabbedScale 0.08, the drawn rect is 0.08 wide around photoPosX and spans y from -0.016
    /// to 0.088, so part of it hangs below the bottom edge.
    /// </summary>
    public Vector2 drawnAnchorMin => new Vector2(photoPosX - _photoUI.tabbedScale / 2, -_photoUI.tabbedScale * 0.2f);
    public Vector2 drawnAnchorMax => new Vector2(photoPosX + _photoUI.tabbedScale / 2, _photoUI.tabbedScale * 1.1f);

    /// <summary>
    /// Tucked is drawn lowered by tabbedScale × tuckingRatio. With 0.08 and 1.2 that is 0.096,
    /// giving y from -0.112 to -0.008, fully below the edge for those values.
    /// </summary>
    public Vector2 tuckedAnchorMin => drawnAnchorMin - new Vector2(0, _photoUI.tabbedScale * _photoUI.tuckingRatio);
    public Vector2 tuckedAnchorMax => drawnAnchorMax - new Vector2(0, _photoUI.tabbedScale * _photoUI.tuckingRatio);

    public void ChangeState(PhotoUIState newState)
    {
        // This only logs a warning; the state change still goes ahead.
        if (newState != PhotoUIState.hidden && image.texture == null)
        {
            Debug.LogWarning("No image set!");
        }

        // Leaving hidden reactivates the wrapper that the hidden case turned off, so the coming
        // move can be seen.
        if (newState != PhotoUIState.hidden && state == PhotoUIState.hidden)
        {
            wrapper.gameObject.SetActive(true);
        }

        // state is updated before any animation starts, so the Interact methods react to the new
        // state right away while the move is still running.
        state = newState;

        switch (newState)
        {
            case PhotoUIState.tucked:
                if (currentCoroutine != null)
                {
                    StopCoroutine(currentCoroutine);
                }
                currentCoroutine = StartCoroutine(AnimateMovement(tuckedAnchorMin, tuckedAnchorMax));
                break;
            case PhotoUIState.drawn:
                if (currentCoroutine != null)
                {
                    StopCoroutine(currentCoroutine);
                }
                currentCoroutine = StartCoroutine(AnimateMovement(drawnAnchorMin, drawnAnchorMax));
                break;
            case PhotoUIState.focused:
                if (currentCoroutine != null)
                {
                    StopCoroutine(currentCoroutine);
                }

                currentCoroutine = StartCoroutine(AnimateMovement(focusedAnchorMin, focusedAnchorMax));
                
                // Clears the previous breakdown first. An ID at or above currentPhotos logs an
                // error, and the photo keeps moving to focus without a breakdown.
                PhotoInfoUI.instance.Hide();
                if (_photoUI.currentPhotos <= photoID)
                {
                    Debug.LogError("Nonexistent photo ID");
                    break;
                }
                
                // OnFocused tucks every other slot; the breakdown then uses PhotoManager's record
                // with the same index as this slot.
                _photoUI.OnFocused(photoID);
                PhotoInfoUI.instance.ShowData(PhotoManager.instance.photos[photoID].points, "");
                break;
            default:
                // Hidden stops any move and snaps to the tucked rect without animating, so the next
                // state animates up from the tucked position.
                if (currentCoroutine != null)
                {
                    StopCoroutine(currentCoroutine);
                }
                wrapper.anchorMin = tuckedAnchorMin;
                wrapper.anchorMax = tuckedAnchorMax;
                wrapper.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Starts from the wrapper's current anchors, so an interrupted move carries on from where it
    /// stopped. Elapsed time is normalized to 0..1 and passed through the curve: with animationTime
    /// 0.5 and 0.25 s elapsed, the curve receives 0.5. The loop can end before reaching 1, so the
    /// final assignments snap the anchors exactly onto the target.
    /// </summary>
    private IEnumerator AnimateMovement(Vector2 toMin, Vector2 toMax)
    {
        var fromMin = wrapper.anchorMin;
        var fromMax = wrapper.anchorMax;

        var startTime = Time.time;
        var endTime = Time.time + animationTime;

        while (Time.time < endTime)
        {
            var value = Utils.InverseLerp(Time.time, startTime, endTime);
            var modifiedValue = animationCurve.Evaluate(value);

            wrapper.anchorMin = Vector2.Lerp(fromMin, toMin, modifiedValue);
            wrapper.anchorMax = Vector2.Lerp(fromMax, toMax, modifiedValue);

            yield return null;
        }

        wrapper.anchorMin = toMin;
        wrapper.anchorMax = toMax;
    }

    /// <summary>
    /// Sets focus directly instead of calling ChangeState, so it skips the Hide call and the ID
    /// check. Only this path passes a comment; focusing through ChangeState passes an empty one.
    /// </summary>
    public void OnNewPhoto(Texture2D newImage, string comment)
    {
        wrapper.gameObject.SetActive(true);
        image.texture = newImage;

        state = PhotoUIState.focused;
        wrapper.anchorMin = focusedAnchorMin;
        wrapper.anchorMax = focusedAnchorMax;

        _photoUI.OnFocused(photoID);
        PhotoInfoUI.instance.ShowData(PhotoManager.instance.photos[photoID].points, comment);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Tucked or drawn goes to focused, and focused goes back to tucked and hides the breakdown. A
    /// hidden slot throws, so input must not reach hidden slots.
    /// </summary>
    public void InteractClick()
    {
        switch (state)
        {
            case PhotoUIState.drawn:
            case PhotoUIState.tucked:
                ChangeState(PhotoUIState.focused);
                break;
            case PhotoUIState.focused:
                ChangeState(PhotoUIState.tucked);
                PhotoInfoUI.instance.Hide();
                break;
            default:
                throw new System.Exception("how did we get here");
        }
        
    }

    /// <summary>
    /// Hover raises only a tucked photo; drawn and focused photos stay as they are.
    /// </summary>
    public void InteractStartHover()
    {
        switch (state)
        {
            case PhotoUIState.tucked:
                ChangeState(PhotoUIState.drawn);
                break;
            case PhotoUIState.focused:
            case PhotoUIState.drawn:
                break;
            default:
                throw new System.Exception("how did we get here");
        }
    }
    /// <summary>
    /// Ending a hover lowers only a drawn photo back to tucked.
    /// </summary>
    public void InteractEndHover()
    {
        switch (state)
        {
            case PhotoUIState.drawn:
                ChangeState(PhotoUIState.tucked);
                break;
            case PhotoUIState.focused:
            case PhotoUIState.tucked:
                break;
            default:
                throw new System.Exception("how did we get here");
        }
    }
}
