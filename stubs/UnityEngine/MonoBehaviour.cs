// Stand-in for UnityEngine.MonoBehaviour and its coroutines with their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, enabledState;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            Engine.running.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(IEnumerator routine) {
            foreach (var co in coroutines.ToArray())
                if (co.root == routine) co.Stop();
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopAllCoroutines() {
            foreach (var co in coroutines.ToArray()) co.Stop();
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingOn;
        int resumeFrame;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop() {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool WaitsForEndOfFrame { get { return !done && waitingOn is WaitForEndOfFrame; } }

        internal bool Ready() {
            if (done) return false;
            switch (waitingOn) {
                case null: return Engine.frameCount >= resumeFrame;
                case WaitForSeconds _: return Time.time >= resumeAt;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= resumeAt;
                case WaitUntil w: return w.predicate();
                case Coroutine c: return c.done;
                case WaitForEndOfFrame _: return false;
            }
            return true;
        }

        // Runs the routine to its next yield, following nested routines.
        internal void Step() {
            while (!done) {
                if (owner.destroyed || owner.gameObject == null || !owner.gameObject.IsLive) { Stop(); return; }
                var top = stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    Engine.ReportException(e);
                    Stop();
                    return;
                }
                if (!more) {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var y = top.Current;
                waitingOn = null;
                resumeFrame = Engine.frameCount + 1;
                switch (y) {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        waitingOn = w; resumeAt = Time.time + w.seconds; break;
                    case WaitForSecondsRealtime r:
                        waitingOn = r; resumeAt = Time.realtimeSinceStartup + r.waitTime; break;
                    case WaitUntil u:
                        if (u.predicate()) { resumeFrame = Engine.frameCount + 1; break; }
                        waitingOn = u; break;
                    case Coroutine c:
                        if (!c.done) waitingOn = c;
                        break;
                    case WaitForEndOfFrame e:
                        waitingOn = e; break;
                }
                return;
            }
        }

        internal void ResumeAtEndOfFrame() {
            if (WaitsForEndOfFrame) { waitingOn = null; Step(); }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unity's CustomYieldInstruction is an abstract enumerator that waits while keepWaiting is
    /// true. This one is empty, so Coroutine.Step knows only the two subclasses here. An instance
    /// of any other subclass is treated like an unknown yield and resumes on the next frame.
    /// </summary>
    public class CustomYieldInstruction { }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : CustomYieldInstruction {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
