// Stand-in for the BepInEx mod loader, which is not served: only the members that the plug-in
// calls.
using System;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version)
        {
        }
    }

    public class BepInProcess : Attribute
    {
        public BepInProcess(string processName)
        {
        }
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
    }
}

namespace BepInEx.Configuration
{
    // The plug-in imports this namespace and calls nothing in it.
    public class ConfigFile
    {
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        readonly string sourceName;

        public ManualLogSource(string sourceName)
        {
            this.sourceName = sourceName;
        }

        public void LogInfo(object data)
        {
            Console.WriteLine($"[Info   :{sourceName}] {data}");
        }
    }

    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName)
        {
            return new ManualLogSource(sourceName);
        }
    }
}
