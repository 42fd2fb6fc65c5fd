using UnityEngine;

/// <summary> 
/// This Class defines a bunch of global top level enums and Classes used throughout the code base
/// </summary>

public enum PremiumStoreState
    {
        /// <summary>
        /// NO_OP is zero, the default value of an unassigned state.
        /// </summary>
        NO_OP = 0,
        BEGINNING_TRANSACTION,
        WAITING_ON_NATIVE_STORE,
        ERROR_DIALOG,
        WAITING_ON_GAME_SERVER,
    }
