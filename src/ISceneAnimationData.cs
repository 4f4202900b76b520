/*
 * Contract whose single method returns a CCAnimationData on each call.
 */
using UnityEngine;

public interface ISceneAnimationData
{
    CCAnimationData GetNextAnimData();
}
