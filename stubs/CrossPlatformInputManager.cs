// Small working replacement for Standard Assets' CrossPlatformInputManager: virtual axes that the host
// sets, as the on-screen sticks do.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0f;
        public static void SetAxis(string name, float value) => axes[name] = value;
    }
}
