/*
 * Grants rocket cards for the spin's bet, converted to int with Convert.ToInt32; completion comes
 * from the base AutoComplete once Process ends.
 */
using Engine;
using System;
using System.Collections;

public class DropRocketCardOperation : MachineViewOperation
{
	public DropRocketCardOperation(SimpleMachineView view, Spin spin, User user)
		: base(view)
	{
		Spin = spin;
		User = user;
	}

	protected override IEnumerator Process()
	{
		RocketCardManager.Instance.GrantSpinRocketCards(Convert.ToInt32(Spin.BetAmount));
		yield break;
	}

	private Spin Spin;

	private User User;
}
