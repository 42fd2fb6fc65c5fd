// Stand-in for the Nimble SDK's identity authenticator bridge and its sign-in conductors and
// resolvers: the types the identity bridge hands around, holding the native handles they are
// made from. No authenticator exists on this machine.
using System;
using System.Collections.Generic;

public class NimbleBridge_Authenticator
{
    public delegate void ServerAuthCodeCallback(string authCode, string error);

    public class ServerAuthCodeCallbackConverter : NimbleBridge_Callback
    {
        private readonly ServerAuthCodeCallback _callback;

        public ServerAuthCodeCallbackConverter(ServerAuthCodeCallback callback)
        {
            _callback = callback;
        }

        public void Callback(IntPtr id)
        {
            NimbleBridge_CallbackHelper.Get().NotifyCallbackComplete(id, IntPtr.Zero);
        }
    }

    private readonly IntPtr _handle;

    public NimbleBridge_Authenticator(IntPtr handle)
    {
        _handle = handle;
    }

    public static void NimbleBridge_IdentityAuthenticator_deleteAuthenticatorArray(IntPtr array)
    {
    }
}

public interface NimbleBridge_AuthenticationConductor
{
}

public interface NimbleBridge_PlainAuthenticationConductor : NimbleBridge_AuthenticationConductor
{
    void HandleLogin();
    void HandleLogout();
}

public interface NimbleBridge_GenericAuthenticationConductor : NimbleBridge_AuthenticationConductor
{
    void HandleLogin(NimbleBridge_GenericLoginResolver resolver);
    void HandleLogout(NimbleBridge_GenericLogoutResolver resolver);
}

public interface NimbleBridge_AuthenticationDrivenMigrationConductor : NimbleBridge_AuthenticationConductor
{
    void HandleLogin(NimbleBridge_MigrationLoginResolver resolver);
    void HandleLogout();
    void HandlePendingMigration(NimbleBridge_PendingMigrationResolver resolver);
}

public class NimbleBridge_GenericLoginResolver
{
    private readonly IntPtr _handle;
    public NimbleBridge_GenericLoginResolver(IntPtr handle) { _handle = handle; }
}

public class NimbleBridge_GenericLogoutResolver
{
    private readonly IntPtr _handle;
    public NimbleBridge_GenericLogoutResolver(IntPtr handle) { _handle = handle; }
}

public class NimbleBridge_MigrationLoginResolver
{
    private readonly IntPtr _handle;
    public NimbleBridge_MigrationLoginResolver(IntPtr handle) { _handle = handle; }
}

public class NimbleBridge_PendingMigrationResolver
{
    private readonly IntPtr _handle;
    public NimbleBridge_PendingMigrationResolver(IntPtr handle) { _handle = handle; }
}

public static class MarshalUtility
{
    /// <summary>
    /// The SDK's string map; a zero pointer (all the stand-ins give) is an empty map.
    /// </summary>
    public static Dictionary<string, string> ConvertPtrToDictionary(IntPtr map)
    {
        return new Dictionary<string, string>();
    }
}
