// Stand-in for the Unity engine, not Unity itself: time, input fed by the host, logging, player
// preferences, sound volume, the screen, the camera and the plain renderer components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled: the frame's length times timeScale, or the fixed step inside FixedUpdate.</summary>
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// The host sets held axes and buttons, and the keys, clicks and touches that begin in the
    /// next frame; those last are cleared when the frame ends.
    /// </summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttons = new HashSet<string>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0; }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseButtonsDown.Clear();
            touches = new Touch[0];
        }
    }

    /// <summary>Prints each message to the error stream and keeps it for the host to read.</summary>
    public static class Debug
    {
        public static readonly List<string> logs = new List<string>();

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }

        static void Write(string kind, object message)
        {
            logs.Add(kind + message);
            Console.Error.WriteLine(kind + message);
        }
    }

    /// <summary>Kept in memory; a key never saved reads 0 or "".</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class GUITexture : Behaviour
    {
    }

    /// <summary>A perspective camera at its transform, with a vertical field of view in degrees.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Engine.Live<Camera>().Find(c => c.gameObject.tag == "MainCamera"); }
        }

        float focalLength { get { return Screen.height / 2f / MathF.Tan(fieldOfView * MathF.PI / 360); } }

        /// <summary>Pixels from the bottom left and the depth; a point behind comes out mirrored.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = transform.InverseTransformDirection(position - transform.position);
            return new Vector3(Screen.width / 2f + v.x * focalLength / v.z, Screen.height / 2f + v.y * focalLength / v.z, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, focalLength);
            return new Ray(transform.position, transform.TransformDirection(local));
        }
    }
}
