// Stand-in for TabTale's modal popup view: the component on an open popup; Close() tells whoever
// opened it and removes the popup.
using System;
using UnityEngine;

namespace TabTale
{
    public enum IModalMaskType { Masked, NonMasked }

    public class AppModalView : MonoBehaviour
    {
        /// <summary>Called once when the popup closes.</summary>
        public event Action Closed;

        bool closed;

        public void Close()
        {
            if (closed) return;
            closed = true;
            Destroy(gameObject);
            Closed?.Invoke();
        }
    }
}
