// Stand-in for TabTale's back-button service: listeners are asked in the reverse order they were
// added, the newest first, until one handles the press. A press is the Escape key (the Android
// back key) read from the stand-in Input each frame.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace TabTale
{
    public interface IBackButtonListener
    {
        bool HandleBackButtonPress();
    }

    public interface IBackButtonService
    {
        void AddListener(IBackButtonListener listener);
        void RemoveListener(IBackButtonListener listener);
    }

    public class BackButtonService : IBackButtonService
    {
        readonly List<IBackButtonListener> listeners = new List<IBackButtonListener>();

        public BackButtonService()
        {
            Player.FrameStarted += OnFrame;
            Player.ResetHooks += () => Player.FrameStarted -= OnFrame;
        }

        public void AddListener(IBackButtonListener listener)
        {
            listeners.Remove(listener);
            listeners.Add(listener);
        }

        public void RemoveListener(IBackButtonListener listener) { listeners.Remove(listener); }

        void OnFrame()
        {
            if (!Input.GetKeyDown(KeyCode.Escape)) return;
            for (int i = listeners.Count - 1; i >= 0; i--)
                if (i < listeners.Count && listeners[i].HandleBackButtonPress()) return;
        }
    }
}
