/*
 * Sends one HTTP request described by a SynergyRequest and hands the result to a single callback
 * as a success flag and a parsed JSON object. SendHttpRequest validates the request, builds the
 * URL and headers, serializes the body and starts an HTTPRequest. Completion of that request
 * reaches HttpRequestCallback, which parses the response and calls the stored callback. The
 * callback lives in an instance field, so each instance serves one request at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using SimpleJSON;

namespace Rest
{
    public partial class SynergyIntegrator : ILoggable
    {
        private SynergyIntegratorCallback _callback;

        /// <summary>
        /// Shared across instances so every request gets a distinct number in the logs; each
        /// instance keeps its own copy to match response lines to the request.
        /// </summary>
        private static int _debugRequestIDCounter = 1;
        private int _debugRequestID;

        public void SendHttpRequest(
            SynergyRequest request,
            SynergyIntegratorCallback callback,
            bool validateUID = true //UID is valid or not.
        ) {
            // Stored before validation, so both the early failure and the HTTP completion report
            // through it.
            this._callback = callback;

            this._debugRequestID = _debugRequestIDCounter++;

            if (!ValidateRequest(request, validateUID)) {
                this.Log("==== Skip HTTP request due to validation error ====" + "(" + this._debugRequestID + ")");
                if (_callback != null)
                    _callback(false, null);
                return;
            }

            this.Log("==== HTTP request ====" + "(" + this._debugRequestID + ")");

            string url = request.ConstructUrl();
            this.Log("Calling URL:");
            this.Log(url);

            // The sell-ID header is always sent, the user-ID header only with a non-empty uid, and
            // Content-Type only when there is a body.
            Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
            requestHeaders.Add("EA-SELL-ID", request.SellId.ToString());
            if (!string.IsNullOrEmpty(request.Uid))
            {
                requestHeaders.Add("EAM-USER-ID", request.Uid);
            }

            if (request.RequestBody != null)
            {
                requestHeaders.Add("Content-Type", "application/json");
            }

            this.Log("HTTP request headers:");
            foreach (string key in requestHeaders.Keys) {
                this.Log(key + ": " + requestHeaders[key]);
            }

            string requestBody = null;

            if (request.RequestBody != null)
            {
                requestBody = request.RequestBody.ToString();
                this.Log("Request body:");
                this.Log(requestBody);
            }

            new HTTPRequest(
                url,
                request.Method,
                requestHeaders,
                requestBody,
                HttpRequestCallback
            );
        }

        /// <summary>
        /// On success an empty response body becomes an empty JSONObject, so the callback gets a
        /// non-null object; on failure it gets null. The success flag is passed through unchanged.
        /// </summary>
        private void HttpRequestCallback(bool success, string responseData, string errorMessage = null) {
            this.Log("==== HTTP response ====" + "(" + this._debugRequestID + ")" + " (" + (success ? "success" : "failed") + ")");

            JSONObject responseObject = null;

            if (success) {
                this.Log("Response from server:");

                if (string.IsNullOrEmpty(responseData)) {
                    this.LogWarning("responceData is empty");
                    responseObject = new JSONObject();
                } else {
                    this.Log(responseData);
                    responseObject = new JSONObject(responseData);
                }
            } else {
                this.LogWarning("Failed:");
                this.LogWarning((errorMessage == null) ? "Unknown error" : errorMessage);
            }

            if (this._callback != null)
            {
                this._callback(success, responseObject);
            }
        }

        /// <summary>
        /// Rejects a sell ID of zero or below and, when validateUID is true, a null or empty uid.
        /// </summary>
        private bool ValidateRequest(SynergyRequest request, bool validateUID = true)
        {
            if (request.SellId <= 0)
            {
                this.LogError("Invald Sell ID");
                return false;
            }
            if (validateUID && string.IsNullOrEmpty(request.Uid))
            {
                this.LogError("Invalid UID");
                return false;
            }
            return true;
        }
    }
}
