/*
 * Wraps a native video capture-capabilities response handle, reading its status and capability
 * data through VideoManager calls and releasing it through the base holder's dispose path.
 */
using System;
using System.Runtime.InteropServices;
using GooglePlayGames.Native.Cwrapper;
using GooglePlayGames.OurUtils;
using C = GooglePlayGames.Native.Cwrapper.VideoManager;
using Types = GooglePlayGames.Native.Cwrapper.Types;

namespace GooglePlayGames.Native.PInvoke
{
    internal class GetCaptureCapabilitiesResponse : BaseReferenceHolder
    {
        internal GetCaptureCapabilitiesResponse(IntPtr selfPointer)
            : base(selfPointer)
        {
        }

        protected override void CallDispose(HandleRef selfPointer)
        {
            C.VideoManager_GetCaptureCapabilitiesResponse_Dispose(SelfPtr());
        }

        internal CommonErrorStatus.ResponseStatus GetStatus()
        {
            return C.VideoManager_GetCaptureCapabilitiesResponse_GetStatus(SelfPtr());
        }

        internal Boolean RequestSucceeded()
        {
            // Only positive status values count as success; zero and negative ones do not.
            return GetStatus() > 0;
        }

        internal NativeVideoCapabilities GetData()
        {
            // Wraps the capability pointer read from this response.
            return NativeVideoCapabilities.FromPointer(C.
                VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(
                    SelfPtr()));
        }

        internal static GetCaptureCapabilitiesResponse FromPointer(IntPtr pointer)
        {
            // A zero pointer yields null instead of a wrapper, so callers must check before use.
            if (pointer.Equals(IntPtr.Zero))
            {
                return null;
            }

            return new GetCaptureCapabilitiesResponse(pointer);
        }
    }
}
