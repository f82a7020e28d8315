// Stand-in for Unity's animation: the Animator with a small state-machine controller and animation events, and the legacy Animation.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// The state machine a prefab gives its Animator. The asset is shared by every clone.
    public class RuntimeAnimatorController : Object {
        public List<AnimatorState> states = new List<AnimatorState>();             // states[0] is the default state
        public List<AnimatorTransition> anyState = new List<AnimatorTransition>(); // transitions taken from any state

        /// Adds a state and returns it. exitTo: the state entered when a non-looping state ends (null: the default
        /// state; its own name: it holds at its end).
        public AnimatorState AddState(string name, float length, bool loop = false, string exitTo = null) {
            var s = new AnimatorState { name = name, length = length, loop = loop, exitTo = exitTo };
            states.Add(s);
            return s;
        }

        internal AnimatorState Find(string name) { return states.Find(s => s.name == name); }
    }

    [Serializable]
    public class AnimatorState {
        public string name;
        public float length;
        public bool loop;
        public string exitTo;   // state entered when a non-looping clip ends (null: the default state; own name: hold)
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
        [NonSerialized] AnimationClip clip;

        /// Adds an event (kept in time order) and returns this.
        public AnimatorState Event(float time, string functionName) {
            int i = events.FindLastIndex(e => e.time <= time) + 1;
            events.Insert(i, new AnimationEvent { time = time, functionName = functionName });
            return this;
        }
        /// A transition on a trigger, returns this.
        public AnimatorState On(string trigger, string to) {
            transitions.Add(new AnimatorTransition { trigger = trigger, to = to });
            return this;
        }
        /// A transition when a bool has that value, returns this.
        public AnimatorState When(string boolName, bool value, string to) {
            transitions.Add(new AnimatorTransition { boolName = boolName, boolValue = value, to = to });
            return this;
        }

        internal AnimationClip Clip { get { return clip ?? (clip = AnimationClip.Create(name, length)); } }
    }

    [Serializable]
    public class AnimationEvent { public float time; public string functionName; }

    /// Taken when its trigger is set (the trigger is used up) and/or its bool has boolValue; one with neither never fires.
    [Serializable]
    public class AnimatorTransition { public string to; public string trigger; public string boolName; public bool boolValue; }

    public struct AnimatorStateInfo {
        readonly string stateName;
        readonly float stateLength, normalized;
        readonly bool looping;
        internal AnimatorStateInfo(string name, float length, float normalizedTime, bool loop) {
            stateName = name; stateLength = length; normalized = normalizedTime; looping = loop;
        }
        public bool IsName(string name) { return stateName != null && (name == stateName || name == "Base Layer." + stateName); }
        public float length { get { return stateLength; } }
        /// Time in the state over its length; the whole part counts the loops done.
        public float normalizedTime { get { return normalized; } }
        public bool loop { get { return looping; } }
    }

    public struct AnimatorClipInfo {
        readonly AnimationClip clipField;
        internal AnimatorClipInfo(AnimationClip clip) { clipField = clip; }
        public AnimationClip clip { get { return clipField; } }
        public float weight { get { return 1f; } }
    }

    /// Plays its controller's states. Play(name) with a name the controller lacks enters a made-up state of
    /// length 1 that holds (it never ends by itself; transitions still leave it).
    public class Animator : Behaviour {
        public RuntimeAnimatorController runtimeAnimatorController;

        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        RuntimeAnimatorController active;
        AnimatorState current;
        float time, lastFired;
        int loops, entered;
        float speedField = 1f;

        public float speed { get { return speedField; } set { speedField = value; } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }

        /// Enters the state at time 0 (restarting it when it is the current one).
        public void Play(string stateName) {
            EnsureState();
            Enter(Resolve(stateName));
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            EnsureState();
            if (current == null) return default;
            float n = current.length > 0 ? loops + time / current.length : 0f;
            return new AnimatorStateInfo(current.name, current.length, n, current.loop);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) {
            EnsureState();
            return current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(current.Clip) };
        }

        // The default state once a controller is there (again, if it was swapped).
        void EnsureState() {
            if (active != runtimeAnimatorController) { active = runtimeAnimatorController; current = null; }
            if (current == null && active != null && active.states.Count > 0) Enter(active.states[0]);
        }

        AnimatorState Resolve(string name) {
            if (name == null) return active != null && active.states.Count > 0 ? active.states[0] : null;
            return active?.Find(name) ?? new AnimatorState { name = name, length = 1f, exitTo = name };
        }

        void Enter(AnimatorState state) {
            if (state == null) return;
            current = state;
            time = 0;
            loops = 0;
            lastFired = float.NegativeInfinity;   // events at time 0 fire on the state's first update
            entered++;
        }

        // At most one transition an update: any-state ones first, then the current state's.
        void CheckTransitions() {
            var t = Pick(active?.anyState) ?? Pick(current.transitions);
            if (t != null) Enter(Resolve(t.to));
        }

        AnimatorTransition Pick(List<AnimatorTransition> list) {
            if (list == null) return null;
            foreach (var t in list) {
                bool byTrigger = !string.IsNullOrEmpty(t.trigger), byBool = !string.IsNullOrEmpty(t.boolName);
                if (!byTrigger && !byBool) continue;
                if (byTrigger && !triggers.Contains(t.trigger)) continue;
                if (byBool && (GetBool(t.boolName) != t.boolValue || current.name == t.to)) continue;
                if (byTrigger) triggers.Remove(t.trigger);
                return t;
            }
            return null;
        }

        void Step(float dt) {
            EnsureState();
            if (current == null || dt <= 0) return;   // time scale 0: nothing moves
            CheckTransitions();
            float step = dt * speedField;
            if (step > 0) Advance(step);
        }

        void Advance(float step) {
            int serial = entered;
            for (int guard = 0; guard < 64; guard++) {
                var s = current;
                float end = time + step;
                bool ends = s.length > 0 ? end >= s.length : !s.loop;
                if (!Fire(s, ends ? Math.Max(s.length, 0f) : end, serial)) return;
                if (!ends || s.exitTo == s.name && !s.loop) { time = end; return; }   // still running, or holding at its end
                if (!s.loop) { Enter(Resolve(s.exitTo)); return; }
                step = end - s.length;
                time = 0;
                loops++;
                lastFired = float.NegativeInfinity;
                if (step <= 0) return;
            }
        }

        // Calls the state's events with lastFired < time <= upTo; false when an event changed the state or destroyed this.
        bool Fire(AnimatorState s, float upTo, int serial) {
            float from = lastFired;
            lastFired = upTo;
            if (s.events == null) return true;
            for (int i = 0; i < s.events.Count; i++) {
                var e = s.events[i];
                if (e.time <= from || e.time > upTo) continue;
                Engine.Send(gameObject, e.functionName, null);
                if (entered != serial || destroyed) return false;
            }
            return true;
        }

        /// Moves every live, enabled Animator (and legacy Animation) on by dt (scaled time).
        internal static void UpdateAll(float dt) {
            foreach (var a in Engine.Live<Animator>())
                if (a.enabled && a.runtimeAnimatorController != null && !a.destroyed && a.gameObject.activeInHierarchy) a.Step(dt);
            foreach (var a in Engine.Live<Animation>())
                if (a.enabled && !a.destroyed) a.Step(dt);
        }
    }

    public class AnimationClip : Object {
        [SerializeField] float m_Length;

        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; m_Length = length; }
        public static AnimationClip Create(string name, float length) { return new AnimationClip(name, length); }

        public float length { get { return m_Length; } }
    }

    /// The legacy player of one clip: Play(name) plays `clip` when the name is its name, once.
    public class Animation : Behaviour {
        [SerializeField] AnimationClip m_Clip;
        bool playing;
        float time;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool isPlaying { get { return playing; } }

        public bool Play(string animation) {
            if (m_Clip == null || m_Clip.name != animation) return false;
            playing = true;
            time = 0;
            return true;
        }
        public void Stop() { playing = false; time = 0; }

        internal void Step(float dt) {
            if (!playing || dt <= 0) return;
            time += dt;
            if (m_Clip == null || time >= m_Clip.length) Stop();
        }
    }
}
