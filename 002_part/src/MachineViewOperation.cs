/*
 * Adds the machine view to an operation; Config reads the view's machine config and is null when
 * there is no view.
 */
using Engine;

public abstract class MachineViewOperation : MachineOperation
{
	public MachineViewOperation(SimpleMachineView view)
	{
		View = view;
	}

	public SimpleMachineView View
	{
		get;
		private set;
	}

	public SlotConfig Config
	{
		get
		{
			if (View == null)
			{
				return null;
			}

			return View.Machine.Config;
		}
	}
}
