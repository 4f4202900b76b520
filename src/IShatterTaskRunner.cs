/*
 * Declares a task with a single Run method and a grid layout struct holding padding, cell size and
 * spacing.
 */
using UnityEngine;

using ZenmeNia;

#region tasks
public interface IShatterTask
{
    void Run();
}
#endregion

#region Types

public struct GridInfo
{
    public RectOffset padding;
    public Vector2 cellSize;
    public Vector2 spacing;
}
#endregion
