/*
 * Sends a SynergyRequest over HTTP and returns a parsed JSON response through a
 * SynergyIntegratorCallback. httpRequest validates the sell ID and UID, builds the URL, headers
 * and body, and starts an HTTPRequest whose result arrives in httpRequestCallback. The callback is
 * kept in an instance field, so each instance serves one request at a time. The modules shown
 * create a new integrator for every request.
 */
using SimpleJSON;
using System.Collections;
using UnityEngine;

namespace Rest
{
    /// <summary>
    /// json is null whenever success is false.
    /// </summary>
    public delegate void SynergyIntegratorCallback(bool success, JSONObject json);

    public partial class SynergyIntegrator : ILoggable
    {
        public void httpRequest(SynergyRequest request, SynergyIntegratorCallback callback)
        {
            // Overwrites any callback set by an earlier call on this instance.
            _callback = callback;
            // Numbers the request so its log lines can be matched with the response's.
            _debugRequestID = _debugRequestIDCounter++;

            // A validation failure calls back synchronously with (false, null) and sends nothing.
            if (!validateRequest(request))
            {
                this.Log("==== Skip HTTP request due to validation error ====(" + this._debugRequestID + ")");
                if (_callback != null)
                {
                    _callback(false, null);
                }
                return;
            }

            this.Log("==== HTTP request ====(" + this._debugRequestID + ")");

            // Construct URI/URL
            string url = request.constructUrl();

            this.Log("Calling URL:");
            this.Log(url);

            // Construct headers
            var headers = new Hashtable();
            headers.Add("EA-SELL-ID", request.getSellId().ToString());
            // The user header is skipped when the UID equals Constants.UID_NONE.
            if (request.getUid() != Constants.UID_NONE)
            {
                headers.Add("EAM-USER-ID", request.getUid().ToString());
            }
            if (request.getRequestBody() != null)
            {
                headers.Add("Content-Type", "application/json");
            }

            this.Log("HTTP request headers:");
            foreach (var key in headers.Keys)
            {
                this.Log(key + ": " + headers[key]);
            }

            // Construct request body
            string requestData = null;
            if (request.getRequestBody() != null)
            {
                requestData = request.getRequestBody().ToString();

                this.Log("Request body:");
                this.Log(requestData);
            }
            // The response arrives in httpRequestCallback.
            new HTTPRequest(url, request.getMethod(), headers, requestData, httpRequestCallback);
        }

        private void httpRequestCallback(bool success, string responseData, string errorMessage = null)
        {
            this.Log("==== HTTP response ====(" + _debugRequestID + ") (" + (success ? "success" : "failed") + ")");

            // Construct JSON object
            JSONObject json = null;

            if (success)
            {
                this.Log("Response from server:");
                // An empty successful body becomes an empty JSONObject, so a success always comes
                // with a non-null object; a failure passes null.
                if (string.IsNullOrEmpty(responseData))
                {
                    this.LogWarning("responceData is empty");
                    json = new JSONObject();
                }
                else
                {
                    this.Log(responseData);
                    json = new JSONObject(responseData);
                }
            }
            else
            {
                this.LogWarning("Failed:");
                this.LogWarning((errorMessage ?? "Unknown error"));
            }

            if (_callback != null)
            {
                _callback(success, json);
            }
        }

        private bool validateRequest(SynergyRequest request)
        {
            // SynergyRequest defaults both IDs to -1, so a request fails here unless setSellId
            // received a positive value and setUid a value of 0 or more.
            if (request.getSellId() <= 0)
            {
                this.LogError("Invald Sell ID");
                return false;
            }
            if (request.getUid() < 0)
            {
                this.LogError("Invald UID");
                return false;
            }
            return true;
        }
    }
}
