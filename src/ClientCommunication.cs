/*
 * Sends the app's HTTP requests to one of two server base URLs and falls back to the other when a
 * ping fails. The constructor orders the two URLs by the user's country, switchServer swaps them,
 * and PingAsync tries the current first URL and then, after one swap, the other. The ping field
 * caches a successful ping, so most request methods call PingAsync only until one succeeds and
 * then send straight to ServerServiceURL1. Failure never comes back as an exception from the
 * request methods: they return "NOT OK", or a list whose first element is "NOT OK", sometimes
 * followed by the exception text. Each request builds and disposes its own HttpClient.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CashCalC_Plus
{
    internal sealed class ClientCommunication
    {
        string BackUpServiceURL = "";
        /// <summary>
        /// True while the two URLs are in the order opposite to the one the constructor first
        /// picked; each switchServer call flips it.
        /// </summary>
        private bool IsAlternateServerIsActive;
        /// <summary>
        /// Sent only by EncryptStringAsync, as a URL path segment.
        /// </summary>
        string password = "";
        string FileTransferStatusupdateId = "";
        string SendStatusUpdateID = "";
       
        string ServerMessageID = "";
        /// <summary>
        /// ServerServiceURL1 is the base every request goes to; ServerServiceURL2 is the fallback
        /// that switchServer moves into first place.
        /// </summary>
        string ServerServiceURL1;
        string ServerServiceURL2;
        /// <summary>
        /// Set by PingAsync; while it is true the request methods skip pinging, and it goes back to
        /// false only when PingAsync runs again.
        /// </summary>
        bool ping;
        bool IsUpload;
        float FileTransferPercent;
        bool isFileTransferred;
        bool isFileTransferInProgress;

        /// <summary>
        /// The country check is case-insensitive because of ToUpper: a country name of "India" puts
        /// the India server first and the world server second, and any other name reverses that
        /// order.
        /// </summary>
        public ClientCommunication(string ServiceURL = "", string ServiceURL2 = "", string pass = "")
        {

            if (DATABASE.GetUserCountryName().ToUpper() == "INDIA")
            {
                ServerServiceURL1 = App.ServerIndiaURL;  //1st priority is India
                ServerServiceURL2 = App.ServerWorldURL;
            }
            else
            {
                ServerServiceURL1 = App.ServerWorldURL;  //1st priority world
                ServerServiceURL2 = App.ServerIndiaURL; // if not world then India
            }


            // App.IsAlternativeServerActiveNow is set by an earlier PingAsync that had to switch,
            // so a new instance starts on the same server, with its own flag already true.
            if (App.IsAlternativeServerActiveNow)
                switchServer();

            password = pass;
        }

        public bool IsAlternativeServerActiveNow
        {

            get
            {
                return IsAlternateServerIsActive;
            }
        }


        /// <summary>
        /// If the first ping returns exactly "OK" there is no swap; otherwise the URLs are swapped
        /// and pinged once more. If that second ping also fails, the URLs stay swapped, ping stays
        /// false, App's flag is left unchanged, and the next call pings the swapped order first.
        /// </summary>
        public async Task<bool> PingAsync()
        {

            try
            {
                ping = false;
                // Only a body of exactly "OK" counts; a successful response with any other text is
                // treated like a failure.
                string s = await PingServerAsync();
                if (s != "OK")
                {
                    switchServer();
                    s = await PingServerAsync();
                    if (s == "OK")
                    {
                        ping = true;
                        // Publishing the flag lets later ClientCommunication instances start on
                        // the server that answered, through the constructor.
                        App.IsAlternativeServerActiveNow = IsAlternateServerIsActive;
                    }
                }
                else
                    ping = true;
            }
            catch (Exception)
            {
                ping = false;
            }

            return ping;
        }

        /// <summary>
        /// Swapping twice restores the original order and flag, so the flag always matches the
        /// current order.
        /// </summary>
        void switchServer()
        {

            string s = ServerServiceURL1;
            ServerServiceURL1 = ServerServiceURL2;
            ServerServiceURL2 = s;
            if (!IsAlternateServerIsActive)
                this.IsAlternateServerIsActive = true;
            else
                this.IsAlternateServerIsActive = false;


        }



        /// <summary>
        /// Returns the response body on success, the status code name (for example "NotFound") on
        /// an HTTP error, and "NOT OK" on any exception, so PingAsync can compare the result with
        /// "OK" alone.
        /// </summary>
        async Task<string> PingServerAsync()
        {

            try
            {
                using (var _httpClient = new HttpClient())
                {

                    _httpClient.DefaultRequestHeaders.Accept.Clear();
                    HttpResponseMessage response = await _httpClient.GetAsync(ServerServiceURL1 + "/api/ping");
                    if (response.IsSuccessStatusCode)
                        return await response.Content.ReadAsStringAsync();
                    else
                        return response.StatusCode.ToString();
                }
            }
            catch (Exception)

            {
                return "NOT OK";
            }

        }

        /// <summary>
        /// Pings first when needed, then returns the raw response body, or the status code name if
        /// the request fails.
        /// </summary>
        async Task<string> EncryptStringAsync()
        {

            if (!ping)
                if (await PingAsync() == false)
                    return "NOT OK";

            try
            {
                using (var _httpClient = new HttpClient())
                {

                    _httpClient.DefaultRequestHeaders.Accept.Clear();
                    // The password is escaped, so characters such as '/', '?' or '#' stay in the
                    // path segment.
                    HttpResponseMessage response = await _httpClient.GetAsync(ServerServiceURL1 + "/api/Encrypt/" +
                    Uri.EscapeDataString(password));



                    if (response.IsSuccessStatusCode)
                        return await response.Content.ReadAsStringAsync();
                    else
                        return response.StatusCode.ToString();
                }
            }
            catch (Exception)
            {
                return "NOT OK";
            }

        }



        //Exchange Rate
        public async Task<string> GetExchangeRateAsync(string From, string To)
        {
            // From and To go into the query string as given, and the body is parsed as a JSON
            // string, so the server must return a quoted value; an unquoted body throws inside the
            // try and yields "NOT OK".
            if (!ping)
                if (await PingAsync() == false)
                    return "NOT OK";

            try
            {
                using (var _httpClient = new HttpClient())
                {

                    _httpClient.DefaultRequestHeaders.Accept.Clear();
                    _httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = await _httpClient.GetAsync(
                        ServerServiceURL1 +
                        "/api/ExchangeRate?From=" +
                        From +
                        "&To=" +
                        To);

                    if (response.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                    else
                        return "NOT OK";
                }
            }
            catch (Exception)
            {
                return "NOT OK";
            }
        }

        //Exchange Rate
        public async Task<List<string>> GetExchangeRateCurrencyList()
        {
            // The failure result is a one-element list holding "NOT OK", so callers check the
            // first element instead of testing for null.
            if (!ping)
                if (await PingAsync() == false)
                {
                    var data1 = new List<string>();
                    data1.Add("NOT OK");
                    return data1;
                }


            try
            {
                using (var _httpClient = new HttpClient())
                {

                    _httpClient.DefaultRequestHeaders.Accept.Clear();
                    _httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = await _httpClient.GetAsync(
                        ServerServiceURL1 +
                        "/api/ExchangeRateCurrencyList");

                    if (response.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
                    else
                    {
                        var data1 = new List<string>();
                        data1.Add("NOT OK");
                        return data1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Here the list gets a second element with the full exception text, unlike the
                // HTTP-error branch, which returns "NOT OK" alone.
                var data1 = new List<string>();
                data1.Add("NOT OK");
                data1.Add(ex.ToString());
                return data1;
            }
        }


        /// <summary>
        /// Posts the list as a JSON array, for example ["a","b"], and expects a JSON array of
        /// strings back; failures follow the same list convention as GetExchangeRateCurrencyList.
        /// </summary>
        public async Task<List<string>> AppComAsync(List<string> _Data)
        {
            if (!ping)
                if (await PingAsync() == false)
                {
                    var data1 = new List<string>();
                    data1.Add("NOT OK");
                    return data1;
                }

            try
            {
                using (var _httpClient = new HttpClient())
                {

                    _httpClient.DefaultRequestHeaders.Accept.Clear();
                    _httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    // A null _Data serializes to the JSON text null rather than throwing, and that
                    // text is posted as the body.
                    string jsonString = JsonConvert.SerializeObject(_Data);



                    HttpResponseMessage response = await _httpClient.PostAsync(ServerServiceURL1 + "/api/AppCom", new StringContent(jsonString, Encoding.UTF8, "application/json"));



                    if (response.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
                    else
                    {
                        var data1 = new List<string>();
                        data1.Add("NOT OK");
                        return data1;
                    }
                }
            }
            catch (Exception ex)
            {
                var data1 = new List<string>();
                data1.Add("NOT OK");
                data1.Add(ex.ToString());
                return data1;
            }
        }


        /// <summary>
        /// There is no ping check here, so the request goes to whichever URL is first at the
        /// moment, even if no ping has yet confirmed that server.
        /// </summary>
        public async Task<List<string>> GetAdAsync(List<string> _data)
        {
            try
            {
                using (var _httpClient = new HttpClient())
                {

                    _httpClient.DefaultRequestHeaders.Accept.Clear();
                    _httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    string jsonString = JsonConvert.SerializeObject(_data);



                    HttpResponseMessage response = await _httpClient.PostAsync(ServerServiceURL1 + "/api/GetAd", new StringContent(jsonString, Encoding.UTF8, "application/json"));



                    if (response.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
                    else
                    {
                        var data1 = new List<string>();
                        data1.Add("NOT OK");
                        return data1;
                    }
                }
            }
            catch (Exception ex)
            {
                var data1 = new List<string>();
                data1.Add("NOT OK");
                data1.Add(ex.ToString());
                return data1;
            }
        }


        /// <summary>
        /// Like GetAdAsync it skips the ping check; the body must be a JSON string, and any
        /// non-success status or exception gives "NOT OK".
        /// </summary>
        public async Task<string> AdClickedAsync(List<string> _data)
        {
            try
            {
                using (var _httpClient = new HttpClient())
                {

                    _httpClient.DefaultRequestHeaders.Accept.Clear();
                    _httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    string jsonString = JsonConvert.SerializeObject(_data);



                    HttpResponseMessage response = await _httpClient.PostAsync(ServerServiceURL1 + "/api/AdClicked", new StringContent(jsonString, Encoding.UTF8, "application/json"));



                    if (response.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                    else
                    {
                        return "NOT OK";
                    }
                }
            }
            catch (Exception)
            {
                return "NOT OK";
            }
        }

        /// <summary>
        /// Posts an empty text/html body to an absolute URL chosen by the caller, so it does not
        /// depend on the server pair or the ping state, and returns the raw body.
        /// </summary>
        public async Task<string> ReadWebResponseStringAsync(string _url)
        {
            try
            {
                using (var _httpClient = new HttpClient())
                {

                    _httpClient.DefaultRequestHeaders.Accept.Clear();
                    _httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/html"));



                    HttpResponseMessage response = await _httpClient.PostAsync(_url, new StringContent("", Encoding.UTF8, "text/html"));



                    if (response.IsSuccessStatusCode)
                        return await response.Content.ReadAsStringAsync();
                    else
                    {
                        return "NOT OK";
                    }
                }
            }
            catch (Exception)
            {
                return "NOT OK";
            }
        }

    }
}
