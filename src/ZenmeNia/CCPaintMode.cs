/*
 * Two paint modes; MixOrigin is the default (zero) value.
 */
using UnityEngine;

namespace ZenmeNia
{
    public enum CCPaintMode
    {
        MixOrigin,
        NonMixOrigin
    }
}
