// Stand-in of the game engine (UnityEngine): animation, plain (nothing moves): Animation plays clips by name for their length,
// Animator keeps its parameters, layer weights and the state that Play put it in.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1;
        public float normalizedTime { get; set; }
        public float length => clip != null ? clip.length : 0;
        internal float end = -1;
    }

    // A clip plays for its length (a clip not given to it ends at once).
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip { get; set; }

        /// <summary>
        /// An unknown name gives a new, empty state here, where Unity's indexer returns null.
        /// </summary>
        public AnimationState this[string name] => State(name);
        AnimationState State(string name)
        {
            if (!states.TryGetValue(name ?? "", out var s)) states[name ?? ""] = s = new AnimationState { name = name };
            return s;
        }

        public bool Play() => clip != null && Play(clip.name);
        /// <summary>
        /// This Play always returns true, even for a name with no clip, where Unity returns false
        /// and plays nothing.
        /// </summary>
        public bool Play(string name)
        {
            var s = State(name);
            if (s.clip == null && clip != null && clip.name == name) s.clip = clip;
            s.normalizedTime = 0;
            s.end = Time.time + (s.speed != 0 ? s.length / System.Math.Abs(s.speed) : 0);
            return true;
        }
        public void Stop(string name) => State(name).end = -1;
        public bool isPlaying { get { foreach (var s in states.Values) if (Time.time < s.end) return true; return false; } }
    }

    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string n) => name != null && (name == n || n.EndsWith("." + name));
    }

    public struct AnimationInfo
    {
        public AnimationClip clip;
        public float weight;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, string> stateByLayer = new Dictionary<int, string>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public float speed { get; set; } = 1;

        T Get<T>(string n) => parameters.TryGetValue(n, out var v) && v is T t ? t : default;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => Get<bool>(n);
        // A trigger stays set until reset (there is no state machine to consume it).
        public void SetTrigger(string n) => parameters[n] = true;
        public void ResetTrigger(string n) => parameters.Remove(n);

        public void SetLayerWeight(int layer, float w) => layerWeights[layer] = w;

        // The state named by Play (no state otherwise).
        public void Play(string stateName, int layer = -1) => stateByLayer[layer < 0 ? 0 : layer] = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { name = stateByLayer.TryGetValue(layer, out var s) ? s : null };
        public AnimationInfo[] GetCurrentAnimationClipState(int layer) =>
            new[] { new AnimationInfo { clip = new AnimationClip { name = stateByLayer.TryGetValue(layer, out var s) ? s : "" }, weight = 1 } };

        /// <summary>
        /// The IK and look-at calls below are ignored here, while Unity applies them during the
        /// animator's IK pass.
        /// </summary>
        public void SetIKPositionWeight(AvatarIKGoal goal, float w) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float w) { }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 p) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion q) { }
        public void SetLookAtPosition(Vector3 p) { }
        public void SetLookAtWeight(float w, float bodyWeight = 0, float headWeight = 1) { }
    }
}
