/*
 * Tests UpdateHelper against a LoopbackProxy that stands in for the update server. The tests check
 * the request it sends, the release fields it parses, the null result when the server fails, and
 * the version-range rule in ReleaseInfo.
 */
using System;
using System.Linq;
using SyncCenter;
using Xunit;

namespace AppCore.Tests
{
	[Collection("DataFolder")]
	public class UpdateHelperTests
	{
		/// <summary>
		/// This manifest has two releases. Only the second carries a licenseName, so the first must
		/// read it as null.
		/// </summary>
		const string Manifest =
			"<autoupdate><releases>" +
			"<release guid=\"483F90BF-77D0-4E10-AFD1-826CE46B5DB3\" version=\"4.1.0.0\" minVersion=\"4.0.0.0\" maxVersion=\"4.0.9.9\" canDisable=\"false\" requiresActivation=\"false\" listPosition=\"0\">" +
			"<name>SyncCenter</name><path></path><type></type><file size=\"1000\">483F90BF-77D0-4E10-AFD1-826CE46B5DB3.zip</file></release>" +
			"<release guid=\"3C014252-FA99-49AE-A7C1-62429A2DAA51\" version=\"2.0.0.0\" minVersion=\"1.0.0.0\" maxVersion=\"1.9.0.0\" canDisable=\"true\" requiresActivation=\"true\" listPosition=\"3\">" +
			"<name>FastTrakker</name><licenseName>FastTrakker</licenseName><path>FastTrakker/ModuleFastTrakker.dll</path><type>ModuleAddIns.ModuleFastTrakker</type><file size=\"2345\">ft.zip</file></release>" +
			"</releases></autoupdate>";

		public UpdateHelperTests()
		{
			DataFolder.Reset();
		}

		[Fact]
		public void ReadsTheReleaseManifestFromTheUpdateServer()
		{
			// The proxy answers every request with Manifest, so the request line checked below is
			// exactly the URL that UpdateHelper builds.
			using (var proxy = new LoopbackProxy((line, body) => Tuple.Create(200, Manifest)))
			{
				var releases = new UpdateHelper().GetReleaseList();

				// Single() also checks that only one request was made.
				Assert.Equal("GET http://downloads.example/SyncCenter/Version4.xml HTTP/1.1", proxy.Requests.Single().Item1);
				Assert.Equal(2, releases.Count);
				ReleaseInfo ft = releases[1];
				Assert.Equal(new Guid("3C014252-FA99-49AE-A7C1-62429A2DAA51"), ft.Guid);
				Assert.Equal("FastTrakker", ft.LicenseName);
				Assert.True(ft.RequiresActivation);
				Assert.Equal(3, ft.ListPosition);
				Assert.Equal(2345, ft.FileSize);
				Assert.Equal("ft.zip", ft.Filename);
				Assert.Null(releases[0].LicenseName);
			}
		}

		[Fact]
		public void NoListWhenTheServerFails()
		{
			// With a 404 and an empty body, both calls must return null rather than throw.
			using (new LoopbackProxy((line, body) => Tuple.Create(404, "")))
			{
				Assert.Null(new UpdateHelper().GetReleaseList());
				Assert.Null(new UpdateHelper().GetLatestReleaseForModule(Constants.MODULE_GUID_SYNC_CENTER));
			}
		}

		[Theory]
		[InlineData("1.5.0.0", true)]   // older, inside min..max
		[InlineData("1.0.0.0", true)]   // at min
		[InlineData("2.0.0.0", false)]  // already current
		[InlineData("0.9.0.0", false)]  // below min
		[InlineData("1.9.0.1", false)]  // above max
		public void UpdateIsAvailableOnlyForANewerVersionWithinRange(string installed, bool expected)
		{
			var release = new ReleaseInfo() { Version = new Version(2, 0, 0, 0), MinVersion = new Version(1, 0, 0, 0), MaxVersion = new Version(1, 9, 0, 0) };

			Assert.Equal(expected, release.IsUpdateAvailableForVersion(new Version(installed)));
		}
	}
}
