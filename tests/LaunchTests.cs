/*
 * Checks, through the shared game session, that launch ends on the Login scene with its enter,
 * notice and server labels set and enter enabled.
 */
using Xunit;

[Collection("Game")]
public class LaunchTests
{
	readonly GameSession session;

	public LaunchTests(GameSession session)
	{
		this.session = session;
	}

	[Fact]
	public void LaunchGoesFromIntroThroughPatcherToTheLoginScreen()
	{
		Assert.Equal("Login", session.LaunchScene);
		Assert.Equal("Enter Game", session.EnterLabel);
		Assert.Equal("Notice", session.NoticeLabel);
		Assert.Equal("Local", session.ServerLabel);
		Assert.True(session.EnterEnabled);
	}
}
