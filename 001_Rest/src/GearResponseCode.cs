/// <summary>
/// The result of a gear request (assign, sell). SUCCESS is the name AssignGearService reads for
/// RESPONSE_SUCCESS.
/// </summary>
public enum GearResponseCode
{
    RESPONSE_SUCCESS = 0,
    RESPONSE_CATEGORY_EXCLUSION = 1,
    RESPONSE_DUPLICATE_GEAR = 2,
    RESPONSE_AURAS_CANNOT_STACK = 3,
    RESPONSE_INVALID_PRESTIGE_GEAR = 4,
    SUCCESS = RESPONSE_SUCCESS
}
