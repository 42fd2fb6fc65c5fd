/// <summary>
/// The result of a gear request (assign, sell), as AssignGearResponse and SellGearResponse carry
/// it. It sits outside namespace Protos because AssignGearService names it without that namespace.
/// SUCCESS is the name AssignGearService reads for RESPONSE_SUCCESS.
/// </summary>
[ProtoBuf.ProtoContract(Name=@"GearResponseCode")]
public enum GearResponseCode
{
    [ProtoBuf.ProtoEnum(Value=0, Name=@"RESPONSE_SUCCESS")]
    RESPONSE_SUCCESS = 0,
    [ProtoBuf.ProtoEnum(Value=1, Name=@"RESPONSE_CATEGORY_EXCLUSION")]
    RESPONSE_CATEGORY_EXCLUSION = 1,
    [ProtoBuf.ProtoEnum(Value=2, Name=@"RESPONSE_DUPLICATE_GEAR")]
    RESPONSE_DUPLICATE_GEAR = 2,
    [ProtoBuf.ProtoEnum(Value=3, Name=@"RESPONSE_AURAS_CANNOT_STACK")]
    RESPONSE_AURAS_CANNOT_STACK = 3,
    [ProtoBuf.ProtoEnum(Value=4, Name=@"RESPONSE_INVALID_PRESTIGE_GEAR")]
    RESPONSE_INVALID_PRESTIGE_GEAR = 4,
    [ProtoBuf.ProtoEnum(Value=0, Name=@"SUCCESS")]
    SUCCESS = RESPONSE_SUCCESS
}
