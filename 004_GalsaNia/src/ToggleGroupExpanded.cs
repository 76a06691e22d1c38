/*
 * Builds on ToggleGroup with deferred activation behaviour. At the end of the enabling frame, it
 * turns AutoSelection on if that is not already the active toggle, or otherwise re-submits the
 * active toggle when RefreshOnActivation is set. With KeepSelectionOnDeactivation, AutoSelection
 * is cleared after that first pass, so later enables keep the current selection. It also relays
 * toggle events through OnToggleValueChanged and can bind or unbind every child toggle.
 */
using GalsaNia.Quatatia.Modules.ToolTips;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggle group with additional functionality
///  - Can force a selection upon activation
///  - Triggers toggles on activation
/// </summary>
public class ToggleGroupExpanded : ToggleGroup
{
    public Toggle AutoSelection;
    public bool KeepSelectionOnDeactivation = false;
    public bool RefreshOnActivation = true;
    public Text Debuglabel;

    protected override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(LateEnable());
    }

    private IEnumerator LateEnable()
    {
        // Defers the work until after other objects enabled in the same frame have run their
        // OnEnable.
        yield return new WaitForEndOfFrame();
        EnableFunctionality();
    }

    private void EnableFunctionality()
    {
        if (AutoSelection != null && ActiveToggle != AutoSelection)
        {
            AutoSelection.isOn = true;
        }
        else if (RefreshOnActivation)
        {
            RefreshToggle();
        }
        if (KeepSelectionOnDeactivation)
        {
            AutoSelection = null;
        }
    }

    private void RefreshToggle()
    {
        var toggle = ActiveToggle;
        // Submits with null event data; nothing happens when no toggle is on.
        if (toggle != null)
            toggle.OnSubmit(null);
    }


    public Toggle ActiveToggle
    {
        // The first toggle that is on, or null when none is on.
        get { return ActiveToggles().FirstOrDefault(); }
    }

    public void ToggleEventTriggered(Toggle t, GameObject payload)
    {
        // Forwards the toggle and its payload to any subscribers; with none, the call does
        // nothing.
        if (OnToggleValueChanged != null)
        {
            OnToggleValueChanged(t, payload);
        }
    }

    public delegate void ToggleValueChanged(Toggle sender, GameObject payload);

    public event ToggleValueChanged OnToggleValueChanged;

    [ExecuteInEditMode]
    public void BindChildren()
    {
        ToggleGroup tg = this;
        // Passing true includes inactive children, as well as any Toggle on this object itself.
        Toggle[] toggles = GetComponentsInChildren<Toggle>(true);
        foreach (Toggle toggle in toggles)
        {
            toggle.group = tg;
            tg.RegisterToggle(toggle);
        }
    }

    public void UnbindChildren()
    {
        Toggle[] toggles = GetComponentsInChildren<Toggle>(true);
        foreach (Toggle toggle in toggles)
        {
            toggle.group = null;
        }
    }
}
