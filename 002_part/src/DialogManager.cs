using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows dialogs one at a time: a queued dialog shows when the ones before it have closed.
/// </summary>
public class DialogManager
{
    private readonly List<DialogView> m_current = new List<DialogView>();
    private readonly List<DialogView> m_queued = new List<DialogView>();

    public T CreateDialog<T>(string prefabName) where T : DialogView
    {
        return CreateDialog<T>(prefabName, string.Empty);
    }

    /// <summary>
    /// Makes the dialog of the named prefab, hidden until it is queued. The prefab's art is not
    /// shipped, so the dialog is made plain.
    /// </summary>
    public T CreateDialog<T>(string prefabName, string path) where T : DialogView
    {
        GameObject dialog = new GameObject(path + prefabName);
        dialog.SetActive(false);
        T view = dialog.AddComponent<T>();
        view.Manager = this;
        return view;
    }

    public void Queue(DialogView dialog)
    {
        Queue(dialog, false);
    }

    /// <summary>
    /// Shows the dialog, or queues it behind the one showing; toFront puts it first in the queue.
    /// </summary>
    public void Queue(DialogView dialog, bool toFront)
    {
        if (m_current.Count == 0)
        {
            Show(dialog);
        }
        else
        {
            m_queued.Insert(toFront ? 0 : m_queued.Count, dialog);
        }
    }

    public List<DialogView> GetCurrentDialogs()
    {
        return m_current;
    }

    public List<DialogView> GetQueuedDialogs()
    {
        return m_queued;
    }

    public void Close(DialogView dialog)
    {
        m_current.Remove(dialog);
        m_queued.Remove(dialog);
        Object.Destroy(dialog.gameObject);
        if (m_current.Count == 0 && m_queued.Count > 0)
        {
            DialogView next = m_queued[0];
            m_queued.RemoveAt(0);
            Show(next);
        }
    }

    private void Show(DialogView dialog)
    {
        m_current.Add(dialog);
        dialog.gameObject.SetActive(true);
    }
}
