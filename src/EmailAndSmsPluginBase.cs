/*
 * Holds the configuration and event plumbing shared by the platform plugins. Configure stores
 * enable flags, per-channel country blacklists and the device's country code, and
 * CanSendTextMessages and CanSendEmail combine them through IsAllowedForCountry. The seven Action
 * fields are multicast delegates that subclasses invoke and that the Register and Deregister
 * methods add to or remove from.
 */
using System;
using UnityEngine;

public abstract class EmailAndSmsPluginBase : MonoBehaviour, ILifecycleAware, ILoggable
{
	private bool _viralSmsEnabled;
	private bool _viralEmailEnabled;
	private string _geolocatedCountryCode;
	private string[] _viralSmsBlacklistedCountries;
	private string[] _viralEmailBlacklistedCountries;
	
	/// <summary>
	/// Each event starts as an empty lambda, so it can be invoked without a null check, and
	/// removing every added listener still leaves that lambda in place.
	/// </summary>
	protected Action _textMessageSentEvent = () => {};
	protected Action _textMessageCancelledEvent = () => {};
	protected Action _textMessageFailedEvent = () => {};
	
	protected Action _emailSentEvent = () => {};
	protected Action _emailSavedEvent = () => {};
	protected Action _emailCancelledEvent = () => {};
	protected Action _emailFailedEvent = () => {};

	public void Reset()
	{
		this.DestroyAll();
	}

    public virtual void Configure(
        bool viralSmsEnabled = true, 
        bool viralEmailEnabled = true, 
        string[] viralSmsBlacklistedCountries = null,
        string[] viralEmailBlacklistedCountries = null,
        string geolocatedCountryCode = null)
    {
		this._viralSmsEnabled = viralSmsEnabled;
		this._viralEmailEnabled = viralEmailEnabled;
		this._viralSmsBlacklistedCountries = viralSmsBlacklistedCountries;
		this._viralEmailBlacklistedCountries = viralEmailBlacklistedCountries;
		this._geolocatedCountryCode = geolocatedCountryCode;
    }

	/// <summary>
	/// Changes only the country code; the enable flags keep their value, which is false until the
	/// longer overload runs, so this alone never enables SMS or email.
	/// </summary>
	public virtual void Configure(string geolocatedCountryCode = null)
	{
		this._geolocatedCountryCode = geolocatedCountryCode;
	}

	/// <summary>
	/// Default for platforms without a SIM check; subclasses override it.
	/// </summary>
	public virtual bool IsSimReady()
	{
		return false;
	}

	public virtual bool CanSendTextMessages()
	{
		return _viralSmsEnabled && IsAllowedForCountry(_geolocatedCountryCode, _viralSmsBlacklistedCountries);
	}

	public virtual bool CanSendEmail()
	{
		return _viralEmailEnabled && IsAllowedForCountry(_geolocatedCountryCode, _viralEmailBlacklistedCountries);
	}

	/// <summary>
	/// A null or empty country or a null blacklist allows the channel. Matching is exact and
	/// case-sensitive, so "US" against ["us"] is allowed while "US" against ["FR", "US"] is not.
	/// </summary>
	public virtual bool IsAllowedForCountry(string countryCode, string[] blacklist)
	{
		if(string.IsNullOrEmpty(countryCode) || blacklist == null) return true;
		foreach(string blacklistedCountry in blacklist)
		{
			if(blacklistedCountry == countryCode) return false;
		}
		return true;
	}
	
	#region -=-=-=-=-=-=-=-=-=-=-=-=-=- EVENT REGISTRATION -=-=-=-=-=-=-=-=-=-=-=-=-=-
	
	/// <summary>
	/// Adding the same listener twice makes it run twice per event; the matching Deregister removes
	/// one occurrence, and removing one never added changes nothing.
	/// </summary>
	public void RegisterTextMessageSentEventListener(Action listener)
	{
		_textMessageSentEvent += listener;
	}
	
	public void RegisterTextMessageCancelledEventListener(Action listener)
	{
		_textMessageCancelledEvent += listener;
	}
	
	public void RegisterTextMessageFailedEventListener(Action listener)
	{
		_textMessageFailedEvent += listener;
	}
	
	public void RegisterEmailSentEventListener(Action listener)
	{
		_emailSentEvent += listener;
	}
	
	public void RegisterEmailSavedEventListener(Action listener)
	{
		_emailSavedEvent += listener;
	}
	
	public void RegisterEmailCancelledEventListener(Action listener)
	{
		_emailCancelledEvent += listener;
	}
	
	public void RegisterEmailFailedEventListener(Action listener)
	{
		_emailFailedEvent += listener;
	}
	
	public void DeregisterTextMessageSentEventListener(Action listener)
	{
		_textMessageSentEvent -= listener;
	}
	
	public void DeregisterTextMessageCancelledEventListener(Action listener)
	{
		_textMessageCancelledEvent -= listener;
	}
	
	public void DeregisterTextMessageFailedEventListener(Action listener)
	{
		_textMessageFailedEvent -= listener;
	}
	
	public void DeregisterEmailSentEventListener(Action listener)
	{
		_emailSentEvent -= listener;
	}
	
	public void DeregisterEmailSavedEventListener(Action listener)
	{
		_emailSavedEvent -= listener;
	}
	
	public void DeregisterEmailCancelledEventListener(Action listener)
	{
		_emailCancelledEvent -= listener;
	}
	
	public void DeregisterEmailFailedEventListener(Action listener)
	{
		_emailFailedEvent -= listener;
	}
	
	#endregion // -=-=-=-=-=-=-=-=-=-=-=-=-=- EVENT REGISTRATION -=-=-=-=-=-=-=-=-=-=-=-=-=-
}
