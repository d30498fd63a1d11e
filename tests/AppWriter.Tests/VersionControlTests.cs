/*
 * Checks that VersionControl reports an update with the fixture server's starting version, but not
 * after the server's latest version is set to 1.0.0.
 */
using Xunit;

namespace AppWriter.Tests
{
	public class VersionControlTests : IClassFixture<ServicesFixture>
	{
		private readonly ServicesFixture _services;

		public VersionControlTests(ServicesFixture services)
		{
			_services = services;
		}

		[Fact]
		public void NewVersionAvailable_OnlyWhenTheServicesNameANewerVersion()
		{
			var versionControl = new VersionControl(new AppWriterService(_services.Configuration));

			Assert.True(versionControl.NewVersionAvailable().Result);

			// xUnit shares one fixture across this class's tests, so this change stays for them.
			_services.Server.LatestVersion = "1.0.0";
			Assert.False(versionControl.NewVersionAvailable().Result);
		}
	}
}
