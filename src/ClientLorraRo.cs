/*
 * Sends HTTP requests to one of two server base URLs and turns every outcome into plain strings or
 * string lists. The constructor puts the India URL first for users whose country name is India and
 * the world URL first for everyone else. PingAsync checks the active server with a GET that must
 * return "OK" and a POST echo test; when a check fails it swaps the URLs with switchServer,
 * retries once and stores the result in App.IsAlternativeServerActiveNow. The private ping flag
 * keeps a successful check, so the guarded calls ping only until one succeeds. Failures come back
 * as markers such as "DB_ERROR" or "No Connection" rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http.Headers;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.App;
using Android.Net;

namespace CashCalC_Plus
{
    public class ClientLorraRo
    {
        string BackUpServiceURL = "";
        /// <summary>
        /// Base URL of the server in use; every endpoint path is appended to it directly, with no
        /// separator added here.
        /// </summary>
        string ServerServiceURL1 = "";
        /// <summary>
        /// The standby URL; switchServer swaps it with ServerServiceURL1.
        /// </summary>
        string ServerServiceURL2 = "";
        /// <summary>
        /// True while the two URLs are swapped from the constructor's country-based order.
        /// </summary>
        bool IsAlternateServerIsActive = false;
        /// <summary>
        /// Set by PingAsync and read by the guarded calls; once it is true they stop pinging before
        /// each request.
        /// </summary>
        bool ping;

        public ClientLorraRo()
        {
            // ToUpper makes the comparison ignore case, so "india" and "India" both pick the India
            // server first.
            if (DATABASE.GetUserCountryName().ToUpper() == "INDIA")   // server based on country
            {
                ServerServiceURL1 = App.ServerIndiaURL;
                ServerServiceURL2 = App.ServerWorldURL;
            }
            else
            {
                ServerServiceURL1 = App.ServerWorldURL;
                ServerServiceURL2 = App.ServerIndiaURL;
            }

            // A new instance starts on whichever server an earlier instance last confirmed,
            // because PingAsync writes the swap state back into App.
            if (App.IsAlternativeServerActiveNow) switchServer();
        }

        public bool IsAlternativeServerActiveNow { get => IsAlternateServerIsActive; }
        public string GetActiveServiceURL { get => ServerServiceURL1; }

        //if true server OK   
        public async Task<bool> PingAsync()
        {
            // Phase one: only a successful response whose body is exactly "OK" passes.
            string result = await PingServerAsync();
            // Cleared first, so a failed check leaves ping false even if an earlier check had
            // succeeded.
            ping = false;
            if (result != "OK")
            {
                // The swap stays in place even if the retry also fails, so later calls use the
                // second server.
                switchServer();

                result = await PingServerAsync();

                if (result == "OK")
                {
                    ping = true;
                    App.IsAlternativeServerActiveNow = IsAlternateServerIsActive;
                }
            }
            else ping = true;

            // Phase two runs only if phase one passed on some server. If the primary failed the
            // ping but the secondary passed, a failing echo here swaps back to the primary and
            // retries the echo there.
            if (ping)
            {
                ping = false;
                string res = await PostTestAsync("Test connection =  詹姆斯·马宏_&_苏里亚·莫西");
                // The server must send the posted text back unchanged; an error string or
                // exception text from PostTestAsync never matches.
                if (res != "Test connection =  詹姆斯·马宏_&_苏里亚·莫西")
                {
                    switchServer();

                    res = await PostTestAsync("Test connection =  詹姆斯·马宏_&_苏里亚·莫西");

                    if (res  == "Test connection =  詹姆斯·马宏_&_苏里亚·莫西")
                    {
                        ping = true;
                        App.IsAlternativeServerActiveNow = IsAlternateServerIsActive;
                    }
                }
                else ping = true;
            }

            return ping;
        }
        /// <summary>
        /// Swaps the URLs and toggles the flag, so two calls restore the original order and state.
        /// </summary>
        public void switchServer()
        {
            string temp = ServerServiceURL1;
            ServerServiceURL1 = ServerServiceURL2;
            ServerServiceURL2 = temp;

            if (IsAlternateServerIsActive == false) IsAlternateServerIsActive = true;
            else IsAlternateServerIsActive = false;
        }

        async Task<string> PingServerAsync()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Clear();
                    // A new HttpClient is created and disposed for each request here and in every
                    // method below.
                    HttpResponseMessage rs = await client.GetAsync(ServerServiceURL1 + "ping");
                    if (rs.IsSuccessStatusCode)
                    {
                        return await rs.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        // Only non-success statuses reach this line, so the returned status name
                        // (for example "NotFound") can never equal "OK".
                        return rs.StatusCode.ToString();
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as no network or a bad URL, becomes this marker, which
                // PingAsync treats as a failure.
                return "DB_ERROR";
            }
        }

        async Task<string> PostTestAsync(string _Data)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // The plain string is sent as a JSON string literal, with quotes and escapes,
                    // and the reply is parsed the same way before it is compared.
                    string data = JsonConvert.SerializeObject(_Data);
                    var buffer = System.Text.Encoding.ASCII.GetBytes(data);
                    HttpResponseMessage rs = await client.PostAsync(ServerServiceURL1 + "post-test", new StringContent(data, Encoding.UTF8, "application/json"));
                    if (rs.IsSuccessStatusCode)
                    {
                        string resp = await rs.Content.ReadAsStringAsync();
                        string test = JsonConvert.DeserializeObject<string>(resp);
                        return test;
                    }
                    else
                    {
                        return "DB_ERROR";
                    }

                }
            }
            catch (Exception ex)
            {
                // Returns the exception text; it cannot match the test string, so PingAsync counts
                // it as a failure.
                return ex.ToString();
            }
        }

        async Task<string> EncryptStringAsync(string data)
        {
            // Guarded calls run PingAsync only while ping is false; a failed check returns the
            // marker and no request is sent.
            if (!ping) if (await PingAsync() == false) return "No Connection";

            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Clear();
                    // The str value is escaped, so spaces, '+' and '&' reach the server as typed.
                    HttpResponseMessage rs = await client.GetAsync(ServerServiceURL1 + "get-encryptstring?str=" + Uri.EscapeDataString(data) + "&pass=2753659847");
                    if (rs.IsSuccessStatusCode)
                    {
                        string responseData = await rs.Content.ReadAsStringAsync();
                        // Unlike GetExchangeRateAsync, the body is returned as raw text, not
                        // parsed as JSON.
                        return responseData;
                    }
                    else
                    {
                        // A failed status returns its name, not "DB_ERROR", so callers see values
                        // such as "InternalServerError".
                        return rs.StatusCode.ToString();
                    }
                }
            }
            catch (Exception)
            {
                return "DB_ERROR";
            }
        }

        /// <summary>
        /// Returns the server's JSON string reply, or "No Connection" or "DB_ERROR"; the currency
        /// codes go into the query exactly as passed.
        /// </summary>
        public async Task<string> GetExchangeRateAsync(string From, string To)
        {
            if (!ping) if (await PingAsync() == false) return "No Connection";

            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage rs = await client.GetAsync(ServerServiceURL1 + "currency-exchange-rates/?fromCurr=" + From + "&toCurr=" + To );
                    if (rs.IsSuccessStatusCode)
                    {
                        string responseData = await rs.Content.ReadAsStringAsync();
                        string temp = JsonConvert.DeserializeObject<string>(responseData);
                        return temp;
                    }
                    else
                    {
                        return "DB_ERROR";
                    }

                }
            }
            catch (Exception)
            {
                return "DB_ERROR";
            }
        }

        /// <summary>
        /// On failure the list's first element is the marker, so callers must check element 0
        /// before using the list as currency names.
        /// </summary>
        public async Task<List<string>> GetExchangeRateCurrencyList()
        {
            if (!ping) if (await PingAsync() == false)
            { List<string> Lst = new List<string>(); Lst.Add("No Connection"); return Lst; }

            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage rs = await client.GetAsync(ServerServiceURL1 + "currency-list");
                    if (rs.IsSuccessStatusCode)
                    {
                        string resp = await rs.Content.ReadAsStringAsync();
                        List<string> list = JsonConvert.DeserializeObject<List<string>>(resp);

                        return list;
                    }
                    else
                    {
                        List<string> sa = new List<string>(); sa.Add("DB_ERROR"); return sa;
                    }

                }
            }
            catch (Exception ex)
            {
                List<string> Lst = new List<string>();
                Lst.Add("DB_ERROR");
                // Exceptions add a second element holding the full exception text after
                // "DB_ERROR".
                Lst.Add(ex.ToString());
                return Lst;
            }
        }

        /// <summary>
        /// Posts the list as a JSON array to the appcomment endpoint and returns the server's JSON
        /// string array, with the same marker rules as GetExchangeRateCurrencyList.
        /// </summary>
        public async Task<List<string>> AppComAsync(List<string> _Data)
        {
            if (!ping) if (await PingAsync() == false)
            { List<string> Lst = new List<string>(); Lst.Add("No Connection"); return Lst; }

            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    string data = JsonConvert.SerializeObject(_Data);
                    var buffer = System.Text.Encoding.ASCII.GetBytes(data);
                    HttpResponseMessage rs = await client.PostAsync(ServerServiceURL1 + "appcomment", new StringContent( data , Encoding.UTF8, "application/json"));
                    if (rs.IsSuccessStatusCode)
                    {
                        string resp = await rs.Content.ReadAsStringAsync();
                        List<string> list = JsonConvert.DeserializeObject<List<string>>(resp);

                        return list;
                    }
                    else
                    {
                        List<string> sa = new List<string>(); sa.Add("DB_ERROR"); return sa;
                    }
                }
            }
            catch (Exception ex)
            {
                List<string> Lst = new List<string>();
                Lst.Add("DB_ERROR");
                Lst.Add(ex.ToString());
                return Lst;
            }
        }
  
        /// <summary>
        /// Has no ping guard, so it posts to the current URL even if the server was never checked;
        /// failures still come back as "DB_ERROR" lists.
        /// </summary>
        public async Task<List<string>> GetAdAsync(List<string> _data)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    string data = JsonConvert.SerializeObject(_data);
                    HttpResponseMessage rs = await client.PostAsync(ServerServiceURL1 + "get-ad", new StringContent(data, Encoding.UTF8, "application/json"));
                    if (rs.IsSuccessStatusCode)
                    {
                        string resp = await rs.Content.ReadAsStringAsync();
                        List<string> list = JsonConvert.DeserializeObject<List<string>>(resp);

                        return list;
                    }
                    else
                    {
                        List<string> sa = new List<string>(); sa.Add("DB_ERROR"); return sa;
                    }
                }
            }
            catch (Exception ex)
            {
                List<string> Lst = new List<string>();
                Lst.Add("DB_ERROR");
                Lst.Add(ex.ToString());
                return Lst;
            }
        }

        /// <summary>
        /// Posts the list as JSON and returns the server's JSON string reply, or "DB_ERROR" for a
        /// failed status or an exception; no ping check is made first.
        /// </summary>
        public async Task<string> AdClickedAsync(List<string> _data)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    string data = JsonConvert.SerializeObject(_data);
                    HttpResponseMessage rs = await client.PostAsync(ServerServiceURL1 + "post-adclick", new StringContent(data, Encoding.UTF8, "application/json"));
                    if (rs.IsSuccessStatusCode)
                    {
                        string resp = await rs.Content.ReadAsStringAsync();
                        string suc = JsonConvert.DeserializeObject<string>(resp);

                        return suc;
                    }
                    else
                    {
                        return "DB_ERROR";
                    }
                }
            }
            catch (Exception)
            {
                return "DB_ERROR";
            }
        }

        /// <summary>
        /// Ignores both server URLs: it posts an empty text/html body to the given full URL and
        /// returns the raw response body, or "DB_ERROR" on failure.
        /// </summary>
        public async Task<string> ReadWebResponseStringAsync(string _url)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/html"));
                    HttpResponseMessage rs = await client.PostAsync(_url, new StringContent("", Encoding.UTF8, "text/html"));
                    if (rs.IsSuccessStatusCode)
                    {
                        string resp = await rs.Content.ReadAsStringAsync();
                        return resp;
                    }
                    else
                    {
                        return "DB_ERROR";
                    }
                }
            }
            catch (Exception)
            {
                return "DB_ERROR";
            }
        }
    }
}
