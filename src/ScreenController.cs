/*
 * Base class for screens. It tracks a showing flag alongside the GameObject's active state, Toggle
 * switches by that flag, and subclasses must supply UpdateValues. Name returns the runtime class
 * name.
 */
using UnityEngine;

public abstract class ScreenController : MonoBehaviour
{
    public bool IsShowing { get { return _isShowing; } }

    bool _isShowing;
    
    public string Name()
    {
        return GetType().Name;
    }

    public virtual void Show()
    {
        if (!_isShowing)
        {
            _isShowing = true;
        }

        // SetActive runs even when the screen is already showing.
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        if (_isShowing)
        {
            _isShowing = false;
        }

        gameObject.SetActive(false);
    }

    public void Toggle()
    {
        // Toggle reads the flag, not activeSelf, so an object activated elsewhere still counts as
        // hidden.
        if (_isShowing) Hide();
        else Show();
    }

    public abstract void UpdateValues();
}
