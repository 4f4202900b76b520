/*
 * Four lock kinds: Non (the default, zero), RV, IAP and Currency.
 */
using UnityEngine;

namespace ZenmeNia
{
    public enum TallenorLockType
    {
        Non,
        RV,
        IAP,
        Currency,
    }
}
