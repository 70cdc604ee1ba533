// Stand-in for the Play Games native video bindings (GooglePlayGames.Native.Cwrapper / PInvoke): a pointer is a key into a managed table.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GooglePlayGames.OurUtils
{
    internal static class Placeholder { }
}

namespace GooglePlayGames.Native.Cwrapper
{
    public static class Types { }

    public static class CommonErrorStatus
    {
        public enum ResponseStatus { VALID = 1, VALID_BUT_STALE = 2, ERROR_INTERNAL = -2, ERROR_NOT_AUTHORIZED = -3, ERROR_TIMEOUT = -5 }
    }

    public static class VideoManager
    {
        /// <summary>The objects behind the pointers the native layer would hand out.</summary>
        internal static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();

        public static void VideoManager_GetCaptureCapabilitiesResponse_Dispose(HandleRef self) { objects.Remove(self.Handle); }

        public static CommonErrorStatus.ResponseStatus VideoManager_GetCaptureCapabilitiesResponse_GetStatus(HandleRef self)
        {
            return (CommonErrorStatus.ResponseStatus)objects[self.Handle];
        }

        /// <summary>
        /// This stub always returns IntPtr.Zero, so NativeVideoCapabilities.FromPointer gives null,
        /// whereas the native binding returns a pointer to the response's capabilities.
        /// </summary>
        public static IntPtr VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(HandleRef self) { return IntPtr.Zero; }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class BaseReferenceHolder : IDisposable
    {
        readonly HandleRef selfPointer;

        protected BaseReferenceHolder(IntPtr pointer) { selfPointer = new HandleRef(this, pointer); }

        protected HandleRef SelfPtr() { return selfPointer; }

        protected abstract void CallDispose(HandleRef selfPointer);

        public void Dispose() { CallDispose(selfPointer); }
    }

    public class NativeVideoCapabilities
    {
        public static NativeVideoCapabilities FromPointer(IntPtr pointer)
        {
            return pointer == IntPtr.Zero ? null : new NativeVideoCapabilities();
        }
    }
}
