/*
 * Drains the jackpot display over the given time, handing Complete to the slot UI as its finish
 * callback since AutoComplete is off; without a slot UI it completes at once.
 */
using System.Collections;

public class DrainJackpotOperation : MachineViewOperation
{
	public DrainJackpotOperation(SimpleMachineView view, float jackpotDrainTime)
		: base(view)
	{
		m_jackpotDrainTime = jackpotDrainTime;
		Skippable = true;
		SkipBlock = true;
		AutoComplete = false;
	}

	protected override IEnumerator Process()
	{
		if (View != null
			&& View.Root != null
			&& View.Root.UI != null
			&& View.Root.UI.CurrentSlotMachineUI != null)
		{
			View.Root.UI.CurrentSlotMachineUI.DrainJackpot(m_jackpotDrainTime, Complete);
		}
		else
		{
			Complete();
		}
		yield break;
	}

	readonly float m_jackpotDrainTime;
}
