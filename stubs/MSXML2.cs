// Stands in for the MSXML2 COM type library (Interop.MSXML2, Windows only): XMLHTTP does a real synchronous request with HttpWebRequest.
// As XMLHTTP does, send completes on any HTTP answer, error statuses (404, 500) included: readyState 4 and
// responseBody holding the body the server sent. It throws only when no answer comes (no connection, unknown
// host, timeout).
namespace MSXML2
{
    using System;
    using System.IO;
    using System.Net;

    public interface XMLHTTP
    {
        void open(string bstrMethod, string bstrUrl, object varAsync, object bstrUser, object bstrPassword);
        void setRequestHeader(string bstrHeader, string bstrValue);
        void send(object varBody);
        int readyState { get; }
        object responseBody { get; }
        void abort();
    }

    public class XMLHTTPClass : XMLHTTP
    {
        private HttpWebRequest request;
        private int state;
        private byte[] body;

        public void open(string bstrMethod, string bstrUrl, object varAsync, object bstrUser, object bstrPassword)
        {
            // Always synchronous; user and password are not used by any caller.
            request = (HttpWebRequest) WebRequest.Create(bstrUrl);
            request.Method = bstrMethod;
            state = 1;
        }

        public void setRequestHeader(string bstrHeader, string bstrValue)
        {
            if (string.Equals(bstrHeader, "Content-Type", StringComparison.OrdinalIgnoreCase))
            {
                request.ContentType = bstrValue;
            }
            else
            {
                request.Headers[bstrHeader] = bstrValue;
            }
        }

        public void send(object varBody)
        {
            // Blocks until the whole response is read; the body is not sent (callers pass null).
            WebResponse answer;
            try
            {
                answer = request.GetResponse();
            }
            catch (WebException e)
            {
                if (e.Response == null)
                {
                    throw;
                }
                answer = e.Response;
            }
            using (WebResponse response = answer)
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            state = 4;
        }

        public int readyState
        {
            get { return state; }
        }

        public object responseBody
        {
            get { return body; }
        }

        public void abort()
        {
            request = null;
            body = null;
            state = 0;
        }
    }
}
