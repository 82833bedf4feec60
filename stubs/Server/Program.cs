// Stand-in for the maker's servers and the public-IP location service: one small HTTP server on
// a loopback address, answering each request as the app reads it, from the tables in data/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace Server
{
    public class StandInServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, decimal> rates;
        readonly List<string[]> ads;
        readonly Dictionary<string, string[]> locations;
        int nextAd;
        public readonly List<List<string>> Clicks = new List<List<string>>();

        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            new StandInServer(address);
            Console.WriteLine("stand-in server on " + address);
            Thread.Sleep(Timeout.Infinite);
        }

        static IEnumerable<string[]> Table(string name) =>
            File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "data", name))
                .Where(l => l.Trim() != "" && !l.StartsWith("#")).Select(l => l.Split(','));

        public StandInServer(string address)
        {
            rates = Table("rates.csv").ToDictionary(r => r[0], r => decimal.Parse(r[1], CultureInfo.InvariantCulture));
            ads = Table("ads.csv").ToList();
            locations = Table("locations.csv").ToDictionary(r => r[0], r => r);
            listener.Prefixes.Add(address.EndsWith("/") ? address : address + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { var context = listener.GetContext(); ThreadPool.QueueUserWorkItem(_ => { try { Answer(context); } catch (HttpListenerException) { } }); }
                    catch (HttpListenerException) { }
                    catch (ObjectDisposedException) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Close();

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = request.Url.AbsolutePath.Trim('/').Split('/').Last();
            int status = 200;
            string reply;
            string type = "application/json";
            switch (request.HttpMethod + " " + path)
            {
                case "GET ping":
                    reply = "OK";
                    type = "text/plain";
                    break;
                case "POST post-test":
                    reply = JsonConvert.SerializeObject(JsonConvert.DeserializeObject<string>(body));
                    break;
                case "GET currency-list":
                    reply = JsonConvert.SerializeObject(rates.Keys);
                    break;
                case "GET currency-exchange-rates":
                    string from = request.QueryString["fromCurr"] ?? "", to = request.QueryString["toCurr"] ?? "";
                    if (rates.ContainsKey(from) && rates.ContainsKey(to))
                        reply = JsonConvert.SerializeObject((rates[to] / rates[from]).ToString("0.######", CultureInfo.InvariantCulture));
                    else
                    {
                        status = 404;
                        reply = JsonConvert.SerializeObject("unknown currency");
                    }
                    break;
                case "POST appcomment":
                    // The device check sets the product's expiry, so it is the licence check: it always refuses.
                    var device = JsonConvert.DeserializeObject<List<string>>(body);
                    Console.WriteLine("appcomment refused: " + device.FirstOrDefault());
                    var refusal = Enumerable.Repeat("", 17).ToList();
                    refusal[0] = "REFUSED";
                    refusal[3] = "device not registered";
                    refusal[9] = "DENIED";
                    reply = JsonConvert.SerializeObject(refusal);
                    break;
                case "POST get-ad":
                    var ad = ads[Interlocked.Increment(ref nextAd) % ads.Count];
                    reply = JsonConvert.SerializeObject(new[] { "OK", ad[1], ad[2], ad[3], ad[4], ad[5], ad[0], ad[6] });
                    break;
                case "POST post-adclick":
                    var click = JsonConvert.DeserializeObject<List<string>>(body);
                    lock (Clicks) Clicks.Add(click);
                    Console.WriteLine("ad click: " + string.Join(" ", click));
                    reply = JsonConvert.SerializeObject("OK");
                    break;
                case "POST location":
                    string caller = request.RemoteEndPoint.Address.ToString();
                    if (locations.TryGetValue(caller, out var place))
                    {
                        type = "text/xml";
                        reply = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Response><ip>" + caller + "</ip><countryName>" + place[1] +
                                "</countryName><regionName>" + place[2] + "</regionName><city>" + place[3] + "</city><zip>" + place[4] + "</zip></Response>";
                    }
                    else
                    {
                        status = 404;
                        reply = "unknown address";
                    }
                    break;
                default:
                    status = 404;
                    reply = "not found";
                    break;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = type + "; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
