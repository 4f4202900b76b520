// Stand-in for UnityEngine.MonoBehaviour: a script component with coroutines, Invoke and the
// engine's messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), which the
// host part (StandIn.Player) calls by name.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Player.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Player.FindMessage(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            if (!gameObject.activeInHierarchy) return null;
            return Player.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) { Player.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { Player.StopCoroutines(this, c => c.Runs(routine)); }
        public void StopCoroutine(string methodName) { Player.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { Player.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Player.Invoke(this, methodName, time); }
        public void CancelInvoke() { Player.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Player.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Player.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Player.IsInvoking(this, methodName); }
    }
}
