// Stand-in for the BepInEx mod loader: the plug-in attribute and base class, its config and log.
using System;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public readonly string Name;
        public BepInPlugin(string guid, string name, string version) => Name = name;
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        public ConfigFile Config { get; } = new();
        protected ManualLogSource Logger { get; }
        protected BaseUnityPlugin() => Logger = new(GetType().GetCustomAttribute<BepInPlugin>().Name);
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T> { public T Value; }
    public record ConfigDescription(string Description, object AcceptableValues);
    public record AcceptableValueRange<T>(T MinValue, T MaxValue);

    public class ConfigFile
    {
        /// <summary>
        /// Always a new entry holding the default; BepInEx returns the already bound entry or the
        /// value saved in the config file.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) => new() { Value = defaultValue };
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription description) => new() { Value = defaultValue };
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource(string sourceName)
    {
        public void LogInfo(object data) => Console.WriteLine($"[{sourceName}] {data}");
    }
}
