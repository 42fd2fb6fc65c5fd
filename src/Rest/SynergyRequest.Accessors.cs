/*
 * Holds the method, IDs, host, path, query parameters and JSON body of one Synergy call, and
 * builds its URL. The defaults are GET with a sell ID and UID of -1, which SynergyIntegrator
 * rejects until both are set.
 */
using SimpleJSON;
using System.Text;
using System.Collections.Generic;

namespace Rest
{
    public partial class SynergyRequest
    {
        private string _method = "GET";
        private int    _sellId = -1;
        private int	   _uid = -1;

        public void setMethod(string method)
        {
            _method = method;
        }

        public string getMethod()
        {
            return _method;
        }

        public void setSellId(int sellId)
        {
            _sellId = sellId;
        }

        public int getSellId()
        {
            return _sellId;
        }

        public void setUid(int uid)
        {
            _uid = uid;
        }

        public int getUid()
        {
            return _uid;
        }

        public void setHost(string host)
        {
            _host = host;
        }

        public void setPath(string path)
        {
            _path = path;
        }

        public void setParams(Dictionary<string, string> parameters)
        {
            _params = parameters;
        }

        public void setRequestBody(JSONObject requestBody)
        {
            _requestBody = requestBody;
        }

        public JSONObject getRequestBody()
        {
            return _requestBody;
        }

        public string constructUrl()
        {
            StringBuilder url = new StringBuilder();
            if (_host.IndexOf(":") < 0) {
                url.Append(_protocol);
                url.Append("://");
            }
            url.Append(_host);
            url.Append(_path);
            // setParams must have been called with a non-null dictionary; an empty one adds no
            // '?'.
            if (_params.Count > 0) {
                url.Append('?');
            }
            var delim = string.Empty;
            foreach (string k in _params.Keys) {
                url.Append(delim);
                url.Append(k);
                url.Append('=');
                // Only values go through convertUnicodeToUTF8; keys are appended as they are.
                url.Append(convertUnicodeToUTF8(_params[k]));
                delim = "&";
            }
            return url.ToString();
        }
    }
}
