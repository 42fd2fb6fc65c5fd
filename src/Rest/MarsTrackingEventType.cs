namespace REST
{
    public enum MarsTrackingEventType
    {
        EVENT_UNDEFINED = -1,

        /// <summary>
        /// Types start at 101 so they can be told apart from RIVER types; MarsModule subtracts
        /// EVENT_TYPE_OFFSET + 1 from these values to index EVENT_NAMES.
        /// </summary>
        EVENT_APPSTARTED_AFTERINSTALL = 101,
        EVENT_APPSTARTED,
        EVENT_APPRESUMED,
        EVENT_USER_REGISTERED,
        /// <summary>
        /// Each new entry needs a matching name at the same position in MarsModule.EVENT_NAMES.
        /// </summary>
        EVENT_MTXVIEW_ITEM_PURCHASED,

        /***** ADD NEW EVENTS BEFORE THIS LINE *****/
    };
}
