// Stand-in for the Camera Transitions plug-in's CameraTransition component, which renders an
// animated effect (cube, fold, page curl…) between two cameras. Nothing is drawn: a transition
// lasts its time in game time, then the camera it came from is switched off and the camera it
// goes to is switched on, as the plug-in leaves them. The effect is the plug-in's
// CameraTransitionEffects value (the game holds that enum).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CameraTransitions
{
    public class CameraTransition : MonoBehaviour
    {
        /// <summary>The transition's length in seconds.</summary>
        public float Time { get; set; } = 1f;

        /// <summary>Whether a transition is under way.</summary>
        public bool IsRunning { get; private set; }

        /// <summary>Effects this device cannot run; none by default.</summary>
        public readonly List<Enum> Unsupported = new List<Enum>();

        /// <summary>The transitions asked for: effect, from, to, time, parameters.</summary>
        public readonly List<object[]> Requests = new List<object[]>();

        /// <summary>Whether the effect can run here.</summary>
        public bool CheckTransition(Enum transition)
        {
            return !Unsupported.Contains(transition);
        }

        public void DoTransition(Enum transition, Camera from, Camera to, float time, params object[] parameters)
        {
            Requests.Add(new object[] { transition, from, to, time, parameters });
            StartCoroutine(Run(from, to, time));
        }

        IEnumerator Run(Camera from, Camera to, float time)
        {
            IsRunning = true;
            yield return new WaitForSeconds(time);
            if (from != null) from.gameObject.SetActive(false);
            if (to != null) to.gameObject.SetActive(true);
            IsRunning = false;
        }
    }
}
