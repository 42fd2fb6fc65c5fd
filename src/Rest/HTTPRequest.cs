/*
 * Runs one Unity WWW request per object and reports the outcome to an optional callback. The
 * constructor starts the SendHTTPRequest coroutine on the CoroutineCreator at once, so creating
 * the object is what sends the request. The Hashtable overload only converts the headers first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;

namespace Rest
{
    public class HTTPRequest : ILoggable
    {
        private HTTPRequestCallback _callback;

        public HTTPRequest(string requestUrl, string requestMethod, 
	    		Dictionary<string, string> requestProperties,
                string requestBody, HTTPRequestCallback callback = null)
        {
            _callback = callback;
            this.Log("Start HTTP request (" + requestMethod + "): " + requestUrl);
            Injector.Instance.Get<CoroutineCreator>().StartCoroutine(SendHTTPRequest(requestUrl, requestMethod, requestProperties, requestBody));
        }

        /// <summary>
        /// The same request with its headers in a Hashtable, as SynergyIntegrator.httpRequest
        /// builds them.
        /// </summary>
        public HTTPRequest(string requestUrl, string requestMethod, Hashtable requestProperties,
                string requestBody, HTTPRequestCallback callback = null)
            : this(requestUrl, requestMethod, ToDictionary(requestProperties), requestBody, callback)
        {
        }

        /// <summary>
        /// Keys and values are turned into strings with ToString; two keys that give the same
        /// string make Dictionary.Add throw.
        /// </summary>
        private static Dictionary<string, string> ToDictionary(Hashtable table)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (DictionaryEntry entry in table)
            {
                dictionary.Add(entry.Key.ToString(), entry.Value.ToString());
            }
            return dictionary;
        }

        IEnumerator SendHTTPRequest(string requestUrl, 
                                    string requestMethod, 
								    Dictionary<string, string> requestProperties,
                                    string requestBody)

        {
            // A GET with a body or a POST without one is only logged; the request still goes out.
            if (
                (requestMethod.Equals("GET") && requestBody != null) ||
                (requestMethod.Equals("POST") && requestBody == null))
            {
                this.LogWarning("Warning: wrong request method \"" + requestMethod + "\"");
            }
            
            // A null body becomes an empty byte array. Other bodies are ASCII-encoded, so
            // characters outside ASCII become '?'.
            byte[] requestBodyBytes =  requestBody == null ? (new byte[0]) : ConvertStringToBytes(requestBody);
            using (var request = new WWW(requestUrl, requestBodyBytes, requestProperties))
            {
                yield return request;
				// An empty error string means success: the callback gets true and the response
				// text. Otherwise it gets false, null text and the error message.
				if (String.IsNullOrEmpty(request.error))
				{
					this.Log("Success response to: " + requestUrl);
					if (_callback != null)
					{
						_callback(true, request.text, null);
					}
				}
				else
				{
					this.Log("Error response from: " + requestUrl + " error: " + request.error);
					if (_callback != null)
					{
						_callback(false, null, request.error);
                    }
				}
			}
        }

        private byte[] ConvertStringToBytes(string s)
        {
            ASCIIEncoding encoder = new ASCIIEncoding();
            return encoder.GetBytes(s);
        }

    }
}
