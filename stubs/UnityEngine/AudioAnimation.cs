// Stand-in for the Unity engine: audio and animation as plain holders that keep what they are told
// (nothing is heard or animated), so tests can read the clips played and triggers set.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public readonly List<AudioClip> oneShots = new List<AudioClip>();   // clips given to PlayOneShot
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class AnimationClip : Object { }

    public sealed class Animation : Behaviour
    {
        public readonly List<string> played = new List<string>();   // clip names played, "" for the default clip
        public bool Play() { played.Add(""); return true; }
        public bool Play(string animation) { played.Add(animation); return true; }
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();   // triggers set and not reset, in order
        public readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public string currentStateName = "";                          // set by the host or a test
        readonly HashSet<string> parameters = new HashSet<string>();

        public int parameterCount => parameters.Count;   // the parameters used so far
        public void SetTrigger(string name) { parameters.Add(name); triggers.Add(name); }
        public void ResetTrigger(string name) { parameters.Add(name); triggers.RemoveAll(t => t == name); }
        public void SetBool(string name, bool value) => parameters.Add(name);
        public void SetInteger(string name, int value) { parameters.Add(name); ints[name] = value; }
        public bool HasState(int layerIndex, int stateID) =>   // stateID: the state name's hash
            layerIndex == 0 && currentStateName != "" && stateID == currentStateName.GetHashCode();
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(currentStateName);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => name == state;
    }
}
