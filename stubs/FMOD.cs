// Stand-in for FMOD (FMODUnity, FMOD.Studio), an audio device: event instances keep their state, and
// start and stop each print one line naming the event.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct EventInstance
    {
        internal class State
        {
            internal string path;
            internal bool released;
            internal readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        internal State state;

        public void start()
        {
            if (state == null || state.released) return;
            Debug.Log("FMOD: start " + state.path);
        }

        public void stop(STOP_MODE mode)
        {
            if (state == null || state.released) return;
            Debug.Log("FMOD: stop " + state.path);
        }

        public void release()
        {
            if (state != null) state.released = true;
        }

        public void setParameterByName(string name, float value)
        {
            if (state != null && !state.released) state.parameters[name] = value;
        }
    }
}

namespace FMODUnity
{
    public struct EventReference
    {
        public string Path;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute { }

    public class StudioListener : MonoBehaviour { }

    public static class RuntimeManager
    {
        public static FMOD.Studio.EventInstance CreateInstance(string path) => new FMOD.Studio.EventInstance { state = new FMOD.Studio.EventInstance.State { path = path } };
        public static FMOD.Studio.EventInstance CreateInstance(EventReference reference) => CreateInstance(reference.Path);
    }
}
