using Xunit;

public class BootTests
{
	[Fact]
	public void BaseUrlNamesTheSymfonyFrontController()
	{
		Assert.Equal("http://127.0.0.1:8080/symfony/web/app.php/", Boot.GetBaseUrl("127.0.0.1:8080"));
	}
}
