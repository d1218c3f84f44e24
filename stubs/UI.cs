// Stand-in for the Unity engine's UI and audio and for TextMeshPro: Image, Slider,
// TextMeshProUGUI, AudioClip, AudioSource, AudioMixer and AudioMixerGroup. Nothing is drawn or
// heard; each keeps the state the game sets so the example can show it.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        double startedAt = double.NaN;

        public void Play() => startedAt = Engine.time;
        public void Stop() => startedAt = double.NaN;

        // A clip that does not loop plays for its length at its pitch.
        public bool isPlaying => !double.IsNaN(startedAt) && (loop || Engine.time < startedAt + clip.length / pitch);
    }
}
