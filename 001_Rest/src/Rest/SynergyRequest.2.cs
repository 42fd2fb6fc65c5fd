using SimpleJSON;
using System.Text;
using System.Collections.Generic;

namespace REST
{
    public class SynergyRequest
    {
        private string _path;
        private string _host;
        private string _method = "GET";
        private string _protocol = Constants.PROTOCOL;
        private int    _sellId = -1;
        private int	   _uid = -1;
        private Dictionary<string, string> _params;
        private JSONObject _requestBody = null;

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
            // _params must be set before this call; a null dictionary throws.
            if (_params.Count > 0) {
                url.Append('?');
            }
            var delim = string.Empty;
            foreach (string k in _params.Keys) {
                url.Append(delim);
                url.Append(k);
                url.Append('=');
                url.Append(convertUnicodeToUTF8(_params[k]));
                delim = "&";
            }
            return url.ToString();
        }

        /// <summary>
        /// UTF-8 bytes are read back as ASCII, so every non-ASCII character becomes '?'. For
        /// example, "é" becomes "??". Nothing is percent-encoded.
        /// </summary>
        private string convertUnicodeToUTF8(string unicodeString)
        {
            byte[] stringBytes = Encoding.UTF8.GetBytes(unicodeString);
            return Encoding.ASCII.GetString(stringBytes);
        }
    }
}
