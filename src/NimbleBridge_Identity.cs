/*
 * Wraps the native identity interface for managed callers: it reads the authenticator lists,
 * state, auto-refresh flag and PID map, requests server auth codes, and installs authentication
 * conductors. Native calls that return arrays hand back a zero-terminated block of pointers, which
 * is walked, wrapped in NimbleBridge_Authenticator objects and then released. Asynchronous work
 * goes through NimbleBridge_CallbackHelper: a converter object is registered to get an id, and the
 * native side passes that id back when it calls in. Conductor converters compare the id with the
 * ids they stored to pick a handler, and their finally blocks always report completion to the
 * helper.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Nimble bridge: NimbleBridge_Identity
/// </summary>
public class NimbleBridge_Identity
{
    /// <summary>
    /// The notification type for changes in the authenticator availabilities.
    /// </summary>
    public const string NOTIFICATION_UPDATE = "nimble.notification.identity.update";

    /// <summary>
    /// GetState casts the native int straight to this enum, so the members must stay in this order
    /// (0, 1, 2); a native value outside that range casts without error to an unnamed State.
    /// </summary>
    public enum State
    {
        NIMBLE_IDENTITY_READY,
        NIMBLE_IDENTITY_AUTHENTICATING,
        NIMBLE_IDENTITY_UNAVAILABLE
    }

    /// <summary>
    /// These entry points come from two native libraries: the plain getters and setters use
    /// NimbleCInterface, and the callback-based calls use NimblePlugin.
    /// </summary>
    [DllImport("NimbleCInterface")]
    private static extern IntPtr NimbleBridge_Identity_getAuthenticators();
    [DllImport("NimbleCInterface")]
    private static extern IntPtr NimbleBridge_Identity_getLoggedInAuthenticators();
    [DllImport("NimbleCInterface")]
    private static extern NimbleBridge_Authenticator NimbleBridge_Identity_getAuthenticatorById(string authenticatorId);
    [DllImport("NimbleCInterface")]
    private static extern int NimbleBridge_Identity_getState();
    [DllImport("NimbleCInterface")]
    private static extern void NimbleBridge_Identity_setAutoRefreshFlag(bool enable);
    [DllImport("NimbleCInterface")]
    private static extern bool NimbleBridge_Identity_getAutoRefreshFlag();
    [DllImport("NimblePlugin")]
    private static extern void NimbleUnity_Identity_requestServerAuthCodeForLegacyOriginToken(string ocsToken, string serverId, string scope, IntPtr callback);
    [DllImport("NimbleCInterface")]
    private static extern IntPtr NimbleBridge_Identity_getPidMap();
    [DllImport("NimblePlugin")]
    private static extern void NimbleUnity_Identity_setAuthenticationConductor_plain(IntPtr loginCallback, IntPtr logoutCallback);
    [DllImport("NimblePlugin")]
    private static extern void NimbleUnity_Identity_setAuthenticationConductor_generic(IntPtr loginCallback, IntPtr logoutCallback);
    [DllImport("NimblePlugin")]
    private static extern void NimbleUnity_Identity_setAuthenticationConductor_migration(IntPtr loginCallback, IntPtr logoutCallback, IntPtr pendingMigrationCallback);


    /// <summary>
    /// Constructor.
    /// </summary>
    private NimbleBridge_Identity()
    {
    }


    /// <summary>
    /// Creates a new instance of the component.
    /// </summary>
    /// <returns>The new instance.</returns>
    public static NimbleBridge_Identity GetComponent()
    {
        // The class has no instance fields, so each instance returned here works on the same
        // native state and callers may create as many as they like.
        return new NimbleBridge_Identity();
    }

    /// <summary>
    /// Retrieves the authenticators.
    /// </summary>
    /// <returns>The authenticators.</returns>
    public NimbleBridge_Authenticator[] GetAuthenticators()
    {
        // The result list starts empty, so a zero pointer from the native side gives an empty
        // array rather than null.
        List<NimbleBridge_Authenticator> list = new List<NimbleBridge_Authenticator>();
        IntPtr cArray = NimbleBridge_Identity_getAuthenticators();
        if (cArray != IntPtr.Zero)
        {
            // The native block is a run of pointers ended by a zero pointer; element i is read at
            // offset i times the pointer size, so on a 64-bit process the reads hit offsets 0, 8,
            // 16 and so on, and a block [a, b, 0] yields two authenticators.
            IntPtr current = Marshal.ReadIntPtr(cArray);
            int i = 1;
            while (current != IntPtr.Zero)
            {
                list.Add(new NimbleBridge_Authenticator(current));
                current = Marshal.ReadIntPtr(cArray, i * Marshal.SizeOf(typeof(IntPtr)));
                ++i;
            }
            // The block is released only after every element has been wrapped, and it must not be
            // read after this call; it is skipped when the pointer was zero.
            NimbleBridge_Authenticator.NimbleBridge_IdentityAuthenticator_deleteAuthenticatorArray(cArray);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Retrieves the logged in authenticators.
    /// </summary>
    /// <returns>The logged in authenticators.</returns>
    public NimbleBridge_Authenticator[] GetLoggedInAuthenticators()
    {
        // Uses the same zero-terminated walk and release as GetAuthenticators, but over the
        // logged-in set only.
        List<NimbleBridge_Authenticator> list = new List<NimbleBridge_Authenticator>();
        IntPtr cArray = NimbleBridge_Identity_getLoggedInAuthenticators();
        if (cArray != IntPtr.Zero)
        {
            IntPtr current = Marshal.ReadIntPtr(cArray);
            int i = 1;
            while (current != IntPtr.Zero)
            {
                list.Add(new NimbleBridge_Authenticator(current));
                current = Marshal.ReadIntPtr(cArray, i * Marshal.SizeOf(typeof(IntPtr)));
                ++i;
            }
            NimbleBridge_Authenticator.NimbleBridge_IdentityAuthenticator_deleteAuthenticatorArray(cArray);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Retrieves an authenticator by its ID.
    /// </summary>
    /// <returns>The authenticator object.</returns>
    /// <param name="authenticatorId">The ID of the authenticator to retrieve.</param>
    public NimbleBridge_Authenticator GetAuthenticatorById(string authenticatorId)
    {
        // The marshaller builds the return value directly from the native result, and no null or
        // empty check is made on the id here.
        return NimbleBridge_Identity_getAuthenticatorById(authenticatorId);
    }

    /// <summary>
    /// Retrieves the state of the identity system.
    /// </summary>
    /// <returns>The state.</returns>
    public State GetState()
    {
        // See the State enum: the cast relies on the native ordering matching the member order.
        return (State)NimbleBridge_Identity_getState();
    }

    /// <summary>
    /// Setter for whether the singular identity component will refresh OCS tokens automatically.
    /// This can save a bit of bandwidth if true, but does not perform as instantaneously.
    /// </summary>
    public void SetAutoRefreshFlag(bool enable)
    {
        // The flag lives on the native side, so GetAutoRefreshFlag reports whatever was last set
        // there, including by other instances.
        NimbleBridge_Identity_setAutoRefreshFlag(enable);
    }

    /// <summary>
    /// Getter for SetAutoRefreshFlag.
    /// </summary>
    public bool GetAutoRefreshFlag()
    {
        return NimbleBridge_Identity_getAutoRefreshFlag();
    }

    /// <summary>
    /// Retrieves a server authorization code for a specific scope in exchange for an OCS token.
    /// </summary>
    /// <param name="ocsToken">The OCS token to exchange for an authcode.</param>
    /// <param name="serverId">The server ID to retrieve an authcode for.</param>
    /// <param name="scope">The scope to retireve an authcode for.</param>
    /// <param name="callback">The callback to execute upon completion.</param>
    public void RequestServerAuthCodeForLegacyOriginToken(string ocsToken, string serverId, string scope, NimbleBridge_Authenticator.ServerAuthCodeCallback callback)
    {
        // The converter adapts the managed delegate to the helper's callback shape, and the id
        // returned by AddCallback is what the native side passes back when the auth code request
        // finishes.
        var converter = new NimbleBridge_Authenticator.ServerAuthCodeCallbackConverter(callback);
        IntPtr cbId = NimbleBridge_CallbackHelper.Get().AddCallback(converter);
        NimbleUnity_Identity_requestServerAuthCodeForLegacyOriginToken(ocsToken, serverId, scope, cbId);
    }

    /// <summary>
    /// Retrieves the PID map.
    /// </summary>
    /// <returns>The PID map.</returns>
    public Dictionary<string, string> GetPidMap()
    {
        // The native pointer is handed straight to ConvertPtrToDictionary, which does the
        // conversion.
        IntPtr strDictPtr = NimbleBridge_Identity_getPidMap();
        return MarshalUtility.ConvertPtrToDictionary(strDictPtr);
    }

    /// <summary>
    /// Dispatches on the conductor's runtime type in the order plain, generic, migration, so the
    /// first matching cast wins; a null conductor fails all three casts and reaches the exception.
    /// </summary>
    public void SetAuthenticationConductor(NimbleBridge_AuthenticationConductor conductor)
    {
        NimbleBridge_CallbackHelper helper = NimbleBridge_CallbackHelper.Get();
        
        NimbleBridge_PlainAuthenticationConductor plainConductor;
        NimbleBridge_GenericAuthenticationConductor genericConductor;
        NimbleBridge_AuthenticationDrivenMigrationConductor migrationConductor;
        if ((plainConductor = conductor as NimbleBridge_PlainAuthenticationConductor) != null)
        {
            var converter = new PlainConductorConverter(plainConductor);
            // The same converter is registered twice so the native side gets separate login and
            // logout ids; Callback later tells them apart by comparing against these ids, relying
            // on AddCallback giving a different id each time.
            IntPtr loginId = helper.AddCallback(converter);
            IntPtr logoutId = helper.AddCallback(converter);
            // Ids are stored before the native setter is called so that an incoming callback can
            // already be matched to its handler.
            converter.SetIds(loginId, logoutId);

            NimbleUnity_Identity_setAuthenticationConductor_plain(loginId, logoutId);
        }
        else if ((genericConductor = conductor as NimbleBridge_GenericAuthenticationConductor) != null)
        {
            var converter = new GenericConductorConverter(genericConductor);
            IntPtr loginId = helper.AddCallback(converter);
            IntPtr logoutId = helper.AddCallback(converter);
            converter.SetIds(loginId, logoutId);

            NimbleUnity_Identity_setAuthenticationConductor_generic(loginId, logoutId);
        }
        else if ((migrationConductor = conductor as NimbleBridge_AuthenticationDrivenMigrationConductor) != null)
        {
            var converter = new AuthenticationConductorConverter(migrationConductor);
            IntPtr loginId = helper.AddCallback(converter);
            IntPtr logoutId = helper.AddCallback(converter);
            // The migration conductor needs a third registration, for pending-migration events.
            IntPtr pendingMigrationId = helper.AddCallback(converter);
            converter.SetIds(loginId, logoutId, pendingMigrationId);

            NimbleUnity_Identity_setAuthenticationConductor_migration(loginId, logoutId, pendingMigrationId);
        }
        else
        {
            // Reached for a null conductor or any other conductor subclass; nothing is registered
            // with the native side in that case.
            throw new System.Exception("Invalid AuthenticationConductor type");
        }
    }

    /// <summary>
    /// Routes native login and logout callbacks to a plain conductor, whose handlers take no
    /// arguments.
    /// </summary>
    private class PlainConductorConverter : NimbleBridge_Callback
    {
        private NimbleBridge_PlainAuthenticationConductor m_conductor;
        private IntPtr m_loginId;
        private IntPtr m_logoutId;

        public PlainConductorConverter(NimbleBridge_PlainAuthenticationConductor conductor)
        {
            m_conductor = conductor;
        }

        public void SetIds(IntPtr loginId, IntPtr logoutId)
        {
            m_loginId = loginId;
            m_logoutId = logoutId;
        }

        /// <summary>
        /// An id that matches neither stored id runs no handler but is still reported complete; the
        /// finally block reports completion even when a handler throws, and the exception then
        /// propagates to the caller.
        /// </summary>
        public void Callback(IntPtr id)
        {
            try
            {
                if (id == m_loginId)
                {
                    m_conductor.HandleLogin();
                }
                else if (id == m_logoutId)
                {
                    m_conductor.HandleLogout();
                }
            }
            finally
            {
                // Completion is reported with a zero result pointer, since the plain handlers
                // return nothing.
                NimbleBridge_CallbackHelper.Get().NotifyCallbackComplete(id, IntPtr.Zero);
            }
        }
    }

    /// <summary>
    /// Routes login and logout callbacks to a generic conductor, handing each handler a resolver
    /// wrapped around a native handle fetched for that callback id.
    /// </summary>
    private class GenericConductorConverter : NimbleBridge_Callback
    {
        [DllImport("NimblePlugin")]
        private static extern void NimbleUnity_Identity_GenericLoginCallback_getData(IntPtr callback, out IntPtr resolver);
        [DllImport("NimblePlugin")]
        private static extern void NimbleUnity_Identity_GenericLogoutCallback_getData(IntPtr callback, out IntPtr resolver);

        private NimbleBridge_GenericAuthenticationConductor m_conductor;
        private IntPtr m_loginId;
        private IntPtr m_logoutId;

        public GenericConductorConverter(NimbleBridge_GenericAuthenticationConductor conductor)
        {
            m_conductor = conductor;
        }

        public void SetIds(IntPtr loginId, IntPtr logoutId)
        {
            m_loginId = loginId;
            m_logoutId = logoutId;
        }

        public void Callback(IntPtr id)
        {
            try
            {
                IntPtr resolver;
                if (id == m_loginId)
                {
                    // The resolver handle is fetched before the handler runs, so the conductor
                    // receives a live wrapper through which it answers the native request.
                    NimbleUnity_Identity_GenericLoginCallback_getData(id, out resolver);
                    m_conductor.HandleLogin(new NimbleBridge_GenericLoginResolver(resolver));
                }
                else if (id == m_logoutId)
                {
                    NimbleUnity_Identity_GenericLogoutCallback_getData(id, out resolver);
                    m_conductor.HandleLogout(new NimbleBridge_GenericLogoutResolver(resolver));
                }
            }
            finally
            {
                // As in the plain converter, completion is reported even if fetching the resolver
                // or running the handler throws.
                NimbleBridge_CallbackHelper.Get().NotifyCallbackComplete(id, IntPtr.Zero);
            }
        }
    }

    /// <summary>
    /// Routes login, logout and pending-migration callbacks to an authentication-driven migration
    /// conductor.
    /// </summary>
    private class AuthenticationConductorConverter : NimbleBridge_Callback
    {
        [DllImport("NimblePlugin")]
        private static extern void NimbleUnity_Identity_AuthenticationLoginCallback_getData(IntPtr callback, out IntPtr resolver);
        [DllImport("NimblePlugin")]
        private static extern void NimbleUnity_Identity_AuthenticationPendingMigrationCallback_getData(IntPtr callback, out IntPtr resolver);

        private NimbleBridge_AuthenticationDrivenMigrationConductor m_conductor;
        private IntPtr m_loginId;
        private IntPtr m_logoutId;
        /// <summary>
        /// Set with the other two ids by SetIds; a callback whose id matches none of the three runs
        /// no handler.
        /// </summary>
        private IntPtr m_pendingMigrationId;

        public AuthenticationConductorConverter(NimbleBridge_AuthenticationDrivenMigrationConductor conductor)
        {
            m_conductor = conductor;
        }

        public void SetIds(IntPtr loginId, IntPtr logoutId, IntPtr pendingMigrationId)
        {
            m_loginId = loginId;
            m_logoutId = logoutId;
            m_pendingMigrationId = pendingMigrationId;
        }

        public void Callback(IntPtr id)
        {
            try
            {
                IntPtr resolver;
                if (id == m_loginId)
                {
                    // Login and pending migration each fetch a resolver handle for the id, while
                    // logout carries no data and calls its handler with no arguments.
                    NimbleUnity_Identity_AuthenticationLoginCallback_getData(id, out resolver);
                    m_conductor.HandleLogin(new NimbleBridge_MigrationLoginResolver(resolver));
                }
                else if (id == m_logoutId)
                {
                    m_conductor.HandleLogout();
                }
                else if (id == m_pendingMigrationId)
                {
                    NimbleUnity_Identity_AuthenticationPendingMigrationCallback_getData(id, out resolver);
                    m_conductor.HandlePendingMigration(new NimbleBridge_PendingMigrationResolver(resolver));
                }
            }
            finally
            {
                // Completion is reported for every id, matched or not, once the handler returns or
                // throws.
                NimbleBridge_CallbackHelper.Get().NotifyCallbackComplete(id, IntPtr.Zero);
            }
        }
    }
}
