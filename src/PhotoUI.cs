/*
 * Owns the strip of photo slots and the count of filled ones. AddPhoto fills the slots in list
 * order and ends the game when the last one is used. OnFocused tucks every slot except the focused
 * one. The layout fields set slot spacing, size and tuck depth, which PhotoInstance reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhotoUI : MonoBehaviour
{
    public static PhotoUI instance;

    public int photoCount = 6;
    public float photoTabStart = 0.15f;
    public float photoTabEnd = 0.85f;
    public float tabbedScale = 0.08f;
    public float tuckingRatio = 1.2f;

    public int currentPhotos = 0;

    [SerializeField]
    public List<PhotoInstance> photos;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        ResetAll();
    }

    /// <summary>
    /// Hides every slot whenever the object is enabled; Start also resets currentPhotos through
    /// ResetAll.
    /// </summary>
    private void OnEnable()
    {
        foreach (PhotoInstance photo in photos)
        {
            photo.ChangeState(PhotoUIState.hidden);
        }
    }

    public void ResetAll()
    {
        foreach (PhotoInstance photo in photos)
        {
            photo.ChangeState(PhotoUIState.hidden);
        }
        currentPhotos = 0;
    }

    public void OnFocused(int focused)
    {
        foreach (PhotoInstance photo in photos)
        {
            // The loop stops at the first slot whose ID has no PhotoManager record, so slots later
            // in the list are not visited.
            if (photo.photoID >= PhotoManager.instance.photos.Count) return;
            if (photo.photoID != focused)
            {
                photo.ChangeState(PhotoUIState.tucked);
            }
        }
    }

    public void AddPhoto(PhotoData photoData)
    {
        if (currentPhotos == photoCount)
        {
            Debug.LogError("All photo slots are full.");
            return;
        }

        // currentPhotos is also the next free index: with 2 filled, the photo goes into photos[2]
        // and the count becomes 3.
        photos[currentPhotos].OnNewPhoto(photoData.screenshot, photoData.comment);
        currentPhotos++;

        // Reaching photoCount, 6 by default, ends the game right after the last photo is shown.
        if (currentPhotos == photoCount)
        {
            // End of gameplay
            EndGame.instance.OnEndGame();
        }
    }
}
