// Stand-in for TabTale's GameView: a MonoBehaviour that injects itself through the game's binder
// in Awake (RegisterView), then registers (OnRegister, which adds its listeners); OnDestroy removes them.
using strange.extensions.injector.impl;
using UnityEngine;

namespace TabTale
{
    public class GameView : MonoBehaviour
    {
        protected virtual void Awake()
        {
            RegisterView();
        }

        /// <summary>Injects the view through the game's binder and registers it.</summary>
        protected virtual void RegisterView()
        {
            InjectionBinder.Instance.Inject(this);
            OnRegister();
        }

        protected virtual void Start() { }

        protected virtual void OnRegister() { AddListeners(); }

        protected virtual void OnUnRegister() { }

        protected virtual void AddListeners() { }

        protected virtual void RemoveListeners() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy()
        {
            RemoveListeners();
            OnUnRegister();
        }
    }
}
