/*
 * Runs the startup object and checks that GlobalObjects, LogoScreen and Title load in that order,
 * that the logo fades in and back out, and that Title loads 2.88 seconds after the logo, within
 * two 1/60 s frames.
 */
using UnityEngine;
using Xunit;

public class JobStartTests : GameTest
{
	[Fact]
	public void FirstLoadsGlobalObjectsThenTheLogoThenTitleAfterTheLogoTime()
	{
		float logoLoadedAt = -1;
		Material logo = new Material();
		scenes["LogoScreen"] = () => {
			logoLoadedAt = Time.time;
			Make<LogoScreen>("LogoScreen").logoMaterial = logo;
		};
		scenes["Title"] = () => Assert.InRange(Time.time - logoLoadedAt, 2.88f, 2.88f + 2f / 60f);
		Make<First>("First");

		Steps(30);
		Assert.Equal(1f, logo.color.a);
		Steps(170);

		Assert.Equal(new[] { "GlobalObjects", "LogoScreen", "Title" }, loaded);
		Assert.Equal(0f, logo.color.a);
		Assert.NotNull(SceneFlow.GetGlobalObjects());
		AssertNoErrors();
	}
}
