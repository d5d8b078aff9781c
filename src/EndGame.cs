/*
 * Ends a run: it plays the end-of-game sound once, stops the in-game soundtrack and shows a
 * results panel with the total impressions and the best score kept in PlayerPrefs under "score".
 * The soundtrack instance is created and started in OnEnable. OnEndGame zeroes its area
 * parameters, then stops and releases it. PhotoUI calls OnEndGame when the last photo slot is
 * filled, and pressing F2 calls it directly.
 */
using FMOD.Studio;
using FMODUnity;
using TMPro;
using UnityEngine;

public class EndGame : MonoBehaviour
{
    [EventRef] public string endGameSoundEvent = "event:/EndOfTheGame";
    public static EndGame instance;
    public EventReference soundtrackEventRef;
    private EventInstance soundtrackEventInstance;
    /// <summary>
    /// Guards the end sound so it starts only on the first OnEndGame call, even if F2 triggers
    /// OnEndGame again.
    /// </summary>
    private bool soundPlayed = false;

    [SerializeField]
    private GameObject wrapper;

    [SerializeField]
    private TextMeshProUGUI title, desc;

    private EventInstance endGameSoundInstance;

    private void Awake()
    {
        instance = this;
        wrapper.SetActive(false);
        // Created once here and reused, since the sound is started at most once.
        endGameSoundInstance = RuntimeManager.CreateInstance(endGameSoundEvent);
    }

    void OnEnable()
    {
        wrapper.SetActive(false);
        // A fresh soundtrack instance is created on every enable; OnEndGame or OnDisable stops and
        // releases it.
        soundtrackEventInstance = RuntimeManager.CreateInstance(soundtrackEventRef);
        soundtrackEventInstance.start();
    }

    void OnDisable()
    {
        soundtrackEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        soundtrackEventInstance.release();
    }

    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.F2))
        {
            OnEndGame();
        }
    }
    
    public void OnEndGame()
    {
        if (!soundPlayed) {
            endGameSoundInstance.start();
            soundPlayed = true;
        }
        // reset the current soundtrack
      soundtrackEventInstance.setParameterByName("BusinessArea", 0);
        soundtrackEventInstance.setParameterByName("ChurchArea", 0);
        soundtrackEventInstance.setParameterByName("CoolPhotoDude", 0);
        soundtrackEventInstance.setParameterByName("EndOfTheGame", 0);
        soundtrackEventInstance.setParameterByName("HotelZone", 0);
        soundtrackEventInstance.setParameterByName("ParkArea", 0);
        soundtrackEventInstance.setParameterByName("SAVEHIM", 0);
        soundtrackEventInstance.setParameterByName("Statue", 0);
        soundtrackEventInstance.setParameterByName("Theater", 0);
        // Parameters are zeroed before the immediate stop; the stop skips any fade-out.
        soundtrackEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        soundtrackEventInstance.release();
        wrapper.SetActive(true);
        title.text = string.Format("What a day! Total impressions: <color=\"green\">{0}</color>", PhotoManager.totalTotalScore);
        
        // Focusing the first photo also opens its score breakdown in PhotoInfoUI next to the
        // results panel.
        PhotoUI.instance.photos[0].ChangeState(PhotoUIState.focused);

        // The stored score defaults to 0 when absent, so any positive total on a first run counts
        // as a new high score. A total equal to the record keeps the old record and shows it. Save
        // writes PlayerPrefs out right away.
        if (PlayerPrefs.GetInt("score", 0) < PhotoManager.totalTotalScore)
        {
            PlayerPrefs.SetInt("score", PhotoManager.totalTotalScore);
            PlayerPrefs.Save();
            desc.text = "<b>New high score!</b>";
        } else
        {
            desc.text = string.Format("Current highscore: {0}", PlayerPrefs.GetInt("score", 0));
        }
    }
}
