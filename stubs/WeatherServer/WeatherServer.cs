// Stand-in for the weather web service (Weather.asmx): SOAP 1.1 on 127.0.0.1, answering the three calls that
// the Weather control and LocationSearch make from a forecast file it is given (<Cities><City Id Name StateAbbr
// Zip ...><DailyForecast><Day .../></DailyForecast></City>...</Cities>). GetWeather2 finds a city by postcode,
// by city and state, by airport code or by the nearest latitude/longitude; GetWeatherByLocationID by its Id;
// GetWeatherCSZ answers the location search with a FORECAST element naming the city's LOCATIONID.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace WeatherServer
{
    public class WeatherServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "https://www.timeservices.example/";
        private readonly HttpListener _listener = new HttpListener();
        private readonly XDocument _forecast;

        /// <summary>prefix such as "http://127.0.0.1:8082/"; forecastFile holds the Cities document.</summary>
        public WeatherServer(string prefix, string forecastFile)
        {
            Prefix = prefix;
            _forecast = XDocument.Load(forecastFile);
            _listener.Prefixes.Add(prefix);
        }

        public string Prefix { get; private set; }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                // Every request under the prefix is answered, whatever its path or HTTP method,
                // while the real service answers at its Weather.asmx address.
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // listener closed
            }
            XDocument response;
            try
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    response = Handle(XDocument.Parse(reader.ReadToEnd()));
                }
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 500;
                response = Envelope(new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message)));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(response.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private XDocument Handle(XDocument request)
        {
            // The call is chosen by the name of the Body's first element, and the SOAPAction
            // header is not read, while an ASP.NET .asmx service routes on SOAPAction by default.
            XElement call = request.Root.Element(Soap + "Body").Elements().First();
            Func<string, string> arg = name => ((string)call.Element(Service + name) ?? string.Empty).Trim();
            string method = call.Name.LocalName;
            XElement city;
            switch (method)
            {
                case "GetWeather2":
                    city = Find(arg("zipcode"), arg("city"), arg("state"), arg("airportCode"), Decimal(arg("latitude")), Decimal(arg("longitude")));
                    return Envelope(new XElement(Service + method + "Response", Cities(city)));
                case "GetWeatherByLocationID":
                    city = Cities().FirstOrDefault(c => Same((string)c.Attribute("Id"), arg("locationID")));
                    return Envelope(new XElement(Service + method + "Response", Cities(city)));
                case "GetWeatherCSZ":
                    city = Find(arg("zipcode"), arg("city"), arg("state"), string.Empty, 0, 0);
                    string forecast = city == null ? string.Empty : new XElement("FORECAST", new XAttribute("LOCATIONID", (string)city.Attribute("Id")),
                        new XAttribute("CITY", (string)city.Attribute("Name") ?? string.Empty), new XAttribute("STATE", (string)city.Attribute("StateAbbr") ?? string.Empty)).ToString();
                    return Envelope(new XElement(Service + method + "Response", new XElement(Service + method + "Result", forecast)));
                default:
                    throw new InvalidOperationException("Unknown method " + method);
            }
        }

        private System.Collections.Generic.IEnumerable<XElement> Cities()
        {
            return _forecast.Root.Elements("City");
        }

        /// <summary>The Cities document with the one city found (none when nothing matched).</summary>
        private XElement Cities(XElement city)
        {
            return new XElement("Cities", city);
        }

        private XElement Find(string zipcode, string cityName, string state, string airportCode, decimal latitude, decimal longitude)
        {
            if (zipcode.Length > 0)
                return Cities().FirstOrDefault(c => Same((string)c.Attribute("Zip"), zipcode));
            if (cityName.Length > 0 && state.Length > 0)
                return Cities().FirstOrDefault(c => Same((string)c.Attribute("Name"), cityName) && Same((string)c.Attribute("StateAbbr"), state));
            if (airportCode.Length > 0)
                return Cities().FirstOrDefault(c => Same((string)c.Attribute("AirportCode"), airportCode));
            if (latitude != 0 && longitude != 0)
                return Cities().Where(c => c.Attribute("Latitude") != null && c.Attribute("Longitude") != null)
                    .OrderBy(c => Math.Pow((double)(Decimal((string)c.Attribute("Latitude")) - latitude), 2) + Math.Pow((double)(Decimal((string)c.Attribute("Longitude")) - longitude), 2))
                    .FirstOrDefault();
            return null;
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static decimal Decimal(string value)
        {
            decimal result;
            return decimal.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        private static XDocument Envelope(XElement body)
        {
            return new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body)));
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("WeatherServer <port> <forecast.xml>");
                return;
            }
            string prefix = string.Format("http://127.0.0.1:{0}/", args[0]);
            using (WeatherServer server = new WeatherServer(prefix, args[1]))
            {
                server.Start();
                Console.WriteLine("Weather service stand-in at {0}Weather.asmx (appSetting applications = {0}); Enter stops it.", prefix);
                if (Console.ReadLine() == null) // input ended (started with &): serve until the process is ended
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
