using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Searches a level's moves on the given MonoBehaviour and reports them, or null when there is no way.
/// </summary>
public interface ISolver
{
    void sovle(MonoBehaviour monoBehaviour, LevelInfo board, Action<List<Vector2>> listener);
}
