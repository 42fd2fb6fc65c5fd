using UnityEngine;

namespace Rest
{
    /**
        Response for HTTP request.
        In case of success: callback(true, string-data)
        In case of error:   callback(false, null, message)
    **/
    public delegate void HTTPRequestCallback(bool success, string responseData, string errorMessage = null);
}
