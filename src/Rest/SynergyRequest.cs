/*
 * Holds one REST call's settings and builds its URL; SynergyIntegrator.SendHttpRequest reads
 * Method, SellId, Uid and RequestBody for headers and validation, then sends to ConstructUrl's
 * result. Host, Path and Parameters are write-only, and ConstructUrl dereferences the host, so set
 * it first.
 */
using System;
using System.Text;
using System.Collections.Generic;

using SimpleJSON;

namespace Rest
{
    public partial class SynergyRequest
    {
        private string _path;
        private string _host;
        private Dictionary<string, string> _params;
        private JSONObject _requestBody;

        /// <summary>
        /// Default scheme, prepended only when the host has no colon.
        /// </summary>
        private string _protocol = Constants.PROTOCOL;

        public SynergyRequest()
        {
            Method = "GET";
            // -1 marks "unset" and fails ValidateRequest.
            SellId = -1;
            // A null Uid sends no EAM-USER-ID header and fails validation unless validateUID is
            // false.
            Uid = null;
        }

        public string Method
        {
            get;
            set;
        }

        public int SellId
        {
            get;
            set;
        }

        public string Uid
        {
            get;
            set;
        }

        public string Host
        {
            set {
                this._host = value;
            }
        }

        public string Path
        {
            set {
                this._path = value;
            }
        }

        public Dictionary<string, string> Parameters
        {
            set {
                this._params = value;
            }
        }

        public JSONObject RequestBody
        {
            get {
                return this._requestBody;
            }
            set {
                this._requestBody = value;
            }
        }

        public string ConstructUrl()
        {
            StringBuilder url = new StringBuilder();

            // if no protocol specified by host, use default one
            if(this._host.IndexOf(":") < 0) {
                // A host without a colon gets "<protocol>://" in front; any colon, such as a port
                // in "localhost:8080", skips the prefix.
                url.Append(this._protocol);
                url.Append("://");
            }

            url.Append(this._host);
            // The path follows the host with no separator added, so any "/" must come from the
            // path.
            url.Append(this._path);
            // Parameters must be set before ConstructUrl; keys are appended as given and values
            // are percent-encoded as UTF-8.
            if (this._params.Count > 0)
            {
                url.Append('?');
            }
            // pref is empty before the first pair and "&" afterwards, so {a:"1", b:"2"} gives
            // "?a=1&b=2" in dictionary order.
            string pref = string.Empty;
            foreach (string key in this._params.Keys)
            {
                url.Append(pref);
                url.Append(key);
                url.Append('=');
                url.Append(convertUnicodeToUTF8(this._params[key]));
                pref = "&";
            }
            return url.ToString();
        }

        /// <summary>
        /// Characters are percent-encoded per UTF-8 byte, e.g. "é" gives "%C3%A9".
        /// </summary>
        private string convertUnicodeToUTF8(string unicodeString) {
            return Uri.EscapeDataString(unicodeString);
        }
    }
}
