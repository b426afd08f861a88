using UnityEngine;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void Tutorial()
	{
		using (var play = new Play())
		{
			Assert.Equal(1, play.stat.tutor_played);
			Assert.Equal(1, play.stat.passiveUpgradesLevels[0]);
			Assert.Empty(Host.exceptions);
		}
	}
}
