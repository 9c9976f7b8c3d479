/*
 * Tests GatewayClient.SendActivityXml against a LoopbackProxy, which records each HTTP request and
 * answers it with a canned SOAP envelope, so no real server is contacted. One test parses the
 * captured request body and checks the SyncXml envelope: command, authentication and packet
 * fields. A theory maps reply contents and HTTP status to the client's error codes. A last test
 * builds the authentication node directly. All tests share the DataFolder collection fixture.
 */
using System;
using System.Linq;
using System.Xml;
using SyncCenter;
using Xunit;

namespace AppCore.Tests
{
	/// <summary>
	/// Server 2 (dev) is the gateway's plain-http URL, so its SOAP calls reach the loopback proxy.
	/// </summary>
	[Collection("DataFolder")]
	public class GatewayClientTests
	{
		/// <summary>
		/// The device name is longer than 50 characters, so the request check can expect it to
		/// arrive shortened to exactly 50.
		/// </summary>
		const string Activity =
			"<jobClockNET><packet><device><deviceID>PC-1</deviceID><name>NNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNNN</name></device>" +
			"<sessions><session><rawEvents><rawEvent/></rawEvents></session></sessions></packet></jobClockNET>";

		/// <summary>
		/// Wraps the given text unescaped inside SyncXmlResult, so a test picks only the inner
		/// payload; a non-XML string such as "Service unavailable" gives a well-formed envelope
		/// whose result is plain text.
		/// </summary>
		static string SoapReply(string result)
		{
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
				"<SyncXmlResponse xmlns=\"http://services.eltario.net/\"><SyncXmlResult>" + result + "</SyncXmlResult></SyncXmlResponse></soap:Body></soap:Envelope>";
		}

		public GatewayClientTests()
		{
			// xUnit creates a new instance for each test, so every test starts from an empty
			// SyncCenter folder.
			DataFolder.Reset();
		}

		[Fact]
		public void ActivityIsSentAsSyncXmlWithCommandAndToken()
		{
			using (var proxy = new LoopbackProxy((line, body) => Tuple.Create(200, SoapReply("<jobClockNET xmlns=\"\"><messages/></jobClockNET>"))))
			{
				int result = GatewayClient.SendActivityXml(Activity, Constants.GATEWAY_SERVER_DEV, "a@b.example", "pw", "TOKEN");

				Assert.Equal(Constants.ERROR_NONE, result);
				var request = proxy.Requests.Single();
				Assert.Equal("POST http://services.dev.eltario.net/share/connect.asmx HTTP/1.1", request.Item1);
				var doc = new XmlDocument();
				doc.LoadXml(request.Item2);
				var ns = new XmlNamespaceManager(doc.NameTable);
				ns.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
				ns.AddNamespace("s", "http://services.eltario.net/");
				XmlNode root = doc.SelectSingleNode("/soap:Envelope/soap:Body/s:SyncXml/s:Xml/s:jobClockNET", ns);
				Assert.Equal("Activity", root.SelectSingleNode("s:command/@method", ns).Value);
				Assert.Equal("set", root.SelectSingleNode("s:command/@type", ns).Value);
				Assert.Equal("TOKEN", root.SelectSingleNode("s:authentication/s:deviceID", ns).InnerText);
				// When a token is passed it goes into deviceID, and the email element is sent
				// empty.
				Assert.Equal("", root.SelectSingleNode("s:authentication/s:email", ns).InnerText);
				Assert.Equal(50, root.SelectSingleNode("s:packet/s:device/s:name", ns).InnerText.Length);
				Assert.NotEmpty(root.SelectSingleNode("s:packet/@createdDate", ns).Value);
			}
		}

		/// <summary>
		/// An Error message with id 200 yields login failure even after an Info message; Info alone
		/// yields no error; status 500 yields a connect failure despite a valid body; a non-XML
		/// result yields a parse error.
		/// </summary>
		[Theory]
		[InlineData("<jobClockNET xmlns=\"\"><messages><message type=\"Info\" id=\"1\">hello</message><message type=\"Error\" id=\"200\">bad login</message></messages></jobClockNET>", 200, Constants.ERROR_LOGIN_FAILED)]
		[InlineData("<jobClockNET xmlns=\"\"><messages><message type=\"Info\" id=\"1\">hello</message></messages></jobClockNET>", 200, Constants.ERROR_NONE)]
		[InlineData("<jobClockNET xmlns=\"\"/>", 500, Constants.ERROR_CONNECT_FAILED)]
		[InlineData("Service unavailable", 200, Constants.ERROR_XML_PARSE)]
		public void ReplyGivesTheGatewayErrorCode(string result, int status, int expected)
		{
			using (new LoopbackProxy((line, body) => Tuple.Create(status, SoapReply(result))))
			{
				Assert.Equal(expected, GatewayClient.SendActivityXml(Activity, Constants.GATEWAY_SERVER_DEV, "a@b.example", "pw", null));
			}
		}

		[Fact]
		public void AuthenticationCarriesEmailAndPasswordWithoutToken()
		{
			var doc = new XmlDocument();

			XmlElement auth = WebService.CreateNodeAuthentication(doc, "a@b.example", "pw", null);

			// With a null token no deviceID element is created, and email and password carry the
			// login instead.
			Assert.Null(auth.SelectSingleNode("deviceID"));
			Assert.Equal("a@b.example", auth.SelectSingleNode("email").InnerText);
			Assert.Equal("pw", auth.SelectSingleNode("password").InnerText);
		}
	}
}
