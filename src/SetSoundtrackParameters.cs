/*
 * Creates and starts an FMOD Studio event instance from the serialized reference when the object
 * starts. It then sets nine named soundtrack parameters to 0. It stops the instance at once and
 * releases it when the object is destroyed.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class SetSoundtrackParameters : MonoBehaviour
{
    public EventReference soundtrackEventRef;
    private EventInstance soundtrackEventInstance;

    private void Start()
    {
        soundtrackEventInstance = RuntimeManager.CreateInstance(soundtrackEventRef);
        soundtrackEventInstance.start();
        // The parameters are reset after start(), so the soundtrack begins from a known state
        // whatever defaults the event has.
        SetParametersToZero();
    }

    private void SetParametersToZero()
    {
        // Each name must match a parameter defined on the FMOD Studio event.
        soundtrackEventInstance.setParameterByName("BusinessArea", 0);
        soundtrackEventInstance.setParameterByName("ChurchArea", 0);
        soundtrackEventInstance.setParameterByName("CoolPhotoDude", 0);
        soundtrackEventInstance.setParameterByName("EndOfTheGame", 0);
        soundtrackEventInstance.setParameterByName("HotelZone", 0);
        soundtrackEventInstance.setParameterByName("ParkArea", 0);
        soundtrackEventInstance.setParameterByName("SAVEHIM", 0);
        soundtrackEventInstance.setParameterByName("Statue", 0);
        soundtrackEventInstance.setParameterByName("Theater", 0);
    }

    void OnDestroy()
    {
        // Stops and releases when destroyed.
        soundtrackEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        // release() frees the instance once it has stopped; the instance must not be used after
        // this.
        soundtrackEventInstance.release();
    }
}
