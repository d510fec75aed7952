/*
 * A clamped number picker driven by two arrow containers. When the cursor enters an arrow, that
 * arrow becomes the selected container and the control takes focus. A mouse press steps the value
 * once, and holding the button ticks a timer that repeats the step ever faster. Every write goes
 * through CurrentValue, which clamps, clicks, raises ValueChanged and redraws the label,
 * optionally through a ValueConverter. OnControlStart finds the arrows, so it must run before
 * RegisterButtonsAsContainers.
 */
using UnityEngine;
using System;

[AddComponentMenu("Scripts/GUI/Options/UI Numeric Up Down")]
public class UINumericUpDown : UIControl
{
    public float           minValue = 0.0f;
    public float           maxValue = 100.0f;
    public float           increment = 1.0f;
    public float           startingValue = 0.0f;
    /// <summary>
    /// Seconds before the first repeat; later repeats shorten from this.
    /// </summary>
    public float           selectionTimeout = 0.500f;
    public AudioClip       clickSFX;
    public FloatGOHandler  ValueChanged;

    private float              currentValue = 0.0f;
    private Timer              selectionTimer = new Timer();
    private UILabel            headerLabel = null;
    private UILabel            valueLabel = null;
    private UIContainer        downVisual = null;
    private UIContainer        upVisual = null;
    private UIContainer        selectedContainer = null;
    /// <summary>
    /// Counts repeats since the press began. It drives the speed-up and resets on release or when
    /// selection stops.
    /// </summary>
    private int                consecutiveActions = 0;
    private bool               cursorInControl = false;
    /// <summary>
    /// Stays false until the first Update, so values set during setup play no click.
    /// </summary>
    private bool               hasUpdateBeenCalled = false;
    private float              audioVolume = 1.0f;
    private string             tag = string.Empty;
    private ValueConverter     valueConverter = null;

    public float CurrentValue
    {
        get { return currentValue; }
        // Every write is clamped, announced and redrawn, including the initial one and those from
        // Increment and Decrement.
        set
        {
            currentValue = value;
            CheckValue();
            UpdateUI();
        }
    }

    public ValueConverter ValueConverter
    {
        get { return valueConverter; }
        set
        {
            // The forced refresh below also raises ValueChanged again with the same value.
            valueConverter = value;
            CurrentValue = CurrentValue; // Force refresh.
        }
    }

    public float AudioVolume
    {
        get { return audioVolume; }
        set { audioVolume = value; }
    }

    public string Tag
    {
        get { return tag; }
        set { tag = value; }
    }
    
    public override void OnControlStart()
    {
        headerLabel = GUIHelper.FindWidgetByName<UILabel>(transform, "Header");
        valueLabel = GUIHelper.FindWidgetByName<UILabel>(transform, "Value");

        downVisual = GUIHelper.FindWidgetByName<UIContainer>(transform, "DownVisual");
        upVisual = GUIHelper.FindWidgetByName<UIContainer>(transform, "UpVisual");

        if (downVisual != null)
        {
            downVisual.OnCursorEntered += OnCursorEnterVisual;
            downVisual.OnCursorExited += OnCursorExitVisual;
        }

        if (upVisual != null)
        {
            upVisual.OnCursorEntered += OnCursorEnterVisual;
            upVisual.OnCursorExited += OnCursorExitVisual;
        }

        selectionTimer.Fire += OnSelectionTimerFire;

        CurrentValue = startingValue;
    }

    private void Update()
    {
        // On the press frame only the single step runs, because the held branch is an else. The
        // timer ticks on later frames while the button is held, so repeats happen only while it is
        // down.
        if (Input.GetMouseButtonDown(0))
        {
            DoSelectedContainerAction();
        }
        else if (Input.GetMouseButton(0))
        {
            selectionTimer.Update();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            consecutiveActions = 0;
        }

        // When the group has no focused control but the cursor is still over an arrow, selection
        // restarts and the control takes focus back.
        if (focusGroup != null && !focusGroup.HasFocusedControl && cursorInControl)
        {
            StartSelection();
        }

        if (!hasUpdateBeenCalled)
            hasUpdateBeenCalled = true;
    }

