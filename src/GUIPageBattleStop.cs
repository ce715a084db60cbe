/// <summary>
/// Popup that pauses the battle while it has focus and resumes it when it is hidden or closed.
/// </summary>
public class GUIPageBattleStop : GUIPage
{
	public override void OnFocus()
	{
		base.OnFocus();

		StopBattle(true);
	}

	public override void OnHide()
	{
		base.OnHide();

		StopBattle(false);
	}
}
