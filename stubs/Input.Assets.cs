// Stand-ins for two outside input assets, not their code: the on-screen controls are not part of
// this project, so both read the engine stand-in's Input.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButton(string name) { return UnityEngine.Input.GetButton(name); }
        public static float GetAxis(string name) { return UnityEngine.Input.GetAxis(name); }
    }
}

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) { return UnityEngine.Input.GetAxis(axisName); }
    }
}
