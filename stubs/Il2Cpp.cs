// Stand-in for the IL2CPP glue (UnhollowerBaseLib) and the IL2CPP core library (Il2CppSystem):
// wrapped arrays and lists, object pointers, the icall lookup, binary readers and writers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnhollowerBaseLib
{
    /// <summary>
    /// Unlike Unhollower, where Pointer is the native object's address, each read here allocates a
    /// new GC handle, so two reads differ; FromPointer frees the handle it turns back.
    /// </summary>
    public class Il2CppObjectBase
    {
        /// <summary>A handle to this object; the engine's calls turn it back with FromPointer.</summary>
        public IntPtr Pointer => GCHandle.ToIntPtr(GCHandle.Alloc(this));

        internal static T FromPointer<T>(IntPtr pointer)
        {
            GCHandle handle = GCHandle.FromIntPtr(pointer);
            var target = (T)handle.Target;
            handle.Free();
            return target;
        }
    }

    public class Il2CppArrayBase<T> : Il2CppObjectBase, IEnumerable<T>
    {
        private readonly T[] items;
        protected Il2CppArrayBase(T[] items) { this.items = items; }
        public int Count => items.Length;
        public T this[int index] => items[index];
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Il2CppReferenceArray<T> : Il2CppArrayBase<T>
    {
        public Il2CppReferenceArray(long size) : base(new T[size]) { }
        public Il2CppReferenceArray(T[] items) : base(items) { }
    }

    public class Il2CppStructArray<T> : Il2CppArrayBase<T> where T : struct
    {
        public Il2CppStructArray(T[] items) : base(items) { }
        public static implicit operator Il2CppStructArray<T>(T[] items) => new Il2CppStructArray<T>(items);
    }

    public static class IL2CPP
    {
        /// <summary>
        /// Only the LoadImage icall is known here; any other signature throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, MethodInfo> ICalls = new Dictionary<string, MethodInfo>
        {
            ["UnityEngine.ImageConversion::LoadImage"] = typeof(UnityEngine.ImageConversion).GetMethod("LoadImage", BindingFlags.Static | BindingFlags.NonPublic),
        };

        public static T ResolveICall<T>(string signature) where T : Delegate => (T)ICalls[signature].CreateDelegate(typeof(T));
    }
}

namespace Il2CppSystem
{
    public class Object
    {
        private readonly object value;
        public Object(object value) { this.value = value; }
        public static implicit operator Object(string value) => new Object(value);
        public override string ToString() => value?.ToString();
    }
}

namespace Il2CppSystem.Collections.Generic
{
    public class List<T> : System.Collections.Generic.List<T> { }
}

namespace Il2CppSystem.IO
{
    public class BinaryReader : System.IO.BinaryReader
    {
        public BinaryReader(System.IO.Stream input) : base(input) { }
    }

    public class BinaryWriter : System.IO.BinaryWriter
    {
        public BinaryWriter(System.IO.Stream output) : base(output) { }
    }
}

namespace Il2CppSystem.Reflection
{
    public class MethodBase { }
}
