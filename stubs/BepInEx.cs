// Stand-in for the mod loader (BepInEx for IL2CPP): the plug-in attribute, the plug-in base with its
// log, and the loader's step that creates the plug-in and calls Load.
using System;
using System.Linq;
using System.Reflection;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName { get; }
        public ManualLogSource(string sourceName) { SourceName = sourceName; }
        public void LogMessage(object data) => Console.WriteLine($"[Message:{SourceName}] {data}");
    }
}

namespace BepInEx.IL2CPP
{
    public abstract class BasePlugin
    {
        public Logging.ManualLogSource Log { get; internal set; }
        public abstract void Load();
    }

    public static class Chainloader
    {
        /// <summary>Creates the assembly's [BepInPlugin] class, gives it its log and calls Load.</summary>
        public static BasePlugin LoadPlugin(Assembly assembly)
        {
            Type type = assembly.GetTypes().Single(t => t.GetCustomAttribute<BepInPlugin>() != null);
            var plugin = (BasePlugin)Activator.CreateInstance(type);
            plugin.Log = new Logging.ManualLogSource(type.GetCustomAttribute<BepInPlugin>().Name);
            plugin.Load();
            return plugin;
        }
    }
}

namespace BepInEx.IL2CPP.Utils
{
    /// <summary>The loader's helpers for IL2CPP objects; the plug-in names the namespace and calls none.</summary>
    public static class Il2CppUtils { }
}
