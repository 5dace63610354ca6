// Stand-in for the Unity engine (no Unity here): camera, animator, renderers, audio and the plain assets; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    // Perspective from its transform: vertical field of view, aspect Screen.width / Screen.height,
    // screen origin at the bottom left; WorldToScreenPoint's z is the depth along forward.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        void Basis(out Vector3 origin, out Vector3 right, out Vector3 up, out Vector3 forward, out float tanHalf, out float aspect)
        {
            Quaternion rot = transform.rotation;
            origin = transform.position;
            right = rot * Vector3.right;
            up = rot * Vector3.up;
            forward = rot * Vector3.forward;
            tanHalf = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            aspect = Screen.width / (float)Screen.height;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Basis(out Vector3 o, out Vector3 r, out Vector3 u, out Vector3 f, out float tanHalf, out float aspect);
            Vector3 d = position - o;
            float x = Vector3.Dot(d, r), y = Vector3.Dot(d, u), z = Vector3.Dot(d, f);
            return new Vector3(
                (x / (z * tanHalf * aspect) + 1f) * 0.5f * Screen.width,
                (y / (z * tanHalf) + 1f) * 0.5f * Screen.height,
                z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Basis(out Vector3 o, out Vector3 r, out Vector3 u, out Vector3 f, out float tanHalf, out float aspect);
            float nx = pos.x / Screen.width * 2f - 1f, ny = pos.y / Screen.height * 2f - 1f;
            return new Ray(o, f + r * (nx * tanHalf * aspect) + u * (ny * tanHalf));
        }
    }

    // Keeps its parameters. The part of a clip's event the game needs: while the bool parameter
    // eventWhile is true, eventFunction(eventArgument) is sent to its object every eventInterval seconds.
    public class Animator : Behaviour
    {
        public string eventWhile;
        public float eventInterval = 1f;
        public string eventFunction;
        public string eventArgument;

        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        float timer;

        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        internal void Tick()
        {
            if (string.IsNullOrEmpty(eventWhile) || !GetBool(eventWhile))
            {
                timer = 0f;
                return;
            }
            timer += Time.deltaTime;
            while (eventInterval > 0f && timer >= eventInterval - 1e-5f)
            {
                timer -= eventInterval;
                if (!string.IsNullOrEmpty(eventFunction))
                    gameObject.SendMessage(eventFunction, eventArgument);
            }
        }
    }

    public class LineRenderer : Behaviour
    {
        [SerializeField] Vector3[] positions = new Vector3[0];

        public int numPositions
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class SkinnedMeshRenderer : Component
    {
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
    }

    // No sound: Play does nothing.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float spatialBlend;

        public void Play() { }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class Sprite : Object { }

    public class Material : Object { }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Does nothing in this stub, whereas Unity merges the static child meshes under the root
        /// for batching.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public static class Application
    {
        // Ends Engine.Run.
        public static void Quit() => Engine.quit = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, while Unity reports the current window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/30 s here, so time is the frame count times that; in Unity
        /// deltaTime is the measured frame duration.
        /// </summary>
        public static float deltaTime => 1f / 30f;
        public static float time => (float)(Engine.frame * (double)deltaTime);
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
