// Stand-in for Unity's Animator (UnityEngine): keeps parameters and the state last played; clip infos
// are empty and each state lasts 1 s. Without a controller tags never match; a controller given by
// the host names the states' tags, the triggers that lead to a state and where states end.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly List<Animator> live = new List<Animator>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static bool hooked;
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        [System.NonSerialized] string state;       // short name of the state last played, null before any
        [System.NonSerialized] float stateTime;    // normalized time of that state
        [System.NonSerialized] bool playback;      // in playback mode the state does not advance by itself

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public Animator()
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.FrameUpdate += Advance;
                EngineLoop.Resetting += () => live.Clear();
            }
            live.Add(this);
        }

        // Every enabled animator on an active object moves its state on by the frame's time.
        static void Advance()
        {
            live.RemoveAll(a => a == null);
            foreach (var a in live.ToArray())
                if (a.state != null && !a.playback && a.isActiveAndEnabled)
                {
                    a.stateTime += Time.deltaTime * a.speed;
                    var c = a.runtimeAnimatorController;   // a state goes on to its end, a tagged one else to the exit state
                    if (c != null && a.stateTime >= 1f && c.ends.TryGetValue(a.state, out string end)) a.Enter(end, 0f);
                    else if (c != null && c.exitState != null && a.stateTime >= 1f && c.tags.ContainsKey(a.state)) a.Enter(c.exitState, 0f);
                }
        }

        public static int StringToHash(string name)
        {
            // CRC-32 of the UTF-8 bytes, like Unity's.
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            int hash = (int)~crc;
            lock (names) names[hash] = name;
            return hash;
        }

        T Get<T>(string name) => parameters.TryGetValue(StringToHash(name), out object v) && v is T t ? t : default(T);
        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.triggers.TryGetValue(name, out string to)) Enter(to, 0f);
            else parameters[StringToHash(name)] = true;
        }
        public void ResetTrigger(string name) => parameters[StringToHash(name)] = false;

        void Enter(string name, float normalizedTime)
        {
            if (name != null && name.StartsWith("Base Layer.")) name = name.Substring("Base Layer.".Length);
            state = name;
            stateTime = float.IsNegativeInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
            StringToHash(name); StringToHash("Base Layer." + name);
        }
        string NameOf(int hash) { lock (names) return names.TryGetValue(hash, out string n) ? n : hash.ToString(); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Enter(stateName, normalizedTime);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Enter(stateName, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Enter(NameOf(stateHashName), normalizedTimeOffset);

        public void StartPlayback() => playback = true;
        public void StopPlayback() => playback = false;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, stateTime, state != null && runtimeAnimatorController != null && runtimeAnimatorController.tags.TryGetValue(state, out string tag) ? tag : null);
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        readonly float time;
        readonly string tag;
        internal AnimatorStateInfo(string name, float time, string tag = null) { this.name = name; this.time = time; this.tag = tag; }
        public bool IsName(string name) => this.name != null && (name == this.name || name == "Base Layer." + this.name);
        // An untagged state matches the empty (or null) tag, as in Unity where both hash to 0.
        public bool IsTag(string tag) => (tag ?? "") == (this.tag ?? "");
        public float normalizedTime => time;
        public float length => 1f;
        public int fullPathHash => name == null ? 0 : Animator.StringToHash("Base Layer." + name);
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        // stand-in API: what the controller asset holds: state name -> tag, trigger -> state it leads to,
        // state name -> the state it goes on to when it ends, the state that other tagged states go on to.
        public Dictionary<string, string> tags = new Dictionary<string, string>();
        public Dictionary<string, string> triggers = new Dictionary<string, string>();
        public Dictionary<string, string> ends = new Dictionary<string, string>();
        public string exitState;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
