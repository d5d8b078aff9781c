/*
 * Scores each photo the player takes and keeps the album. InsertPhoto adds the PhotoData to the
 * flat list, scores it in CalculatePoints, files it under its target's name, passes it to PhotoUI
 * and ends the loading screen that the shot opened. CalculatePoints fills data.points with named
 * bonuses and penalties taken from the per-type pixel fractions, the target's on-screen share and
 * the field of view, then sets data.comment from the first case that matches. The static instance
 * and the static firstPhoto are shared with other scripts, and firstPhoto is re-inserted as the
 * "Map" photo whenever the album is reset.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class PhotoManager : MonoBehaviour
{
    public const string TARGET_TAG = "Target";

    /// <summary>
    /// Each limit is the fraction of photo pixels of one type that counts as full strength, and
    /// CalculatePoints divides the measured fraction by it; e.g. 0.001 of a 2048x2048 photo is
    /// about 4194 pixels.
    /// </summary>
    [SerializeField]
    float trashPercentLimit = 0.001f;

    [SerializeField]
    float touristPercentLimit = 0.005f;

    [SerializeField]
    float homelessPercentLimit = 0.001f;

    [SerializeField]
    float businessPercentLimit = 0.001f;

    /// <summary>
    /// These curves map the Target pixel fraction, the share of the target's projected box inside
    /// the frame, and the UglyBuilding pixel fraction to scores.
    /// </summary>
    [SerializeField]
    private AnimationCurve targetOnScreenScoreCurve;

    [SerializeField]
    private AnimationCurve targetInScreenScoreCurve;

    [SerializeField]
    private AnimationCurve uglyBuildingScoreCurve;

    public static PhotoManager instance;

    public static PhotoData firstPhoto;

    public static int totalTotalScore
    {
        get
        {
            return instance.photos.Sum(t => t.totalScore);
        }
    }
    [NonSerialized]
    public List<GameObject> targets;

    [NonSerialized]
    public List<PhotoData> photos;

    [NonSerialized]
    public Dictionary<String, List<PhotoData>> photosPerTarget;

    private bool started = false;
    private void Awake()
    {
        instance = this;
        Initialize();
    }

    /// <summary>
    /// The collections are replaced rather than cleared, and the objects tagged Target are found
    /// again; RemoveAllPhotos relies on this to wipe the album.
    /// </summary>
    private void Initialize()
    {
        targets = new List<GameObject>();
        photos = new List<PhotoData>();
        photosPerTarget = new Dictionary<string, List<PhotoData>>();
        FillTargets();
    }


    void Start()
    {
    }

    void Update()
    {
        // This runs once, on the first frame: it empties PhotoUI and puts the kept tutorial photo
        // back in.
        if (!started)
        {
            started = true;
            PhotoUI.instance.ResetAll();
            FirstPhotoSet();
        }

        // F5 inserts a photo with an empty info dictionary behind the loading screen, which
        // CalculatePoints marks invalid; it is blocked while a shot or a loading animation is
        // running.
        if (Input.GetKeyDown(KeyCode.F5) && !PlayerControl.shooting  && !LoadingScreen.instance.isAnimating)
        {
            LoadingScreen.instance.StartLoadingScreen(() => InsertPhoto("TEST", new PhotoData(null, new Dictionary<PhotoInfoType, float>(),
                new Rect(0, 0, 0, 0), 0, 0, 0)));
        }

        if (Input.GetKeyDown(KeyCode.F6))
        {
            RemoveAllPhotos();
        }
    }

    public void RemoveAllPhotos()
    {
        Initialize();
        PhotoUI.instance.ResetAll();
        PhotoInfoUI.instance.Hide();
        FirstPhotoSet();
    }

    public void FirstPhotoSet()
    {
        if (firstPhoto != null)
        {
            InsertPhoto("Map",firstPhoto);
        }
    }

    private void FillTargets()
    {
        GameObject.FindGameObjectsWithTag(TARGET_TAG, targets);
    }

    /// <summary>
    /// Order matters here: the photo joins photos before scoring, so photos.Count is 1 for the
    /// first photo, and it joins photosPerTarget only after scoring, so a target's first photo
    /// scores as a new place.
    /// </summary>
    public void InsertPhoto(string targetName, PhotoData data)
    {
        photos.Add(data);

        CalculatePoints(targetName, data);

        if (photosPerTarget.ContainsKey(targetName))
        {
            photosPerTarget[targetName].Add(data);
        }
        else
        {
            photosPerTarget.Add(targetName, new List<PhotoData> { data });
        }

        PhotoUI.instance.AddPhoto(data);

        LoadingScreen.instance.EndLoadingScreen(() => { });
    }

    private void CalculatePoints(string targetName, PhotoData data)
    {
        // Invalid data gets no points and only the error comment, but InsertPhoto still stores and
        // shows it.
        if (data.infoPercentages.Count == 0 || Utils.IsNan(data.targetPercentage))
        {
            Debug.LogWarning("Invalid PhotoData");
            data.comment = "Authentication error";
            return;
        }

        bool newPlace = !photosPerTarget.ContainsKey(targetName);
        if (newPlace)
        {
            // The "none" bucket counts as a place too, so a first empty photo gets both New place
            // and Boring, 450 - 1330 = -880 in all.
            data.points["New place"] = 450;
        }

        bool isEmpty = targetName == "none";
        if (isEmpty)
        {
            data.points["Boring"] = -1330;
        }

        float targetOnScreenScore = targetOnScreenScoreCurve.Evaluate(Utils.GetValue(data.infoPercentages, PhotoInfoType.Target, 0f));

        float targetInScreenScore = isEmpty ? 0 : targetInScreenScoreCurve.Evaluate(data.targetPercentage);
        // For example, both curve scores at 1 give 1.2, and 1.2^3 * 2000 = 3456 points; an empty
        // photo scores 0 because its in-screen score is forced to 0.
        float authenticityScore = targetOnScreenScore * targetInScreenScore * 1.2f;
        data.points["Authenticity"] = (int)(authenticityScore * authenticityScore * authenticityScore * 2000);

        // In the tutorial scene (index 2), scoring stops here, so only New place, Boring and
        // Authenticity apply; to pass, the product of the two curve scores must be above 1 / 1.2,
        // about 0.833.
        if (HUDModeManager.currentScene == 2)
        {
            if (authenticityScore > 1.0f)
            {
                data.comment = "Tutorial passed! Good luck taking good pics!";
                if (firstPhoto == null)
                {
                    firstPhoto = data;
                }
                OnTutorialComplete();
            }
            else
            {
                data.comment = "Try taking a photo of the map";
            }
            return;
        }

        // The FOV bands are 110 and up for -100, above 30 and below 110 for +150, and 15 or below
        // for -50; above 15 up to 30 gives no FOV points but still earns the zoom comment.
        bool tooFisheye = data.fov >= 110f;
        if (tooFisheye)
        {
            data.points["FOV"] = -100;
        }

        bool goodZoom = (data.fov > 30f) && (data.fov < 110f);
        if (goodZoom)
        {
            data.points["FOV"] = 150;

        }

        bool shortZoom = (data.fov > 15f) && (data.fov <= 30f);

        bool noZoom = data.fov <= 15;
        if (noZoom)
        {
            data.points["FOV"] = -50;
        }

        float uglyCityScore = uglyBuildingScoreCurve.Evaluate(Utils.GetValue(data.infoPercentages, PhotoInfoType.UglyBuilding, 0f));
        if (uglyCityScore > 0.1f)
        {
            data.points["Ugly city"] = (int) (-100f * uglyCityScore);
        }

        // A curve score above 0.9 makes the comment "very ugly", which is beaten only by an empty
        // shot.
        bool veryUgly = uglyCityScore > 0.9f;



        // For example, 0.0005 / 0.001 = 0.5 gives -250; when the unclamped ratio is above 10, the
        // entry is overwritten with a flat -1000.
        float trashScore = Utils.Clamp01(Utils.GetValue(data.infoPercentages, PhotoInfoType.Trash, 0f) / trashPercentLimit);
        if (trashScore > 0.05f)
        {
            data.points["Trash"] = (int)(-500f * trashScore);
        }

        bool extratrashy = Utils.GetValue(data.infoPercentages, PhotoInfoType.Trash, 0f) / trashPercentLimit > 10;
        if (extratrashy)
        {
            data.points["Trash"] = -1000;
        }

        // The clamped ratio gives up to +100; a ratio above 10 and below 100 overwrites it with
        // +200, and 100 or more with -100, while at exactly 10 the clamped +100 stays.
        float touristScore = Utils.Clamp01(Utils.GetValue(data.infoPercentages, PhotoInfoType.Tourist, 0f) / touristPercentLimit);
        if (touristScore > 0.1f)
        {
            data.points["Tourists"] = (int)(100 * touristScore);
        }

        float touristRatio = Utils.GetValue(data.infoPercentages, PhotoInfoType.Tourist, 0f) / touristPercentLimit;
        bool manyTourists = touristRatio > 10 && touristRatio < 100;

        if (manyTourists)
        {
            data.points["Tourists"] = 200;
        }

        bool crowded = Utils.GetValue(data.infoPercentages, PhotoInfoType.Tourist, 0f) / touristPercentLimit >= 100;

        if (crowded)
        {
            data.points["Tourists"] = -100;
        }

        // Any clamped ratio above 0.01 costs up to -1000, and an unclamped ratio above 10 costs a
        // flat -1800.
        float homelessScore = Utils.Clamp01(Utils.GetValue(data.infoPercentages, PhotoInfoType.Homeless, 0f) / homelessPercentLimit);
        if (homelessScore > 0.01f)
        {
            data.points["Homeless"] = (int) (-1000 * homelessScore);
        }

        bool muchhomeless = Utils.GetValue(data.infoPercentages, PhotoInfoType.Homeless, 0f) / homelessPercentLimit > 10;
        if (muchhomeless)
        {
            data.points["Homeless"] = -1800;
        }

        // The clamped ratio gives up to +700; a ratio above 10 and below 100 becomes -100, and 100
        // or more becomes +1100.
        float businessScore = Utils.Clamp01(Utils.GetValue(data.infoPercentages, PhotoInfoType.Buisnessman, 0f) / businessPercentLimit);
        if (businessScore > 0.1f)
        {
            data.points["Business"] = (int)(700 * businessScore);
        }

        float businessInfo = Utils.GetValue(data.infoPercentages, PhotoInfoType.Buisnessman, 0f) / businessPercentLimit;
        bool tooBusy = businessInfo > 10 && businessInfo < 100;

        if (tooBusy)
        {
            data.points["Business"] = -100;
        }
        bool packedWithBusinessmen = Utils.GetValue(data.infoPercentages, PhotoInfoType.Buisnessman, 0f) / businessPercentLimit >= 100;

        if (packedWithBusinessmen)
        {
            data.points["Business"] = 1100;
        }


        // Each case below returns, so the comment comes from the first match in this order, down
        // to the fallback on the last line.
        if (isEmpty)
        {
            data.comment = Utils.Random($"What are you photographing?",
                $"There is nothing interesting about this."
                );
            return;
        }
        if (veryUgly)
        {
            data.comment = Utils.Random($"That doesn't look nice.",
                $"What kind of place <i>is</i> that??",
                $"Wow. All those 'authentic' photos were false..."
                );
            return;
        }

        if (packedWithBusinessmen)
        {
            data.comment = Utils.Random($"Who wouldn't want to do buisness here.",
                $"Look at all these rich guys! This city rocks.",
                $"This city is RICH!"
                );
            return;
        }

        if (crowded)
        {
            data.comment = Utils.Random($"So many people! Looks crowded.",
                $"Too many people..."
                );
            return;
        }

        if (muchhomeless)
        {
            data.comment = Utils.Random($"Unenployment crisis scandal??",
                $"Remove that homeless guy next time please."
                );
            return;
        }

        if (extratrashy)
        {
            data.comment = Utils.Random($"The photos I saw online had no trash...",
                $"Such a dirty city. Wow."
                );
            return;
        }

        if (manyTourists)
        {
            data.comment = Utils.Random($"So many tourists can't be wrong!",
                $"Oooh, this looks like authentic paradise!"
                );
            return;
        }

        
        if (tooBusy)
        {
            data.comment = Utils.Random(
                $"Rich people, always photobombing...",
                $"Mafia city, look at that guy."
                );
            return;
        }

        if (tooFisheye)
        {
            data.comment = Utils.Random($"I hate fish eye cameras.",
                $"Quake pro?? Turn down the FOV."
                );
            return;
        }
        if (noZoom)
        {
            data.comment = Utils.Random($"You zoomed in too much :("
                );
            return;
        }

        if (newPlace)
        {
            if (photos.Count == 1)
            {
                data.comment = "Welcome to the City! Good luck taking authentic pics!";
            }
            else
            {
                data.comment = Utils.Random($"Nice! Haven't seen that one yet"
                );
            }
            return;
        }

        if (shortZoom || goodZoom)
        {
            data.comment = Utils.Random($"Nice zoom"
                );
            return;
        }

        data.comment =  "Well, it <i>is</i> a photo.";
    }

    private static void OnTutorialComplete()
    {
        HUDModeManager.instance.StartGame();
    }
}
