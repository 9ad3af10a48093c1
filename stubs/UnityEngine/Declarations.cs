// Stand-in for UnityEngine (the Unity engine runtime): the attributes and enums the scripts use.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type requiredType;

        public RequireComponent(Type requiredComponent) => requiredType = requiredComponent;
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public enum KeyCode
    {
        None = 0, Escape = 27
    }

    public enum TextureFormat
    {
        /// <summary>
        /// Numbered consecutively from 1 here, so from RGB565 on the values differ from Unity's,
        /// which skips numbers (RGB565 is 7 there).
        /// </summary>
        Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32, RGB565, DXT1, DXT5, BGRA32, PVRTC_RGB2, PVRTC_RGBA2,
        PVRTC_RGB4, PVRTC_RGBA4, ETC_RGB4, ATF_RGB_DXT1, ATF_RGBA_JPG, ATF_RGB_JPG
    }

    public enum ScaleMode
    {
        StretchToFill, ScaleAndCrop, ScaleToFit
    }

    public enum CameraClearFlags
    {
        Skybox = 1, SolidColor, Depth, Nothing
    }
}
