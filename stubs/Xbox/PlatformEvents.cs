// Stand-in for the console's platform events that the game's Xbox One code handles: a package chunk installed, the
// title resuming from suspension, a controller connected or lost. The console is a device that can't be had here, so
// the host raises them.
using System;

namespace Utils
{
    public static class PlatformEvents
    {
        public static event Action<uint> OnChunkInstalled;
        public static event Action<double> OnResuming;
        public static event Action<uint, bool> OnGamepadStateChange;

        // ---- the host's part: the console raising its events ----

        public static void HostChunkInstalled(uint chunkId)
        {
            if (OnChunkInstalled != null) OnChunkInstalled(chunkId);
        }

        public static void HostResume(double secondsSuspended)
        {
            if (OnResuming != null) OnResuming(secondsSuspended);
        }

        public static void HostGamepadStateChange(uint controllerIndex, bool isConnected)
        {
            if (OnGamepadStateChange != null) OnGamepadStateChange(controllerIndex, isConnected);
        }
    }
}