    private void Increment()
    {
        CurrentValue += increment;
    }

    private void Decrement()
    {
        CurrentValue -= increment;
    }

    private void CheckValue()
    {
        // Repairs an inverted range by setting max to min + 1. Values outside the range are pinned
        // to the bound with no click, so holding at a limit is silent: 100 + 1 with max 100 stays
        // 100. ValueChanged fires in every case.
        if (maxValue < minValue)
        {
            maxValue = minValue + 1;
        }

        if (currentValue < minValue)
        {
            currentValue = minValue;
        }
        else if (currentValue > maxValue)
        {
            currentValue = maxValue;
        }
        else
        {
            if (hasUpdateBeenCalled)
                audio.PlayOneShot(clickSFX, audioVolume);
        }

        if (ValueChanged != null)
        {
            ValueChanged(gameObject, currentValue);
        }
    }

    private void UpdateUI()
    {
        if (valueLabel != null)
        {
            if (valueConverter != null)
            {
                // The converter's result is cast to string, so the converter must return one.
                valueLabel.text = (string)valueConverter.Convert(CurrentValue);
            }
            else
            {
                valueLabel.text = CurrentValue.ToString();
            }
        }
    }

    private void OnCursorEnterVisual(object sender)
    {
        // Moving straight from one arrow to the other stops the old one first, which resets its
        // hover state and the timer.
        if (selectedContainer != null)
        {
            StopSelection();
        }

        selectedContainer = sender as UIContainer;
        StartSelection();
        cursorInControl = true;
    }

    private void OnCursorExitVisual(object sender)
    {
        // Exits from a container other than the selected one are ignored, since entering the other
        // arrow already switched the selection.
        if (sender == selectedContainer)
        {
            cursorInControl = false;
            Focus = false;
            selectedContainer = null;
        }
    }

    private void OnSelectionTimerFire()
    {
        if (selectedContainer != null)
        {
            DoSelectedContainerAction();
            consecutiveActions++;
            
            // Gets faster over time on consecutive actions.
            selectionTimer.targetTime = Mathf.Clamp(selectionTimeout - (consecutiveActions * 0.100f), 0.05f, 1.0f);
            selectionTimer.Start(false, true);
        }
    }

    private void DoSelectedContainerAction()
    {
        // A null or unrelated selected container does nothing, so a press away from both arrows
        // leaves the value alone.
        if (selectedContainer == upVisual)
        {
            Increment();
        }
        else if (selectedContainer == downVisual)
        {
            Decrement();
        }
    }

    private void StartSelection()
    {
        if (selectedContainer != null)
        {
            Focus = true;

            UIVisualController vis = selectedContainer.GetComponent<UIVisualController>();
            if (vis != null)
            {
                vis.SetCurrentVisualState(VisualState.Hover);
            }

            // The first repeat waits the full timeout; only later repeats are shortened.
            selectionTimer.targetTime = selectionTimeout;
            selectionTimer.Start(false, true);
        }
    }

    private void StopSelection()
    {
        if (selectedContainer != null)
        {
            UIVisualController vis = selectedContainer.GetComponent<UIVisualController>();
            if (vis != null)
            {
                vis.SetCurrentVisualState(VisualState.Normal);
            }
        }

        // Runs even with no selected container, so the timer and the count always reset.
        selectionTimer.Stop();
        consecutiveActions = 0;
    }

    public override void OnFocusChanged()
    {
        // Losing focus stops any repeat; gaining focus does nothing here.
        if (!Focus)
        {
            StopSelection();
        }
    }

    public void RegisterButtonsAsContainers(UISelectionCursor selectionCursor)
    {
        // Relies on OnControlStart having run, because before it both visuals are still null.
        if (selectionCursor != null)
        {
            selectionCursor.RegisterContainer(upVisual);
            selectionCursor.RegisterContainer(downVisual);
        }
    }
}
