using UnityEngine;
using Xunit;

public class JobStartTests : GameTest
{
	[Fact]
	public void FirstLoadsGlobalObjectsThenTheLogoThenTitleAfterTheLogoTime()
	{
		float logoLoadedAt = -1;
		scenes["LogoScreen"] = () => { logoLoadedAt = Time.time; Make<LogoScreen>("LogoScreen"); };
		scenes["Title"] = () => Assert.InRange(Time.time - logoLoadedAt, 2.88f, 2.88f + 2f / 60f);
		Make<First>("First");

		Steps(200);

		Assert.Equal(new[] { "GlobalObjects", "LogoScreen", "Title" }, loaded);
		Assert.NotNull(SceneFlow.GetGlobalObjects());
		AssertNoErrors();
	}
}
