/*
 * Runs an arbitrary action, if one was given, as a machine operation and completes immediately
 * after it returns.
 */
using System.Collections;

public class LambdaOperation : MachineOperation
{
	public LambdaOperation(System.Action lambda)
	{
		Lambda = lambda;
	}

	private System.Action Lambda
	{
		get;
		set;
	}

	protected override IEnumerator Process()
	{
		if (Lambda != null)
		{
			Lambda();
		}

		Complete();
		yield break;
	}
}
