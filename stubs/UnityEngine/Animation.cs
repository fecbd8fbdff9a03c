// Stand-in for Unity's animation (Animator with its state and clip info, RuntimeAnimatorController, the legacy
// Animation, AnimationClip, AnimationEvent) and ParticleSystem: plain holders that keep what the scripts set
// and log what they would play. Nothing animates: a state stays current until another is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class AnimationClip : Object { }

    /// <summary>A clip playing on an Animator layer (Unity 4).</summary>
    public struct AnimationInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        /// <summary>True for the state's name, alone or as "Layer.State".</summary>
        public bool IsName(string name)
        {
            return stateName != null && (stateName == name || name.EndsWith("." + stateName));
        }
    }

    /// <summary>
    /// Remembers its parameters (a trigger is a bool set by SetTrigger until ResetTrigger), its layer weights
    /// (layer 0 weighs 1, the others 0 until set) and the last state played on each layer.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        Dictionary<int, string> states = new Dictionary<int, string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void SetTrigger(string name) { bools[name] = true; }
        public void ResetTrigger(string name) { bools[name] = false; }

        public void SetLayerWeight(int layer, float weight) { layerWeights[layer] = weight; }
        public float GetLayerWeight(int layer) { float v; return layerWeights.TryGetValue(layer, out v) ? v : layer == 0 ? 1f : 0f; }

        /// <summary>Makes stateName the layer's current state (layer -1: the base layer).</summary>
        public void Play(string stateName, int layer = -1)
        {
            states[layer < 0 ? 0 : layer] = stateName;
            Host.Log("Animator " + name + " plays " + stateName);
        }

        public void CrossFade(string stateName, float transitionDuration, int layer = -1)
        {
            states[layer < 0 ? 0 : layer] = stateName;
            Host.Log("Animator " + name + " crossfades to " + stateName + " in " + transitionDuration + "s");
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            string s;
            states.TryGetValue(layer, out s);
            return new AnimatorStateInfo { stateName = s };
        }

        /// <summary>The clip of the layer's current state, named as the state; empty before any state is played.</summary>
        public AnimationInfo[] GetCurrentAnimationClipState(int layer)
        {
            string s;
            if (!states.TryGetValue(layer, out s)) return new AnimationInfo[0];
            return new[] { new AnimationInfo { clip = new AnimationClip { name = s }, weight = 1f } };
        }
    }

    /// <summary>The legacy Animation: playing from Play until Stop; Rewind only restarts it.</summary>
    public class Animation : Behaviour
    {
        string playing;

        public bool isPlaying { get { return playing != null; } }
        public bool IsPlaying(string name) { return playing == name; }

        public bool Play()
        {
            playing = "";
            Host.Log("Animation " + name + " plays");
            return true;
        }

        public bool Play(string animation)
        {
            playing = animation;
            Host.Log("Animation " + name + " plays " + animation);
            return true;
        }

        public void Rewind() { }
        public void Stop() { playing = null; }
    }

    /// <summary>An event a clip sends by name to its object's scripts.</summary>
    public class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
    }

    /// <summary>Playing from Play until Stop; emission and the playback time are only kept.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;
        public float time { get; set; }

        public void Play()
        {
            isPlaying = true;
            Host.Log("ParticleSystem " + name + " plays");
        }

        public void Stop() { isPlaying = false; }
    }
}
