/*
 * Starts the machine's music fade and finishes at once through AutoComplete, without waiting for
 * the fade.
 */
using System.Collections;

public class FadeOutCurrentMachineMusicOperation : MachineViewOperation
{
	public FadeOutCurrentMachineMusicOperation(SimpleMachineView view)
		: base(view)
	{
		Skippable = false;
	}

	protected override IEnumerator Process()
	{
		View.Root.StartFadeMusic();

		yield break;
	}
}
