/*
 * Loads prices for store products from per-product catalog pages and formats them in the player's
 * currency. LoadData registers a ProductPaymentInfo for every store item on sale and starts one
 * LoadTracker coroutine per product, which downloads the page and fills that product's CurrencyMap
 * from its meta tags. FinishLoadingTracker polls each frame until _finishedLoads reaches the
 * product count, then raises LoadFinishedEvent. CurrencyCallback may switch _currentCurrencyCode
 * from the USD default and set the inverse exchange rate. GetFormattedPrice and GetProductUrl read
 * the loaded data by product id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using SimpleJSON;
using Facebook;
using Facebook.MiniJSON;

public class WebPlatformStoreSupport : ILoggable
{
    public delegate void LoadFinished();
    
    private static WebPlatformStoreSupport _instance = new WebPlatformStoreSupport();
    public static WebPlatformStoreSupport Instance { get { return _instance; } }
    private event LoadFinished LoadFinishedEvent;
	
	[Inject] private CoroutineCreator _coroutineCreator;
	[Inject] private IGameServicePlugin _gameServicePlugin;
	[Inject] public Client _client;
	[Inject] private Domain _domain;
	
    private string PREFIX = string.Empty;
    private string CURRENCY_PROPERTY = "product:price:currency";
    private string AMOUNT_PROPERTY = "product:price:amount";
    private int _parseIndex = 0;
    private string _currentCurrencyCode = "USD";
    private float _usdInverseCoeff;
    private int _finishedLoads = 0;
    private Dictionary<int, ProductPaymentInfo> _productCosts = new Dictionary<int, ProductPaymentInfo>(); // sellId - payment info

    /// <summary>
    /// Any dependency that field injection has not filled is taken from the Injector, so the static
    /// instance has its services without being injected.
    /// </summary>
    public WebPlatformStoreSupport()
    {
		if (_coroutineCreator == null)
		{
			_coroutineCreator = Injector.Instance.Get<CoroutineCreator>();
		}
		
		if (_gameServicePlugin == null)
		{
			_gameServicePlugin = Injector.Instance.Get<IGameServicePlugin>();
		}
		
		if (_client == null)
		{
			_client = Injector.Instance.Get<Client>();
		}

		if (_domain == null)
		{
			_domain = Injector.Instance.Get<Domain>();
		}
	}
	
    public void LoadData(LoadFinished finishedCallback)
    {
        // A non-empty product table counts as loaded, so a repeat call gets its callback at once
        // and registers nothing.
        if (_productCosts.Count > 0)
        {
            this.LogInfo("WebPlatformStoreSupport::LoadData: Already Loaded!");
            finishedCallback();
            return;
        }

        PREFIX = _client.GetFacebookProdPrefix();

        // Get the products from _domain.Store not from the sale package file.
        foreach(KeyValuePair<string, StoreItemDO> entry in _domain.Store.StoreItems)
        {
            if(entry.Value.Offer.ProductId == 0)
            {
                continue; // not on sale
            }

            int productId = entry.Value.Offer.ProductId;
            string path = this.GetFileUrl(entry.Value.Id + "/" + productId);
            this.LogInfo("PRODUCT URL = " + path);
		
            ProductPaymentInfo sale = new ProductPaymentInfo(path);
            // Keyed by ProductId, so two store items with the same ProductId make Dictionary.Add
            // throw.
            _productCosts.Add(entry.Value.Offer.ProductId, sale);
            _coroutineCreator.StartCoroutine(LoadTracker(entry.Value.Offer.ProductId));
        }
        _coroutineCreator.StartCoroutine(FinishLoadingTracker());

        // While any product is still loading, FinishLoadingTracker waits at least one frame before
        // firing, so these handlers are in place when LoadFinishedEvent runs.
        LoadFinishedEvent += OnParseComplete;
        LoadFinishedEvent += finishedCallback;
		
		// The currency query is made only for an authenticated player; otherwise prices stay in
		// the USD default.
		if (_gameServicePlugin.HasBeenAuthenticated)
		{
			FB.API("/me/?fields=currency", Facebook.HttpMethod.GET, CurrencyCallback);
		}
	}

    /// <summary>
    /// A reply without a currency entry leaves USD and the rate unchanged. Otherwise user_currency
    /// becomes the display currency and usd_exchange_inverse becomes the multiplier applied to USD
    /// prices.
    /// </summary>
    private void CurrencyCallback(FBResult result)
    {
        Debug.Log("FACEBOOK CurrencyCallBack " + result.Text);
        Dictionary<string, object> dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
        object obj;
        if (dict.TryGetValue("currency", out obj) == false) return;
        Dictionary<string, object> resultObj = (Dictionary<string, object>)obj;
        _currentCurrencyCode = (string)resultObj["user_currency"];
        _usdInverseCoeff = (float)Convert.ToDecimal(resultObj["usd_exchange_inverse"].ToString());
    }

    private string GetSimpleFormattedPrice(float price)
    {
        string ret = price.ToString("N2") + " " + _currentCurrencyCode;
        this.LogInfo("Price returned: " + ret);
        return ret;
    }

    /// <summary>
    /// Prefers a price listed in the player's currency. USD uses the culture's currency format
    /// "C2"; any other code is shown as a two-decimal number followed by the code. Without that
    /// currency, the USD price is multiplied by _usdInverseCoeff, so 4.99 USD at 0.9 gives "4.49
    /// EUR". Unknown products, and products lacking both prices, return an empty string.
    /// </summary>
    public string GetFormattedPrice(int sellId)
    {
        ProductPaymentInfo info;

		if (_productCosts.TryGetValue(sellId, out info) == false)
		{
            this.LogError("No pricing information for product: "+sellId+". List Count = "+_productCosts.Count+". First = ");
			return string.Empty;
		}

        float price;
        if(info.CurrencyMap.TryGetValue(_currentCurrencyCode, out price))
        {
            if (_currentCurrencyCode == "USD")
            {
                string ret = price.ToString("C2");
                this.LogInfo("Price returned: " + ret);
                return ret;
            } else {
                return GetSimpleFormattedPrice(price);
            }
        } else {
            if (info.CurrencyMap.TryGetValue("USD", out price) == false)
            {
                this.LogError("To recalculate price we should have USD price defined in product html files");
                return string.Empty;
            }
            return GetSimpleFormattedPrice(price * _usdInverseCoeff);
        }
    }

    public string GetProductUrl(int sellId)
    {
        ProductPaymentInfo info;

		if (_productCosts.TryGetValue(sellId, out info) == false)
		{
            this.LogError("No pricing information for product: "+sellId);
			return string.Empty;
		}
		return info.Url;
	}

    private string GetFileUrl(string prodName)
    {
        // For example, prefix P, store version 3 and product "gems/42" give
        // P/og/catalog/3/gems/42.
        string url = PREFIX + "/og/catalog/" + _domain.Store.Version + "/" + prodName;
        this.Log("WebPlatformStoreSupport: GetFileUrl returning url = " + url);
        return url;
    }

    private IEnumerator FinishLoadingTracker()
    {
        // Checks once per frame and fires only after every started tracker has counted itself as
        // finished.
        while(_finishedLoads < _productCosts.Count)
        {
            yield return null;
        }
        LoadFinishedEvent();
    }
    private IEnumerator LoadTracker(int sellId)
	{
        // Get the stored data.
        ProductPaymentInfo prodInfo;
        if (_productCosts.TryGetValue(sellId, out prodInfo) == false)
        {
            this.LogError("IEnumerator LoadTracker internal error. Can't find element");
            yield break;
        }

        // Make the request.
        WWW wwwRequest = new WWW(prodInfo.Url);
		while (!wwwRequest.isDone)
		{
			yield return null;
		}

        // Parse the response.
        if (!string.IsNullOrEmpty(wwwRequest.error))
        {
            this.LogError("WebPlatformStoreSupport Parse Failed: " + prodInfo.Url);
            yield break;
        }

        XmlDocument doc = new XmlDocument();
        // A null resolver keeps the parser from fetching any external resources the page refers
        // to.
        doc.XmlResolver = null;
        try {
            doc.LoadXml(wwwRequest.text);
        } catch (XmlException e) {
            this.LogError("WebPlatformStoreSupport. Couldn't load xml: " + e);
            yield break;
        }

        if (doc.DocumentElement == null || doc.DocumentElement.FirstChild == null)
        {
            this.LogError("WebPlatformStoreSupport. Loaded xml is empty!");
            yield break;
        }

        // The document element's first child is taken as the page head, where the meta tags are
        // read.
        XmlElement headContainer = (XmlElement)doc.DocumentElement.FirstChild;
        string curCurrency = string.Empty;
        float curVal = -1;
        foreach(XmlNode node in headContainer.ChildNodes)
        {
            if (string.Compare(node.Name, "meta", true) != 0 || node.Attributes == null)
            {
                continue;
            }
            XmlNode propNode = node.Attributes.GetNamedItem("property");
            XmlNode contNode = node.Attributes.GetNamedItem("content");
            if (propNode == null || contNode == null)
            {
                continue;
            }

            if (string.Compare(propNode.Value, CURRENCY_PROPERTY, true) == 0) {
                curCurrency = contNode.Value;
            } else if (string.Compare(propNode.Value, AMOUNT_PROPERTY, true) == 0) {
                curVal = (float)Convert.ToDecimal(contNode.Value);
			}
			
			// A price is stored once both a currency and a positive amount have been seen, in
			// either order, and then both reset for the next pair. For example, currency USD then
			// amount 4.99 stores CurrencyMap["USD"] = 4.99. A repeated currency on one page makes
			// Add throw.
			if (!string.IsNullOrEmpty(curCurrency) && curVal > 0)
            {
                prodInfo.CurrencyMap.Add(curCurrency, curVal);
                curCurrency = string.Empty;
                curVal = -1;
			}
		}
		// Reached only after a successful parse; FinishLoadingTracker compares this count with the
		// number of products.
		_finishedLoads++;
	}

    private void OnParseComplete()
	{
		this.LogInfo("WebPlatformStoreSupport Parse Completed");
	}
}

/// <summary>
/// Holds one product's catalog page URL, fixed at construction, and the prices by currency code
/// that LoadTracker adds into its map.
/// </summary>
public class ProductPaymentInfo
{
    private readonly string _url;
    private readonly Dictionary<string, float> _currencyMap = new Dictionary<string, float>();

    public ProductPaymentInfo(string url)
    {
        _url = url;
    }

    public string Url
    {
        get
        {
            return _url;
        }
    }

    public Dictionary<string, float> CurrencyMap
    {
        get
        {
            return _currencyMap;
        }
    }
}
