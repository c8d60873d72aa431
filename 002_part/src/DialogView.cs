using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dialog: a title, a text and its buttons, shown by the DialogManager until it is closed.
/// </summary>
public class DialogView : MonoBehaviour
{
    public string Title;
    public string Text;
    public Dictionary<string, tk2dUIItem> Buttons = new Dictionary<string, tk2dUIItem>();

    public event Action OnDialogClosed;

    public DialogManager Manager { get; set; }

    /// <summary>
    /// Adds a button that runs the action when pressed.
    /// </summary>
    public tk2dUIItem AddButton(string name, Action onPress)
    {
        GameObject button = new GameObject(name);
        button.transform.SetParent(transform, false);
        tk2dUIItem item = button.AddComponent<tk2dUIItem>();
        item.OnClick += onPress;
        Buttons[name] = item;
        return item;
    }

    public void Close()
    {
        Manager.Close(this);
        if (OnDialogClosed != null)
        {
            OnDialogClosed();
        }
    }
}
