/*
 * Plays the main-menu soundtrack for as long as this object exists. The FMOD instance is created
 * and started in Start, then stopped immediately and released in OnDestroy.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class MainMenuSound : MonoBehaviour
{
    [SerializeField]
    private string mainMenuSoundEvent = "event:/MainMenuSoundtrack";

    private EventInstance mainMenuSoundInstance;

    private void Start()
    {
        mainMenuSoundInstance = RuntimeManager.CreateInstance(mainMenuSoundEvent);
        mainMenuSoundInstance.start();
    }

    private void OnDestroy()
    {
        mainMenuSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        mainMenuSoundInstance.release();
    }
}
