/*
 * Base of the machine operation sequence: Execute steps Process until it ends or the operation
 * completes, and Complete runs OnSkippedOrCompleted and the callback at most once, guarded by
 * IsDone. Skip completes early only when the operation is Skippable or running in background.
 */
using System.Collections;
using System.Collections.Generic;

public class MachineOperation 
{
	public MachineOperation()
	{
		AutoComplete = true;
	}

	public int Priority
	{
		get;
		set;
	}

	public bool Skippable
	{
		get;
		set;
	}

	public bool SkipBlock
	{
		get;
		set;
	}

	public bool RunInBackground
	{
		get;
		set;
	}

	public bool IsDone
	{
		get;
		private set;
	}

	public System.Action<MachineOperation> OnCompleteCallback
	{
		get;
		set;
	}

	public bool BlocksUIActions;

	protected bool AutoComplete
	{
		get;
		set;
	}

	protected bool WasSkipped
	{
		get;
		set;
	}

	public IEnumerator Execute()
	{
		if (IsDone)
		{
			yield break;
		}

		IEnumerator processEnumerator = Process();
		// IsDone is checked before each step, so a Complete from a callback or from Skip stops
		// Process at its next yield.
		while (!IsDone && processEnumerator.MoveNext())
		{
			yield return processEnumerator.Current;
		}

		// Subclasses that clear AutoComplete must call Complete themselves, otherwise IsDone stays
		// false.
		if (IsDone == false && AutoComplete == true)
		{
			Complete();
		}
	}


	public virtual bool Skip()
	{
		if (IsDone == true)
		{
			return false;
		}

		if (Skippable == false && RunInBackground == false)
		{
			return false;
		}

		OnSkipped();
		Complete();

		return true;
	}

	protected virtual IEnumerator Process()
	{
		Complete();
		yield break;
	}

	protected void Complete()
	{
		if (IsDone)
		{
			return;
		}

		IsDone = true;

		OnSkippedOrCompleted();

		if (OnCompleteCallback != null)
		{
			OnCompleteCallback(this);
		}
	}

	protected virtual void OnSkipped()
	{
		WasSkipped = true;
	}

	protected virtual void OnSkippedOrCompleted()
	{
	}
}
