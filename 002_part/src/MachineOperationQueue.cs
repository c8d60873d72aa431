using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Runs a spin's operations one at a time, as a coroutine on the UnityRunner. A queued operation
/// goes ahead of those with a lower Priority; a RunInBackground operation is started and the queue
/// moves straight on. A skip goes to the running operation and, while operations give way to it
/// and none is a SkipBlock, on to the ones queued after it.
/// </summary>
public class MachineOperationQueue
{
    private readonly List<MachineOperation> m_pending = new List<MachineOperation>();
    private readonly List<MachineOperation> m_background = new List<MachineOperation>();
    private bool m_running;

    public MachineOperation Current { get; private set; }

    /// <summary>
    /// True while an operation runs, waits its turn or runs in the background.
    /// </summary>
    public bool IsRunning
    {
        get
        {
            m_background.RemoveAll(o => o.IsDone);
            return m_running || m_background.Count > 0;
        }
    }

    /// <summary>
    /// True while the running operation keeps the player's UI actions (a bet change) waiting.
    /// </summary>
    public bool BlocksUIActions
    {
        get { return Current != null && Current.BlocksUIActions; }
    }

    public void Enqueue(MachineOperation operation)
    {
        int index = m_pending.FindIndex(o => o.Priority < operation.Priority);
        m_pending.Insert(index < 0 ? m_pending.Count : index, operation);

        if (!m_running)
        {
            m_running = true;
            UnityRunner.Instance.StartCoroutine(Run());
        }
    }

    /// <summary>
    /// Returns true when the running operation was skipped.
    /// </summary>
    public bool Skip()
    {
        foreach (MachineOperation operation in m_background.Where(o => !o.IsDone).ToList())
        {
            operation.Skip();
        }

        if (Current == null || !Current.Skip())
        {
            return false;
        }

        if (!Current.SkipBlock)
        {
            foreach (MachineOperation operation in m_pending.ToList())
            {
                if (!operation.Skip() || operation.SkipBlock)
                {
                    break;
                }
            }
        }
        return true;
    }

    private IEnumerator Run()
    {
        while (m_pending.Count > 0)
        {
            Current = m_pending[0];
            m_pending.RemoveAt(0);

            if (Current.RunInBackground)
            {
                m_background.Add(Current);
                UnityRunner.Instance.StartCoroutine(Current.Execute());
                continue;
            }

            yield return Current.Execute();
            // An operation that does not complete itself at the end of its process (AutoComplete
            // off) is waited for until its callbacks complete it.
            while (!Current.IsDone)
            {
                yield return null;
            }
        }

        Current = null;
        m_running = false;
    }
}
