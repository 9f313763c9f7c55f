// Stand-in of the game engine (UnityEngine): MonoBehaviour, the base of the game's scripts (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Hands coroutines and Invoke calls to schedulers the frame loop runs; the internal flags and
    /// bornFrame gate when Start is sent.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;
        internal int bornFrame;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name); return null; }
            var e = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
            return e == null ? null : Coroutines.Start(this, e, methodName);
        }
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
