using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void NewGameFromTheMenuShowsTheGameInterface()
	{
		Load("ContentManager");
		Assert.Contains("Play", Play("show"));
	}
}
