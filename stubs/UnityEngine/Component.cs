// Part of the stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and the coroutine yield types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Component : Object {
        public Component() { gameObject = Host.constructing; }

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }

        public void SendMessageUpwards(string methodName) { gameObject.SendMessageUpwards(methodName); }
    }

    public class Behaviour : Component {
        internal bool enabledFlag = true;

        public bool enabled {
            get { return enabledFlag; }
            set {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb) Host.Refresh(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, live;

        public void Invoke(string methodName, float time) {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Host.invokes.Add(new Host.Invocation { target = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke() {
            Host.invokes.RemoveAll(i => i.target == (object)this);
        }

        public void CancelInvoke(string methodName) {
            Host.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
        }

        /// <summary>
        /// Unity's StartCoroutine returns a Coroutine that callers can yield on or stop, but this
        /// stub returns nothing and its Coroutine class is internal, so a routine can be stopped
        /// only through the IEnumerator that started it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            if (!gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return;
            }
            Coroutine co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Step();
        }

        public void StopCoroutine(IEnumerator routine) {
            foreach (Coroutine co in Host.coroutines) {
                if (co.owner == this && co.routine == routine) co.Stop();
            }
        }

        public void StopAllCoroutines() {
            foreach (Coroutine co in Host.coroutines) {
                if (co.owner == this) co.Stop();
            }
        }
    }

    public class YieldInstruction {
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Done at once: a coroutine that yields one resumes on the next frame.
    public class AsyncOperation : YieldInstruction {
    }

    // A running coroutine: nested IEnumerators run to completion before their parent resumes.
    internal sealed class Coroutine {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float resumeAt;
        int lastFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Stop() { done = true; }

        internal bool Ready {
            get {
                if (done || lastFrame == Time.frameCount) return false;
                if (waitingFor is WaitForSeconds) return Time.time >= resumeAt;
                if (waitingFor is WWW www) return www.isDone;
                return true;
            }
        }

        internal void Step() {
            lastFrame = Time.frameCount;
            while (!done) {
                IEnumerator top = stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more) {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                if (current is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                return;
            }
        }
    }
}
