/*
 * Turns the server's interstitial message list into InterstitialMessageDO entries in the domain,
 * filtering, normalising and capping them along the way, and then raises the static OnUpdateDomain
 * event. The RPC path (Call, Start, Succeeded) feeds the response's messages into the public
 * UpdateDomain overload, which callers can also invoke directly with a list they build themselves.
 * Each message passes through a time-window check, conversion, claim resolution against key and
 * voucher definitions, interstitial-type assignment, a newsfeed cap and a final featured-item
 * pass. Failure, retry and completion use the same start, retry and reset cycle as the other
 * services here.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Protos;
using Object = UnityEngine.Object;

public class InterstitialMessageService
	: Service
{	
	//Default keys
	private const string defaultFeaturedHeaderKey = "FEATURED_INTERSTITIAL_HEADER";
	private const string defaultSingleDealKey = "";

	/// <summary>
	/// Every message gets this bulk-deal key, while HeaderKey and SingleDealKey start out empty.
	/// </summary>
	private const string defaultBulkDealKey = "FEATURED_INTERSTITIAL_BEST_DEAL";
	
	
	//Service data
	private ServiceActions actions;
	private Protos.InterstitialMessageRequest originalRequest;
	
	private PlayerRpc.InterstitialMessageResponseTask requestTask;
	private int retryCount; //don't initialize, defaults to 0 anyways, otherwise its 0 both places - in constructor and in desclaration

	//Mock overrides
	private Action<Protos.InterstitialMessageRequest,Protos.InterstitialMessageResponse,byte[]> updateDomainHook
		= (a, b, e) => {return;};
	public delegate bool ReturnsBoolDelegate();
	private ReturnsBoolDelegate useServerHook = () => true;
	
	//Update Domain Events
	public static event Action OnUpdateDomain;
	
	public InterstitialMessageService()
	{
		updateDomainHook = UpdateDomain;
	}
	
	//Service update
	private void UpdateDomain (Protos.InterstitialMessageRequest request, Protos.InterstitialMessageResponse response, byte[] resultBytes)
	{
		UpdateDomain(response.Messages);
	}
	
	//This allows us to set messages manually
	public void UpdateDomain(List<Protos.InterstitialMessage> interstitialMessages)
	{
		// The list is cleared up front, so the result reflects only this input, and messages
		// skipped below simply do not appear.
		_domain.InterstitialMessages.InterstitialMessages.Clear ();

		// The cap is read once per update from config and applies only to newsfeed messages.
		int maxNumberAllowed = _config.GetMaxNumberOfInterstitialsShown();
		int countNumberAllowed = 0;

		bool featuredFound = false;
		foreach (Protos.InterstitialMessage message in interstitialMessages)
		{
			// Zero means no bound. A message with HiddenUntil 100 is skipped at time 50 and shown
			// from time 100 on; one with HiddenAfter 100 is shown at 99 and hidden from 100 on.
			if (((message.HiddenUntil != 0) && (message.HiddenUntil > _domain.DeviceInfo.ServerAdjustedCurrentTime)) ||
			    ((message.HiddenAfter != 0) && (_domain.DeviceInfo.ServerAdjustedCurrentTime >= message.HiddenAfter)))
			{
				continue;
			}

			// An unparseable Link falls back to MAIN_SCREEN, which later decides the default
			// interstitial type.
			InterstitialMessageDO domainObject = new InterstitialMessageDO()
			{
				Id = message.Id,
				Link = EnumUtil.Parse(message.Link, InterstitialLink.MAIN_SCREEN),
				URLLink = message.UrlLink,
				MessageKey = message.MessageKey,
				TitleKey = message.TitleKey,
				SubtitleKey = message.SubtitleKey,
				MaxViewCount = message.MaxViewCount,
				ExpireTime = message.ExpireTime,
				SummaryKey = message.SummaryKey,
				SummaryThumb = message.SummaryThumb,
				LoadingScreenTextKey = message.LoadingScreenTextKey,
				LoadingScreenSubtextKey = message.LoadingScreenSubtextKey,
				LoadingScreenWeight = message.LoadingScreenWeight,
				PackID = message.PackId,
				BulkPackID = message.BulkPackId,	
				StartTime = message.StartTime,
				MessageType = message.MessageType, // had to add this to setup the ally code message display manually
				Featured = message.Featured,

				// Set these to empty values if not using them and
				// veterans featured item will adopt them.
				HeaderKey = String.Empty,
				SingleDealKey = String.Empty,
				BulkDealKey = defaultBulkDealKey,
				
				AnnouncementFooterText = message.AnnouncementFooterText,
				AnnouncementButtonText = message.AnnouncementButtonText,

				HiddenUntil = message.HiddenUntil,
				HiddenAfter = message.HiddenAfter
			};

			// news feed messages don't always have a subtitle (the news item text)
			// if this happens we use summary key instead
			if(String.IsNullOrEmpty(domainObject.SubtitleKey) && !String.IsNullOrEmpty(domainObject.SummaryKey))
			{
				// For example, a news item with an empty SubtitleKey and a SummaryKey set shows
				// its summary as the subtitle; if both are empty, nothing changes.
				domainObject.SubtitleKey = domainObject.SummaryKey;
			}
			
			foreach (string textureKey in message.TextureKey)
			{
				domainObject.TextureKeys.Add (textureKey);
			}

			foreach (string dataElem in message.Data)
			{
				domainObject.Data.Add (dataElem);
			}
			
			foreach (Protos.GuaranteeMessage guaranteeMessage in message.GuaranteeMessage)
			{
				GuaranteeDO guarantee = new GuaranteeDO()
				{
					IconKey = guaranteeMessage.IconKey,
					IconDescriptionKey = guaranteeMessage.IconDescriptionKey
				};

				domainObject.Guarantees.Add(guarantee);
			}
			
			// Each claim overwrites ClaimItem, so only the last claim of a message is kept; key
			// and voucher claims replace the item type with the definition's inventory id and the
			// thumbnail with its large icon.
			foreach (Protos.Claim claim in message.Claim)
			{
				ClaimDO claimObj = new ClaimDO();
				claimObj.Quantity = claim.Quantity;
				claimObj.Claimed = claim.Claimed;
				claimObj.Param = claim.Param;
				claimObj.ItemType = claim.Type;
				
				// A key claim with no param or an unknown param keeps its raw type and the server
				// thumbnail, and only logs an error.
				if(claim.Type == (int)ClaimDO.ClaimType.Key)
				{
					if(!string.IsNullOrEmpty(claim.Param))
					{
						NexusKeyDefinitionDO keyDefinition = _domain.NexusKeyDefinitions.GetKeyDefinition(claim.Param);
						if (keyDefinition != null)
						{
							claimObj.ItemType = keyDefinition.InventoryId;
							domainObject.SummaryThumb = keyDefinition.LargeIcon;
						}
						else
						{
							this.LogError(String.Format("Newsfeed claim is using an invalid param. Type {0}. Param {1}",
								claim.Type, claim.Param));
						}
					}
					else
					{
						this.LogError(String.Format("Newsfeed claim was missing param when the type required one. Type {0}.",
							claim.Type));
					}
				}
				else if(claim.Type == (int)ClaimDO.ClaimType.Voucher)
				{
					if(!string.IsNullOrEmpty(claim.Param))
					{
						PackVoucherDefinitionDO voucherDefinition = _domain.PackVoucherDefinitions.GetVoucherDefinition(claim.Param);
						if (voucherDefinition != null)
						{
							claimObj.ItemType = voucherDefinition.InventoryId;
							domainObject.SummaryThumb = voucherDefinition.LargeIcon;
						}
						else
						{
							this.LogError(String.Format("Newsfeed claim is using an invalid param. Type {0}. Param {1}",
								claim.Type, claim.Param));
						}
					}
					else
					{
						this.LogError(String.Format("Newsfeed claim was missing param when the type required one. Type {0}.",
							claim.Type));
					}
				}
				else if(!Enum.IsDefined(typeof(CurrencyEnum), claim.Type))
				{
					this.LogError(string.Format("Unknown Newsfeed Claim award type. Type {0}.", 
						claim.Type));
				}
				domainObject.ClaimItem = claimObj;
			}

			// if there is a claim item and it's claimed, skip it
			if(domainObject.ClaimItem != null && domainObject.ClaimItem.Claimed)
			{
				continue;
			}
			
			foreach (Protos.InterstitialParam param in message.Param)
			{
				// Keys are written through the indexer, so a repeated key keeps its last value and
				// all unrecognised keys share the UNKNOWN slot.
				domainObject.Params[EnumUtil.Parse(param.Key, InterstitialParamKey.UNKNOWN)] = param.Value;
			}

			// With no explicit types, the type comes from the message type or, failing that, from
			// the link; because an unparseable link became MAIN_SCREEN, such a message ends up as
			// CHALLENGE rather than DEFAULT.
			if (message.InterstitialType.Count == 0)
			{
				if (message.MessageType == InterstitialMessageDO.ALLY_CODE_MESSAGE_TYPE)
				{
					domainObject.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.ALLY_CODE);
				}
				else
				{
					switch (domainObject.Link)
					{
						case InterstitialLink.GEM_STORE:
							this.LogWarning("Message ID " + message.Id + " was not setup with an interstitial-type, assigning behavior of GEM_PROMO");
							domainObject.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.GEM_PROMO);
							break;
					
						case InterstitialLink.UNIT_STORE:
							this.LogWarning("Message ID " + message.Id + " was not setup with an interstitial-type, assigning behavior of PACK_PROMO");
							domainObject.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.PACK_PROMO);
							break;
					
						case InterstitialLink.PVE_MAP_SCREEN:
							this.LogWarning("Message ID " + message.Id + " was not setup with an interstitial-type, assigning behavior of CHALLENGE");
							domainObject.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.CHALLENGE);
							break;
					
						case InterstitialLink.PVP_EVENT_SCREEN:
							this.LogWarning("Message ID " + message.Id + " was not setup with an interstitial-type, assigning behavior of PVP_EVENT");
							domainObject.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.PVP_EVENT);
							break;
					
						case InterstitialLink.MAIN_SCREEN:
							this.LogWarning("Message ID " + message.Id + " was not setup with an interstitial-type, assigning behavior of CHALLENGE");
							domainObject.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.CHALLENGE);
							break;
					
						case InterstitialLink.PVE_HUB:
							this.LogWarning("Message ID " + message.Id + " was not setup with an interstitial-type, assigning behavior of CHALLENGE");
							domainObject.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.CHALLENGE);
							break;

						case InterstitialLink.NEXUS_EVENT:
							this.LogWarning("Message ID " + message.Id + " was not setup with an interstitial-type, assigning behavior of CHALLENGE");
							domainObject.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.CHALLENGE);
							break;

						case InterstitialLink.RUNE_STORE:
							this.LogWarning("Message ID " + message.Id + " was not setup with an interstitial-type, assigning behavior of RUNE_STORE");
							domainObject.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.RUNE_PROMO);
							break;
					
						default:
							this.LogWarning("Message ID " + message.Id + " was not setup with an interstitial-type, assigning behavior of DEFAULT");
							domainObject.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.DEFAULT);
							break;
					}
				}
			}
			else
			{
				// Each listed value is validated: valid ones are added as they are, and every
				// undefined value adds one DEFAULT entry in its place.
				foreach (int type in message.InterstitialType)
				{
					if (Enum.IsDefined(typeof(InterstitialMessageDO.InterstitialTypesEnum), type))
					{
						domainObject.AddInterstitialType((InterstitialMessageDO.InterstitialTypesEnum)type);
					}
					else
					{
						this.LogError("Message ID: " + domainObject.Id + " contains invalid InterstitialType: " + type);
						domainObject.AddInterstitialType(InterstitialMessageDO.InterstitialTypesEnum.DEFAULT);
					}
				}
			}

			// keep news feed messages under a certain amount
			if(domainObject.IsNewsfeedMessage() && maxNumberAllowed > 0)
			{
				// A cap of zero or less disables the limit. With a cap of 3, the first three
				// newsfeed messages that reach this point are kept and the fourth is skipped;
				// other kinds of message are never counted.
				if(countNumberAllowed >= maxNumberAllowed)
				{
					continue;
				}
				else
				{
					countNumberAllowed++;
				}
			}

			// Content is copied only when the reported type is one of the two announcement kinds;
			// an announcement without content is logged yet still added.
			if (domainObject.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.ANNOUNCEMENT
			    || domainObject.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.ANNOUNCEMENT_V2)
			{
				if (message.AnnouncementContent.Count == 0)
				{
					this.LogError("No content provided for announcement " + domainObject.Id);
					
				}
				
				foreach (Protos.InterstitialAnnouncementContent content in message.AnnouncementContent)
				{
					domainObject.AnnouncementContent.Add(new InterstitialMessageDO.AnnouncementElement
					{
						type = content.Type,
						data = content.Data,
						listData = content.ListData,
						modifier = content.Modifier
					});
				}
			}

			// Legacy featured-pack messages get the default featured header instead of the empty
			// HeaderKey set above.
			if(domainObject.UseFeaturedPackSmartObjectLegacy())
			{
				// Insert the default values here. 
				domainObject.HeaderKey = defaultFeaturedHeaderKey;
			}

			domainObject.LogValidationWarnings();
			// Expired messages are still added; expiry only stops a message from counting as the
			// featured newsfeed item, and an ExpireTime of 0 means it never expires.
			_domain.InterstitialMessages.InterstitialMessages.Add(domainObject);
			
			//check if expired
			bool newsfeedMessageExpired = (domainObject.ExpireTime != 0) && (domainObject.ExpireTime <= _domain.DeviceInfo.ServerAdjustedCurrentTime);
			// Support setting featured on announcements.
			if (domainObject.Featured && !newsfeedMessageExpired && domainObject.IsNewsfeedMessage())
			{
				// featuredFound only records whether the server already marked a valid featured
				// newsfeed item; it never clears other Featured flags.
				featuredFound = true;
			}
		}
		
		//check to make sure that the most recent messages is featured
		if(!featuredFound && _domain.InterstitialMessages.InterstitialMessages.Count > 0)
		{
			// If nothing qualified as featured, the first unexpired newsfeed message in list order
			// is forced to be featured; if there is none, no message is featured.
			foreach(InterstitialMessageDO message in _domain.InterstitialMessages.InterstitialMessages)
			{
				//check if expired
				bool newsfeedMessageExpired = (message.ExpireTime != 0) && (message.ExpireTime <= _domain.DeviceInfo.ServerAdjustedCurrentTime);
				if(!newsfeedMessageExpired && message.IsNewsfeedMessage())
				{
					message.Featured = true;
					this.LogWarning("No featured newsfeed item specified, forcing item " + message.Id + " to be featured");
					break;
				}
			}
		}
		
		// The null check is needed because a static event with no subscribers is null.
		if(OnUpdateDomain != null)
		{
			OnUpdateDomain();
		}
	}
	
	~InterstitialMessageService()
	{
		updateDomainHook = (a, b, e) => {return;};
	}
	
	//Start
	public void Call (ServiceActions serviceActions, Protos.InterstitialMessageRequest request) //addtl
	{
		
		Start (serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, Protos.InterstitialMessageRequest request)
	{
		
		retryCount = 0;
		
		//If there is an ongoing service call wait for it to end before trying again
		if (requestTask != null)
			return;
		
		actions = serviceActions;
		
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = PlayerRpc.InterstitialMessage (request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			// When the server hook is off, no request is made and UpdateDomain does not run, so
			// the domain list keeps whatever it already held.
			ImmediatelySucceeded ();
		}
	}
	
	//Success and Failure
	private void Succeeded(PlayerRpc.InterstitialMessageResponseTask response)
	{
		//update domain transforms the Protobuffer into usable Domain equivalents
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}
	
	private void Failed(PlayerRpc.InterstitialMessageResponseTask response)
	{
		ServiceErrorHandler serviceErrorHandler = _serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>();
		// The error handler chooses between RetrySucceeded, which resends originalRequest with the
		// counter reset, and RetryFailed, which passes the message to the caller.
		serviceErrorHandler.HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
	}
	
	private void RetrySucceeded()
	{
		retryCount = 0;
		Start (actions, originalRequest);
	}
	
	private void RetryFailed (string message)
	{
		actions.Failed (message);
	}
	
	private void Completed (PlayerRpc.InterstitialMessageResponseTask response)
	{
		// Handlers are removed before requestTask is cleared, so this task cannot call back into
		// the state of a later request.
		var completed = actions.Completed;
		requestTask.Succeeded -= Succeeded;
		requestTask.Failed -= Failed;
		requestTask.Completed -= Completed;
		requestTask = null;
		completed ();
	}
	
	//Helper Methods
	
	private void ImmediatelySucceeded ()
	{
		actions.Succeeded ();
		ImmediatelyCompleted ();
	}
	
	private void ImmediatelyCompleted ()
	{
		var completed = actions.Completed;
		requestTask = null;
		actions = null;
		completed ();
	}
	
}
