/*
 * Loads encoded image bytes into a texture by calling Unity's native LoadImage icall through
 * IL2CPP.
 */
using System;
using UnhollowerBaseLib;

//copy of UnityEngine.ImageConversion
namespace TownOfImpostors
{
    public static class RestoredMethods
    {
        internal static d_LoadImage iCall_LoadImage;

        public static bool LoadImage(UnityEngine.Texture2D tex, byte[] data, bool markNonReadable)
        {
            // Resolved on first use and cached. The managed byte array is converted to an
            // Il2CppStructArray so that its pointer can be passed.
            if (iCall_LoadImage == null)
                iCall_LoadImage = IL2CPP.ResolveICall<d_LoadImage>("UnityEngine.ImageConversion::LoadImage");
            Il2CppStructArray<byte> Il2CppData = data;
            return iCall_LoadImage(tex.Pointer, Il2CppData.Pointer, markNonReadable);
        }


        internal delegate bool d_LoadImage(IntPtr tex, IntPtr data, bool markNonReadable);
    }
}
