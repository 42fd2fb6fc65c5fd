using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protos {
	[ProtoContract(Name=@"AcceptEncoding")]
	public enum AcceptEncoding {
		[ProtoEnum(Value=0, Name=@"IDENTITY")]
		IDENTITY = 0,
	}

	[ProtoContract(Name=@"AcceptJoinRequest")]
	[global::System.Serializable]
	public class AcceptJoinRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AcceptJoinResponse")]
	[global::System.Serializable]
	public class AcceptJoinResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Achievement")]
	[global::System.Serializable]
	public class Achievement : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AchievementEvent")]
	[global::System.Serializable]
	public class AchievementEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AchievementResponse")]
	[global::System.Serializable]
	public class AchievementResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Ally")]
	[global::System.Serializable]
	public class Ally : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyChangeRequest")]
	[global::System.Serializable]
	public class AllyChangeRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyChangeResponse")]
	[global::System.Serializable]
	public class AllyChangeResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyList")]
	[global::System.Serializable]
	public class AllyList : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyListRequest")]
	[global::System.Serializable]
	public class AllyListRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyListResponse")]
	[global::System.Serializable]
	public class AllyListResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyStatus")]
	public enum AllyStatus {
		[ProtoEnum(Value=0, Name=@"ALLIED")]
		ALLIED = 0,
		[ProtoEnum(Value=1, Name=@"REQUEST_SENT")]
		REQUEST_SENT = 1,
		[ProtoEnum(Value=2, Name=@"REQUEST_RECEIVED")]
		REQUEST_RECEIVED = 2,
		[ProtoEnum(Value=3, Name=@"REQUEST_EXPIRED")]
		REQUEST_EXPIRED = 3,
	}

	[ProtoContract(Name=@"ApplyRunesRequest")]
	[global::System.Serializable]
	public class ApplyRunesRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ApplyRunesResponse")]
	[global::System.Serializable]
	public class ApplyRunesResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ArchetypeDef")]
	[global::System.Serializable]
	public class ArchetypeDef : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ArchetypeSlot")]
	[global::System.Serializable]
	public class ArchetypeSlot : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AssignGearRequest")]
	[global::System.Serializable]
	public class AssignGearRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AssignGearResponse")]
	[global::System.Serializable]
	public class AssignGearResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AttackRange")]
	[global::System.Serializable]
	public class AttackRange : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthFacebookRequest")]
	[global::System.Serializable]
	public class AuthFacebookRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthFacebookResponse")]
	[global::System.Serializable]
	public class AuthFacebookResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGameCenterRequest")]
	[global::System.Serializable]
	public class AuthGameCenterRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGameCenterResponse")]
	[global::System.Serializable]
	public class AuthGameCenterResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGoogleRequest")]
	[global::System.Serializable]
	public class AuthGoogleRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGoogleResponse")]
	[global::System.Serializable]
	public class AuthGoogleResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGuestRequest")]
	[global::System.Serializable]
	public class AuthGuestRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGuestResponse")]
	[global::System.Serializable]
	public class AuthGuestResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthLogoutRequest")]
	[global::System.Serializable]
	public class AuthLogoutRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthLogoutResponse")]
	[global::System.Serializable]
	public class AuthLogoutResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleAction")]
	[global::System.Serializable]
	public class BattleAction : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleEnvironment")]
	[global::System.Serializable]
	public class BattleEnvironment : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleHistoryRequest")]
	[global::System.Serializable]
	public class BattleHistoryRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleHistoryResponse")]
	[global::System.Serializable]
	public class BattleHistoryResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleRecord")]
	[global::System.Serializable]
	public class BattleRecord : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleReplay")]
	[global::System.Serializable]
	public class BattleReplay : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleReplayRequest")]
	[global::System.Serializable]
	public class BattleReplayRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleReplayResponse")]
	[global::System.Serializable]
	public class BattleReplayResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleRequest")]
	[global::System.Serializable]
	public class BattleRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleResponse")]
	[global::System.Serializable]
	public class BattleResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleResult")]
	[global::System.Serializable]
	public class BattleResult : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleTip")]
	[global::System.Serializable]
	public class BattleTip : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleTipLink")]
	[global::System.Serializable]
	public class BattleTipLink : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BindOption")]
	public enum BindOption {
		[ProtoEnum(Value=0, Name=@"BIND_PROMPT")]
		BIND_PROMPT = 0,
		[ProtoEnum(Value=1, Name=@"BIND_ACCEPT")]
		BIND_ACCEPT = 1,
		[ProtoEnum(Value=2, Name=@"BIND_DENY")]
		BIND_DENY = 2,
		[ProtoEnum(Value=3, Name=@"BIND_OPTION_USE_THIS_ACCOUNT")]
		BIND_OPTION_USE_THIS_ACCOUNT = 3,
		[ProtoEnum(Value=4, Name=@"BIND_OPTION_CREATE_NEW_ACCOUNT")]
		BIND_OPTION_CREATE_NEW_ACCOUNT = 4,
	}

	[ProtoContract(Name=@"BulletPoint")]
	[global::System.Serializable]
	public class BulletPoint : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuyPrestigeSlotRequest")]
	[global::System.Serializable]
	public class BuyPrestigeSlotRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuyPrestigeSlotResponse")]
	[global::System.Serializable]
	public class BuyPrestigeSlotResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuySquadPrestigeRuneRequest")]
	[global::System.Serializable]
	public class BuySquadPrestigeRuneRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuySquadPrestigeRuneResponse")]
	[global::System.Serializable]
	public class BuySquadPrestigeRuneResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuySquadSlotRequest")]
	[global::System.Serializable]
	public class BuySquadSlotRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuySquadSlotResponse")]
	[global::System.Serializable]
	public class BuySquadSlotResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ChangeSettingsRequest")]
	[global::System.Serializable]
	public class ChangeSettingsRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ChangeSettingsResponse")]
	[global::System.Serializable]
	public class ChangeSettingsResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Claim")]
	[global::System.Serializable]
	public class Claim : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimAchievementRequest")]
	[global::System.Serializable]
	public class ClaimAchievementRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimAllyCodeIncentiveRequest")]
	[global::System.Serializable]
	public class ClaimAllyCodeIncentiveRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimAllyCodeIncentiveResponse")]
	[global::System.Serializable]
	public class ClaimAllyCodeIncentiveResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimAllyGiftRequest")]
	[global::System.Serializable]
	public class ClaimAllyGiftRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimAllyGiftResponse")]
	[global::System.Serializable]
	public class ClaimAllyGiftResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimDelayedPurchaseRequest")]
	[global::System.Serializable]
	public class ClaimDelayedPurchaseRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimDelayedPurchaseResponse")]
	[global::System.Serializable]
	public class ClaimDelayedPurchaseResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimFacebookLinkIncentiveRequest")]
	[global::System.Serializable]
	public class ClaimFacebookLinkIncentiveRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimFacebookLinkIncentiveResponse")]
	[global::System.Serializable]
	public class ClaimFacebookLinkIncentiveResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimGameEventRewardRequest")]
	[global::System.Serializable]
	public class ClaimGameEventRewardRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimGameEventRewardResponse")]
	[global::System.Serializable]
	public class ClaimGameEventRewardResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimGuildEventRewardRequest")]
	[global::System.Serializable]
	public class ClaimGuildEventRewardRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimGuildEventRewardResponse")]
	[global::System.Serializable]
	public class ClaimGuildEventRewardResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimProvingGroundsRewardRequest")]
	[global::System.Serializable]
	public class ClaimProvingGroundsRewardRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimProvingGroundsRewardResponse")]
	[global::System.Serializable]
	public class ClaimProvingGroundsRewardResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimRequest")]
	[global::System.Serializable]
	public class ClaimRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimResponse")]
	[global::System.Serializable]
	public class ClaimResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClientLog")]
	[global::System.Serializable]
	public class ClientLog : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClientLogRequest")]
	[global::System.Serializable]
	public class ClientLogRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClientLogResponse")]
	[global::System.Serializable]
	public class ClientLogResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClientSpecs")]
	[global::System.Serializable]
	public class ClientSpecs : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConfigEntry")]
	[global::System.Serializable]
	public class ConfigEntry : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConnectedPlatforms")]
	[global::System.Serializable]
	public class ConnectedPlatforms : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConsumeProgressionLevel")]
	[global::System.Serializable]
	public class ConsumeProgressionLevel : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConsumeProgressionTable")]
	[global::System.Serializable]
	public class ConsumeProgressionTable : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConsumeProgressionUnlocks")]
	[global::System.Serializable]
	public class ConsumeProgressionUnlocks : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConsumeUnitsRequest")]
	[global::System.Serializable]
	public class ConsumeUnitsRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConsumeUnitsResponse")]
	[global::System.Serializable]
	public class ConsumeUnitsResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ContentEncoding")]
	public enum ContentEncoding {
		[ProtoEnum(Value=0, Name=@"UNENCODED")]
		UNENCODED = 0,
		[ProtoEnum(Value=1, Name=@"GZIP_CONTENT_ENCODING")]
		GZIP_CONTENT_ENCODING = 1,
	}

	[ProtoContract(Name=@"CraftRunesRequest")]
	[global::System.Serializable]
	public class CraftRunesRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"CraftRunesResponse")]
	[global::System.Serializable]
	public class CraftRunesResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"CreateGuildRequest")]
	[global::System.Serializable]
	public class CreateGuildRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"CreateGuildResponse")]
	[global::System.Serializable]
	public class CreateGuildResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Difficulty")]
	public enum Difficulty {
		[ProtoEnum(Value=0, Name=@"EASY")]
		EASY = 0,
		[ProtoEnum(Value=1, Name=@"MEDIUM")]
		MEDIUM = 1,
		[ProtoEnum(Value=2, Name=@"HARD")]
		HARD = 2,
	}

	[ProtoContract(Name=@"DisplayItemType")]
	public enum DisplayItemType {
		[ProtoEnum(Value=0, Name=@"DISPLAY_UNIT")]
		DISPLAY_UNIT = 0,
		[ProtoEnum(Value=1, Name=@"DISPLAY_RUNE")]
		DISPLAY_RUNE = 1,
		[ProtoEnum(Value=2, Name=@"DISPLAY_GEAR")]
		DISPLAY_GEAR = 2,
		[ProtoEnum(Value=3, Name=@"DISPLAY_CURRENCY")]
		DISPLAY_CURRENCY = 3,
	}

	[ProtoContract(Name=@"DynamicMessage")]
	[global::System.Serializable]
	public class DynamicMessage : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"EnrollRequest")]
	[global::System.Serializable]
	public class EnrollRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"EnrollResponse")]
	[global::System.Serializable]
	public class EnrollResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"EventPlayer")]
	[global::System.Serializable]
	public class EventPlayer : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"EvoUpgradeUnitRequest")]
	[global::System.Serializable]
	public class EvoUpgradeUnitRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"EvoUpgradeUnitResponse")]
	[global::System.Serializable]
	public class EvoUpgradeUnitResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FacebookAllyRequest")]
	[global::System.Serializable]
	public class FacebookAllyRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FacebookAllyResponse")]
	[global::System.Serializable]
	public class FacebookAllyResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FailedStoreTransactionEvent")]
	[global::System.Serializable]
	public class FailedStoreTransactionEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Filter")]
	[global::System.Serializable]
	public class Filter : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FinalizeFacebookAlliancesRequest")]
	[global::System.Serializable]
	public class FinalizeFacebookAlliancesRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FinalizeFacebookAlliancesResponse")]
	[global::System.Serializable]
	public class FinalizeFacebookAlliancesResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FlushSwrveCacheRequest")]
	[global::System.Serializable]
	public class FlushSwrveCacheRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FlushSwrveCacheResponse")]
	[global::System.Serializable]
	public class FlushSwrveCacheResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifyData")]
	[global::System.Serializable]
	public class FortifyData : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifyDataRarity")]
	[global::System.Serializable]
	public class FortifyDataRarity : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifySlot")]
	[global::System.Serializable]
	public class FortifySlot : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifySlotInput")]
	[global::System.Serializable]
	public class FortifySlotInput : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifyUnitRequest")]
	[global::System.Serializable]
	public class FortifyUnitRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifyUnitResponse")]
	[global::System.Serializable]
	public class FortifyUnitResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Gallery")]
	[global::System.Serializable]
	public class Gallery : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GalleryEntry")]
	[global::System.Serializable]
	public class GalleryEntry : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameChanger")]
	[global::System.Serializable]
	public class GameChanger : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameChangerEffect")]
	[global::System.Serializable]
	public class GameChangerEffect : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameDataRequest")]
	[global::System.Serializable]
	public class GameDataRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameDataResponse")]
	[global::System.Serializable]
	public class GameDataResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameEventRequest")]
	[global::System.Serializable]
	public class GameEventRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameEventResponse")]
	[global::System.Serializable]
	public class GameEventResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Gear")]
	[global::System.Serializable]
	public class Gear : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetGuildByNameRequest")]
	[global::System.Serializable]
	public class GetGuildByNameRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetGuildSearchResponse")]
	[global::System.Serializable]
	public class GetGuildSearchResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetKeysCheatRequest")]
	[global::System.Serializable]
	public class GetKeysCheatRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetKeysCheatResponse")]
	[global::System.Serializable]
	public class GetKeysCheatResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetRecommendedGuildsRequest")]
	[global::System.Serializable]
	public class GetRecommendedGuildsRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetRosterRequest")]
	[global::System.Serializable]
	public class GetRosterRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetRosterResponse")]
	[global::System.Serializable]
	public class GetRosterResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetRunesRequest")]
	[global::System.Serializable]
	public class GetRunesRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetRunesResponse")]
	[global::System.Serializable]
	public class GetRunesResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetVouchersCheatRequest")]
	[global::System.Serializable]
	public class GetVouchersCheatRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetVouchersCheatResponse")]
	[global::System.Serializable]
	public class GetVouchersCheatResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Gift")]
	[global::System.Serializable]
	public class Gift : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuaranteeMessage")]
	[global::System.Serializable]
	public class GuaranteeMessage : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildData")]
	[global::System.Serializable]
	public class GuildData : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildEventMessage")]
	[global::System.Serializable]
	public class GuildEventMessage : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildEventMessageParam")]
	[global::System.Serializable]
	public class GuildEventMessageParam : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildIcon")]
	[global::System.Serializable]
	public class GuildIcon : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildInfoRequest")]
	[global::System.Serializable]
	public class GuildInfoRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildInfoResponse")]
	[global::System.Serializable]
	public class GuildInfoResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildMember")]
	[global::System.Serializable]
	public class GuildMember : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildMessagesRequest")]
	[global::System.Serializable]
	public class GuildMessagesRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildMessagesResponse")]
	[global::System.Serializable]
	public class GuildMessagesResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildPendingJoinRequest")]
	[global::System.Serializable]
	public class GuildPendingJoinRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildPlayerChat")]
	[global::System.Serializable]
	public class GuildPlayerChat : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildRank")]
	public enum GuildRank {
		[ProtoEnum(Value=0, Name=@"GR_MEMBER")]
		GR_MEMBER = 0,
		[ProtoEnum(Value=1, Name=@"GR_OFFICER")]
		GR_OFFICER = 1,
		[ProtoEnum(Value=2, Name=@"GR_LEADER")]
		GR_LEADER = 2,
	}

	[ProtoContract(Name=@"GuildResponseCode")]
	public enum GuildResponseCode {
		[ProtoEnum(Value=0, Name=@"SUCCESS")]
		SUCCESS = 0,
		[ProtoEnum(Value=1, Name=@"OK")]
		OK = 1,
		[ProtoEnum(Value=2, Name=@"GUILDRESPONSE_SUCCESS")]
		GUILDRESPONSE_SUCCESS = 2,
		[ProtoEnum(Value=3, Name=@"G_SUCCESS")]
		G_SUCCESS = 3,
	}

	[ProtoContract(Name=@"GuildStatus")]
	public enum GuildStatus {
		[ProtoEnum(Value=0, Name=@"GS_OPEN")]
		GS_OPEN = 0,
		[ProtoEnum(Value=1, Name=@"GS_APPLICATION_ONLY")]
		GS_APPLICATION_ONLY = 1,
		[ProtoEnum(Value=2, Name=@"GS_CLOSED")]
		GS_CLOSED = 2,
	}

	[ProtoContract(Name=@"HelpRequest")]
	[global::System.Serializable]
	public class HelpRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"HelpResponse")]
	[global::System.Serializable]
	public class HelpResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"HighlightColor")]
	[global::System.Serializable]
	public class HighlightColor : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"IncreaseSquadLevelRequest")]
	[global::System.Serializable]
	public class IncreaseSquadLevelRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Initiative")]
	public enum Initiative {
		[ProtoEnum(Value=0, Name=@"FAST")]
		FAST = 0,
		[ProtoEnum(Value=1, Name=@"MEDIUM")]
		MEDIUM = 1,
		[ProtoEnum(Value=2, Name=@"SLOW")]
		SLOW = 2,
	}

	[ProtoContract(Name=@"InterstitialAnnouncementContent")]
	[global::System.Serializable]
	public class InterstitialAnnouncementContent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialLinkTyped")]
	[global::System.Serializable]
	public class InterstitialLinkTyped : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialMessage")]
	[global::System.Serializable]
	public class InterstitialMessage : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialMessageEntry")]
	[global::System.Serializable]
	public class InterstitialMessageEntry : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialMessageRequest")]
	[global::System.Serializable]
	public class InterstitialMessageRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialMessageResponse")]
	[global::System.Serializable]
	public class InterstitialMessageResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialParam")]
	[global::System.Serializable]
	public class InterstitialParam : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialParamKeyTyped")]
	[global::System.Serializable]
	public class InterstitialParamKeyTyped : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InventoryDelta")]
	[global::System.Serializable]
	public class InventoryDelta : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InventoryItem")]
	[global::System.Serializable]
	public class InventoryItem : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Key")]
	[global::System.Serializable]
	public class Key : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Leaderboard")]
	[global::System.Serializable]
	public class Leaderboard : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LeaderboardPlayer")]
	[global::System.Serializable]
	public class LeaderboardPlayer : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LeaderboardRequest")]
	[global::System.Serializable]
	public class LeaderboardRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LeaderboardResponse")]
	[global::System.Serializable]
	public class LeaderboardResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LeaveGuildRequest")]
	[global::System.Serializable]
	public class LeaveGuildRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LeaveGuildResponse")]
	[global::System.Serializable]
	public class LeaveGuildResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LinkFacebookRequest")]
	[global::System.Serializable]
	public class LinkFacebookRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LinkFacebookResponse")]
	[global::System.Serializable]
	public class LinkFacebookResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LoadingScreen")]
	[global::System.Serializable]
	public class LoadingScreen : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LocalizationBundleRequest")]
	[global::System.Serializable]
	public class LocalizationBundleRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LocalizationBundleResponse")]
	[global::System.Serializable]
	public class LocalizationBundleResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LossOffer")]
	[global::System.Serializable]
	public class LossOffer : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MapStatus")]
	[global::System.Serializable]
	public class MapStatus : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MatchMakingRequest")]
	[global::System.Serializable]
	public class MatchMakingRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MatchMakingResponse")]
	[global::System.Serializable]
	public class MatchMakingResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MatchedPlayer")]
	[global::System.Serializable]
	public class MatchedPlayer : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MetadataRequest")]
	[global::System.Serializable]
	public class MetadataRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MetadataResponse")]
	[global::System.Serializable]
	public class MetadataResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"NexusMapEvent")]
	[global::System.Serializable]
	public class NexusMapEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"NexusMapStatus")]
	[global::System.Serializable]
	public class NexusMapStatus : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"NexusNodeStatus")]
	[global::System.Serializable]
	public class NexusNodeStatus : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Node")]
	[global::System.Serializable]
	public class Node : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"NodePosition")]
	[global::System.Serializable]
	public class NodePosition : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ObservedGuildInfo")]
	[global::System.Serializable]
	public class ObservedGuildInfo : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Offer")]
	[global::System.Serializable]
	public class Offer : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Outcome")]
	public enum Outcome {
		[ProtoEnum(Value=0, Name=@"WIN")]
		WIN = 0,
		[ProtoEnum(Value=1, Name=@"LOSE")]
		LOSE = 1,
		[ProtoEnum(Value=2, Name=@"VICTORY")]
		VICTORY = 2,
		[ProtoEnum(Value=3, Name=@"DEFEAT")]
		DEFEAT = 3,
	}

	[ProtoContract(Name=@"OutcomeReason")]
	public enum OutcomeReason {
		[ProtoEnum(Value=0, Name=@"NORMAL")]
		NORMAL = 0,
	}

	[ProtoContract(Name=@"PVEAward")]
	[global::System.Serializable]
	public class PVEAward : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVESquadRequest")]
	[global::System.Serializable]
	public class PVESquadRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVESquadResponse")]
	[global::System.Serializable]
	public class PVESquadResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVEStatus")]
	[global::System.Serializable]
	public class PVEStatus : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVEStatusRequest")]
	[global::System.Serializable]
	public class PVEStatusRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVEStatusResponse")]
	[global::System.Serializable]
	public class PVEStatusResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVPEvent")]
	[global::System.Serializable]
	public class PVPEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVPEventAward")]
	[global::System.Serializable]
	public class PVPEventAward : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PayToContinueRequest")]
	[global::System.Serializable]
	public class PayToContinueRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PayToContinueResponse")]
	[global::System.Serializable]
	public class PayToContinueResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PingRequest")]
	[global::System.Serializable]
	public class PingRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PingResponse")]
	[global::System.Serializable]
	public class PingResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerAttackedEvent")]
	[global::System.Serializable]
	public class PlayerAttackedEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerBuyInEvent")]
	[global::System.Serializable]
	public class PlayerBuyInEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerConsumedUnitsEvent")]
	[global::System.Serializable]
	public class PlayerConsumedUnitsEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerCurrencyGivenEvent")]
	[global::System.Serializable]
	public class PlayerCurrencyGivenEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerDetailChangedEvent")]
	[global::System.Serializable]
	public class PlayerDetailChangedEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerFortifiedUnitEvent")]
	[global::System.Serializable]
	public class PlayerFortifiedUnitEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerGameEvent")]
	[global::System.Serializable]
	public class PlayerGameEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerLevelUpRequest")]
	[global::System.Serializable]
	public class PlayerLevelUpRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerLevelUpResponse")]
	[global::System.Serializable]
	public class PlayerLevelUpResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerPurchaseEvent")]
	[global::System.Serializable]
	public class PlayerPurchaseEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerRequest")]
	[global::System.Serializable]
	public class PlayerRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerResponse")]
	[global::System.Serializable]
	public class PlayerResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerRewardedEvent")]
	[global::System.Serializable]
	public class PlayerRewardedEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerSessionEndEvent")]
	[global::System.Serializable]
	public class PlayerSessionEndEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerSessionStartEvent")]
	[global::System.Serializable]
	public class PlayerSessionStartEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerUpdateRequest")]
	[global::System.Serializable]
	public class PlayerUpdateRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerUpdateResponse")]
	[global::System.Serializable]
	public class PlayerUpdateResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlaynomicsRewardRequest")]
	[global::System.Serializable]
	public class PlaynomicsRewardRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlaynomicsRewardResponse")]
	[global::System.Serializable]
	public class PlaynomicsRewardResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PrestigeSlotCode")]
	public enum PrestigeSlotCode {
		[ProtoEnum(Value=0, Name=@"PRESTIGE_SLOT_SUCCESS")]
		PRESTIGE_SLOT_SUCCESS = 0,
		[ProtoEnum(Value=1, Name=@"PRESTIGE_SLOT_NOT_ENOUGH_FUNDS")]
		PRESTIGE_SLOT_NOT_ENOUGH_FUNDS = 1,
		[ProtoEnum(Value=2, Name=@"SUCCESS")]
		SUCCESS = 2,
		[ProtoEnum(Value=3, Name=@"PRESTIGE_SUCCESS")]
		PRESTIGE_SUCCESS = 3,
		[ProtoEnum(Value=4, Name=@"PRESTIGE_INSUFFICIENT_GEMS")]
		PRESTIGE_INSUFFICIENT_GEMS = 4,
	}

	[ProtoContract(Name=@"ProvingGroundsEvent")]
	[global::System.Serializable]
	public class ProvingGroundsEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PurchaseEvent")]
	[global::System.Serializable]
	public class PurchaseEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PurchasedItem")]
	[global::System.Serializable]
	public class PurchasedItem : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PurgeRosterRequest")]
	[global::System.Serializable]
	public class PurgeRosterRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PurgeRosterResponse")]
	[global::System.Serializable]
	public class PurgeRosterResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PveMap")]
	[global::System.Serializable]
	public class PveMap : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Rank")]
	[global::System.Serializable]
	public class Rank : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RankChangeRequest")]
	[global::System.Serializable]
	public class RankChangeRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RankChangeResponse")]
	[global::System.Serializable]
	public class RankChangeResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Rarity")]
	public enum Rarity {
		[ProtoEnum(Value=0, Name=@"NORMAL")]
		NORMAL = 0,
		[ProtoEnum(Value=1, Name=@"EPIC")]
		EPIC = 1,
		[ProtoEnum(Value=2, Name=@"LEGENDARY")]
		LEGENDARY = 2,
	}

	[ProtoContract(Name=@"RawAssetManifest")]
	[global::System.Serializable]
	public class RawAssetManifest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RawAssetManifestRecord")]
	[global::System.Serializable]
	public class RawAssetManifestRecord : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RefreshTransactionRequest")]
	[global::System.Serializable]
	public class RefreshTransactionRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RefreshTransactionResponse")]
	[global::System.Serializable]
	public class RefreshTransactionResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RemovePlayerRequest")]
	[global::System.Serializable]
	public class RemovePlayerRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RemovePlayerResponse")]
	[global::System.Serializable]
	public class RemovePlayerResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RequestEnvelope")]
	[global::System.Serializable]
	public class RequestEnvelope : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ResetMapProgressRequest")]
	[global::System.Serializable]
	public class ResetMapProgressRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ResetMapProgressResponse")]
	[global::System.Serializable]
	public class ResetMapProgressResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ResetPurchaseCounterRequest")]
	[global::System.Serializable]
	public class ResetPurchaseCounterRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ResetPurchaseCounterResponse")]
	[global::System.Serializable]
	public class ResetPurchaseCounterResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ResponseCode")]
	public enum ResponseCode {
		[ProtoEnum(Value=0, Name=@"OK")]
		OK = 0,
		[ProtoEnum(Value=1, Name=@"ERROR")]
		ERROR = 1,
	}

	[ProtoContract(Name=@"ResponseEnvelope")]
	[global::System.Serializable]
	public class ResponseEnvelope : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RewardReason")]
	public enum RewardReason {
		[ProtoEnum(Value=0, Name=@"BATTLE_AWARD")]
		BATTLE_AWARD = 0,
	}

	[ProtoContract(Name=@"RewardTransactionEvent")]
	[global::System.Serializable]
	public class RewardTransactionEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RewardedItem")]
	[global::System.Serializable]
	public class RewardedItem : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Rune")]
	[global::System.Serializable]
	public class Rune : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RuneCraftingMode")]
	public enum RuneCraftingMode {
		[ProtoEnum(Value=0, Name=@"SINGLE")]
		SINGLE = 0,
		[ProtoEnum(Value=1, Name=@"ALL_OF_TYPE")]
		ALL_OF_TYPE = 1,
		[ProtoEnum(Value=2, Name=@"ALL_OF_RARITY")]
		ALL_OF_RARITY = 2,
	}

	[ProtoContract(Name=@"RuneCraftingResponseCode")]
	public enum RuneCraftingResponseCode {
		[ProtoEnum(Value=0, Name=@"SUCCESS")]
		SUCCESS = 0,
	}

	[ProtoContract(Name=@"RuneDef")]
	[global::System.Serializable]
	public class RuneDef : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"SendAllyGiftRequest")]
	[global::System.Serializable]
	public class SendAllyGiftRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"SendAllyGiftResponse")]
	[global::System.Serializable]
	public class SendAllyGiftResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ShareType")]
	public enum ShareType {
		[ProtoEnum(Value=0, Name=@"NULL")]
		NULL = 0,
		[ProtoEnum(Value=9, Name=@"NONE")]
		NONE = 9,
		[ProtoEnum(Value=1, Name=@"SHARE_EMAIL")]
		SHARE_EMAIL = 1,
		[ProtoEnum(Value=2, Name=@"SHARE_FACEBOOK")]
		SHARE_FACEBOOK = 2,
		[ProtoEnum(Value=3, Name=@"SHARE_TEXT_MESSAGE")]
		SHARE_TEXT_MESSAGE = 3,
		[ProtoEnum(Value=4, Name=@"SHARE_TYPE_EMAIL")]
		SHARE_TYPE_EMAIL = 4,
		[ProtoEnum(Value=5, Name=@"SHARE_TYPE_TEXT")]
		SHARE_TYPE_TEXT = 5,
		[ProtoEnum(Value=6, Name=@"SHARE_UNKNOWN")]
		SHARE_UNKNOWN = 6,
		[ProtoEnum(Value=7, Name=@"E_MAIL")]
		E_MAIL = 7,
		[ProtoEnum(Value=8, Name=@"TEXT")]
		TEXT = 8,
	}

	[ProtoContract(Name=@"SquadCell")]
	[global::System.Serializable]
	public class SquadCell : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"StatusAilments")]
	public enum StatusAilments {
		[ProtoEnum(Value=0, Name=@"STUNNED")]
		STUNNED = 0,
		[ProtoEnum(Value=1, Name=@"POISONED")]
		POISONED = 1,
		[ProtoEnum(Value=2, Name=@"BURNING")]
		BURNING = 2,
		[ProtoEnum(Value=3, Name=@"UNSTUNNED")]
		UNSTUNNED = 3,
		[ProtoEnum(Value=4, Name=@"UNPOISONED")]
		UNPOISONED = 4,
		[ProtoEnum(Value=5, Name=@"UNBURNING")]
		UNBURNING = 5,
	}

	[ProtoContract(Name=@"StorePlatform")]
	public enum StorePlatform {
		[ProtoEnum(Value=0, Name=@"DEV")]
		DEV = 0,
	}

	[ProtoContract(Name=@"StoreReceipt")]
	[global::System.Serializable]
	public class StoreReceipt : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"StoreReceiptQueue")]
	[global::System.Serializable]
	public class StoreReceiptQueue : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"TelemetryEventType")]
	public enum TelemetryEventType {
		[ProtoEnum(Value=0, Name=@"EVENT_TYPE_UI")]
		EVENT_TYPE_UI = 0,
	}

	[ProtoContract(Name=@"UnitDef")]
	[global::System.Serializable]
	public class UnitDef : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UnitEquippedRune")]
	[global::System.Serializable]
	public class UnitEquippedRune : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UnlockFullCodexRequest")]
	[global::System.Serializable]
	public class UnlockFullCodexRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UnlockFullCodexResponse")]
	[global::System.Serializable]
	public class UnlockFullCodexResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UnlockNexusEventRequest")]
	[global::System.Serializable]
	public class UnlockNexusEventRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UnlockNexusEventResponse")]
	[global::System.Serializable]
	public class UnlockNexusEventResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UpdateFtueStateRequest")]
	[global::System.Serializable]
	public class UpdateFtueStateRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UpdateFtueStateResponse")]
	[global::System.Serializable]
	public class UpdateFtueStateResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UpdateSquadRequest")]
	[global::System.Serializable]
	public class UpdateSquadRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UpdateSquadResponse")]
	[global::System.Serializable]
	public class UpdateSquadResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Voucher")]
	[global::System.Serializable]
	public class Voucher : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"XpTable")]
	[global::System.Serializable]
	public class XpTable : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"XpTableRow")]
	[global::System.Serializable]
	public class XpTableRow : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
