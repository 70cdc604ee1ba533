// Stand-in for the Play Games native video bindings (GooglePlayGames.Native.Cwrapper / PInvoke): a pointer is a key into a managed handle table.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GooglePlayGames.Native.Cwrapper;

namespace GooglePlayGames.Native.Cwrapper
{
    /// <summary>Holds the native enums in the real bindings; none are needed here.</summary>
    public static class Types { }

    public static class CommonErrorStatus
    {
        /// <summary>Above zero: the request succeeded. Zero and below: it failed.</summary>
        public enum ResponseStatus
        {
            VALID = 1,
            VALID_BUT_STALE = 2,
            ERROR_LICENSE_CHECK_FAILED = -1,
            ERROR_INTERNAL = -2,
            ERROR_NOT_AUTHORIZED = -3,
            ERROR_VERSION_UPDATE_REQUIRED = -4,
            ERROR_TIMEOUT = -5,
        }
    }

    /// <summary>The "native heap": each pointer handed out names one managed object until it is freed.</summary>
    public static class HandleTable
    {
        static readonly Dictionary<IntPtr, object> entries = new Dictionary<IntPtr, object>();
        static long next;

        public static int Count { get { return entries.Count; } }

        public static IntPtr Add(object value)
        {
            IntPtr pointer = new IntPtr(++next);
            entries.Add(pointer, value);
            return pointer;
        }

        public static T Get<T>(IntPtr pointer) where T : class
        {
            if (entries.TryGetValue(pointer, out object value) && value is T found) return found;
            throw new InvalidOperationException("No live " + typeof(T).Name + " at handle " + pointer);
        }

        public static void Free(IntPtr pointer)
        {
            if (!entries.Remove(pointer)) throw new InvalidOperationException("Handle " + pointer + " freed twice or never allocated");
        }
    }

    /// <summary>What a device can record.</summary>
    public sealed class VideoCapabilities
    {
        public bool CameraSupported, MicSupported, WriteStorageSupported;
    }

    public static class VideoManager
    {
        sealed class CaptureCapabilitiesResponse
        {
            internal CommonErrorStatus.ResponseStatus status;
            internal VideoCapabilities capabilities;
        }

        /// <summary>Allocates a response as the native layer would hand it to a callback. Failed responses carry no data.</summary>
        public static IntPtr NewCaptureCapabilitiesResponse(CommonErrorStatus.ResponseStatus status, VideoCapabilities capabilities)
        {
            return HandleTable.Add(new CaptureCapabilitiesResponse { status = status, capabilities = status > 0 ? capabilities : null });
        }

        public static void VideoManager_GetCaptureCapabilitiesResponse_Dispose(HandleRef self)
        {
            HandleTable.Get<CaptureCapabilitiesResponse>(self.Handle);
            HandleTable.Free(self.Handle);
        }

        public static CommonErrorStatus.ResponseStatus VideoManager_GetCaptureCapabilitiesResponse_GetStatus(HandleRef self)
        {
            return HandleTable.Get<CaptureCapabilitiesResponse>(self.Handle).status;
        }

        /// <summary>A new pointer owned by the caller (a copy of the data), or zero when the response has none.</summary>
        public static IntPtr VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(HandleRef self)
        {
            VideoCapabilities data = HandleTable.Get<CaptureCapabilitiesResponse>(self.Handle).capabilities;
            if (data == null) return IntPtr.Zero;
            return HandleTable.Add(new VideoCapabilities
            {
                CameraSupported = data.CameraSupported,
                MicSupported = data.MicSupported,
                WriteStorageSupported = data.WriteStorageSupported,
            });
        }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    /// <summary>Owns one native pointer and frees it once, on Dispose.</summary>
    public abstract class BaseReferenceHolder : IDisposable
    {
        readonly HandleRef selfPointer;
        bool disposed;

        protected BaseReferenceHolder(IntPtr pointer)
        {
            if (pointer == IntPtr.Zero) throw new ArgumentException("Null native pointer", nameof(pointer));
            selfPointer = new HandleRef(this, pointer);
        }

        protected bool IsDisposed() { return disposed; }

        protected HandleRef SelfPtr()
        {
            if (disposed) throw new InvalidOperationException("Native object used after it was disposed");
            return selfPointer;
        }

        protected abstract void CallDispose(HandleRef selfPointer);

        public void Dispose()
        {
            if (disposed) return;
            CallDispose(selfPointer);
            disposed = true;
        }
    }

    public class NativeVideoCapabilities : BaseReferenceHolder
    {
        NativeVideoCapabilities(IntPtr selfPointer) : base(selfPointer) { }

        protected override void CallDispose(HandleRef selfPointer) { HandleTable.Free(selfPointer.Handle); }

        public bool IsCameraSupported() { return HandleTable.Get<VideoCapabilities>(SelfPtr().Handle).CameraSupported; }

        public bool IsMicSupported() { return HandleTable.Get<VideoCapabilities>(SelfPtr().Handle).MicSupported; }

        public bool IsWriteStorageSupported() { return HandleTable.Get<VideoCapabilities>(SelfPtr().Handle).WriteStorageSupported; }

        /// <summary>Null for a zero pointer.</summary>
        public static NativeVideoCapabilities FromPointer(IntPtr pointer)
        {
            return pointer == IntPtr.Zero ? null : new NativeVideoCapabilities(pointer);
        }
    }
}
