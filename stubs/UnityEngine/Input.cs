// Stand-in for the Unity engine (no Unity here): input, fed by Engine.Run's typed commands.
using System.Collections.Generic;

namespace UnityEngine;

// The engine's numbers: letters are their lower-case ASCII codes.
public enum KeyCode
{
    None = 0,
    Space = 32,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
}

public static class Input
{
    internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    internal static readonly HashSet<int> buttonsDown = new HashSet<int>();
    internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    public static Vector3 mousePosition { get; internal set; }

    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

    public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);

    internal static void EndFrame()
    {
        keysDown.Clear();
        buttonsDown.Clear();
    }

    internal static void Clear()
    {
        EndFrame();
        axes.Clear();
        mousePosition = Vector3.zero;
    }
}
