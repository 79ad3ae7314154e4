/*
 * Shows a confirm dialog with heading and description text, and runs the confirm or cancel
 * callback when resolved. Resolve then clears both callbacks via Reset, so each runs at most once
 * per Open.
 */
using System;
using Pelnevia.CommonInterfaces;
using UnityEngine;
using UnityEngine.UI;

public partial class ConfirmDialog :PopupWindowBase
{
    [SerializeField]
    private Text m_dialogHeading;
    [SerializeField]
    private Text m_dialogDescription;
    private Action onConfirm;
    private Action onCancel;
    
    /// <summary>
    /// Passes the one action as both confirm and cancel, so it runs whichever way the dialog
    /// resolves.
    /// </summary>
    public void Open(string a, string b, Action c)
    {
        Open(a, b, c, c);
    }

    public void Open(string heading, string description, Action confirm, Action cancel)
    {
        m_dialogHeading.text = heading;
        m_dialogDescription.text = description;
        onConfirm = confirm;
        onCancel = cancel;
        OpenWindow();
    }

    public void Reset()
    {
        onConfirm = null;
        onCancel = null;
        InitializeWindow();
    }

    public void Resolve(bool a)
    {
        if (a)
        {
            if (onConfirm != null)
            {
                onConfirm();
            }
        }
        else if (onCancel != null)
        {
            onCancel();
        }
        Reset();
    }
}
