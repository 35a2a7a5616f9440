using UnityEngine;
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
		Assert.True(GameSession.Until(() => LoginControl.GetInstance() != null && LoginControl.GetInstance().LoginBtnPanel.activeSelf));
		LoginControl login = LoginControl.GetInstance();
		Assert.Equal("Login", Engine.LoadedScene);
		Assert.Equal("Enter Game", login.EnterGameBtn.title.text);
		Assert.Equal("Notice", login.NoticeBtn.title.text);
		Assert.True(login.EnterGameBtn.isEnabled);
		Assert.Equal("Local", login.ChangeServerBtn.transform.Find("Label").GetComponent<UILabel>().text);
	}
}
