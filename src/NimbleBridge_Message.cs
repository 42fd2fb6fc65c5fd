/*
 * Wraps a native message object from the NimbleCInterface library in a SafeHandle, so its lifetime
 * follows the .NET handle and the native side is disposed once when the handle is released. Each
 * public getter passes the handle to a matching native export and returns the id, title, body, URL
 * or one of three button labels. The private constructor leaves creation to the interop
 * marshaller, which builds an instance when a native call returns this type.
 */
#region Generated Code

using System;
using System.Runtime.InteropServices;

public class NimbleBridge_Message : SafeHandle {

    /// <summary>
    /// Starts with a zero handle and ownsHandle true; the marshaller sets the real pointer
    /// afterwards.
    /// </summary>
    private NimbleBridge_Message() : base(IntPtr.Zero, true) {}

    public override bool IsInvalid {
        // A zero or closed handle counts as invalid, and SafeHandle then skips ReleaseHandle.
        get { return base.IsClosed || base.handle == IntPtr.Zero; }
    }

    protected override bool ReleaseHandle() {
        // Uses the IntPtr overload because the SafeHandle is already being released and cannot be
        // marshalled into the call itself.
        NimbleBridge_Message_dispose(handle);
        return true;
    }

    [DllImport("NimbleCInterface", EntryPoint = "NimbleBridge_Message_dispose")]
    private static extern void NimbleBridge_Message_dispose(NimbleBridge_Message wrapper);

    /// <summary>
    /// Same native entry point as above, taking a raw pointer for use from ReleaseHandle.
    /// </summary>
    [DllImport("NimbleCInterface", EntryPoint = "NimbleBridge_Message_dispose")]
    private static extern void NimbleBridge_Message_dispose(IntPtr wrapper);

    [DllImport("NimbleCInterface", EntryPoint = "NimbleBridge_Message_isNull")]
    private static extern bool NimbleBridge_Message_isNull(NimbleBridge_Message wrapper);

    [DllImport("NimbleCInterface", EntryPoint = "NimbleBridge_Message_getMessageId")]
    private static extern int NimbleBridge_Message_getMessageId(NimbleBridge_Message wrapper);

    [DllImport("NimbleCInterface", EntryPoint = "NimbleBridge_Message_getTitle")]
    private static extern string NimbleBridge_Message_getTitle(NimbleBridge_Message wrapper);

    [DllImport("NimbleCInterface", EntryPoint = "NimbleBridge_Message_getMessage")]
    private static extern string NimbleBridge_Message_getMessage(NimbleBridge_Message wrapper);

    [DllImport("NimbleCInterface", EntryPoint = "NimbleBridge_Message_getUrl")]
    private static extern string NimbleBridge_Message_getUrl(NimbleBridge_Message wrapper);

    [DllImport("NimbleCInterface", EntryPoint = "NimbleBridge_Message_getButtonLabel1Title")]
    private static extern string NimbleBridge_Message_getButtonLabel1Title(NimbleBridge_Message wrapper);

    [DllImport("NimbleCInterface", EntryPoint = "NimbleBridge_Message_getButtonLabel2Title")]
    private static extern string NimbleBridge_Message_getButtonLabel2Title(NimbleBridge_Message wrapper);

    [DllImport("NimbleCInterface", EntryPoint = "NimbleBridge_Message_getButtonLabel3Title")]
    private static extern string NimbleBridge_Message_getButtonLabel3Title(NimbleBridge_Message wrapper);
    
    /// <summary>
    /// Asks the native side whether the wrapped object is null, apart from IsInvalid, which only
    /// checks the pointer.
    /// </summary>
    public bool IsNull() {
        return NimbleBridge_Message_isNull(this);
    }
    
    public int GetMessageId() {
        return NimbleBridge_Message_getMessageId(this);
    }
    
    public string GetTitle() {
        return NimbleBridge_Message_getTitle(this);
    }
    
    public string GetMessage() {
        return NimbleBridge_Message_getMessage(this);
    }
    
    public string GetUrl() {
        return NimbleBridge_Message_getUrl(this);
    }
    
    public string GetButtonLabel1Title() {
        return NimbleBridge_Message_getButtonLabel1Title(this);
    }
    
    public string GetButtonLabel2Title() {
        return NimbleBridge_Message_getButtonLabel2Title(this);
    }
    
    public string GetButtonLabel3Title() {
        return NimbleBridge_Message_getButtonLabel3Title(this);
    }
}

#endregion // Generated Code
