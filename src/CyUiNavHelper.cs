/*
 * Suspends the owner's keyboard navigation and glow effects while a modal dialog is open, and
 * restores them when it closes. OnDialogOpened must run before OnDialogClosed, since it fills the
 * glow lists that the close step re-enables.
 */
using UnityEngine;

public class CyUiNavHelper
{
    public CyUiNavHelper(GameObject owner)
    {
        _owner = owner;
        _mainWindowNavGroup = _owner.GetComponentInChildren<CyUiNavGroup>();
    }

    public void OnDialogOpened()
    {
        _glowLabels = CyUiUtil.GetGlowLabelsForModalDialog(_owner);
        for (int i = 0; i < _glowLabels.Count; ++i)
        {
            _glowLabels[i].enabled = false;
        }

        _glowTextures = CyUiUtil.GetGlowTexturesForModalDialog(_owner);
        for (int i = 0; i < _glowTextures.Count; ++i)
        {
            _glowTextures[i].enabled = false;
        }

        if (_mainWindowNavGroup != null && _mainWindowNavGroup.enabled)
        {
            _mainWindowNavGroup.enabled = false;
            _prevNavItem = _mainWindowNavGroup.ActiveItem;
        } 
    }

    public void OnDialogClosed()
    {
        for (int i = 0; i < _glowLabels.Count; ++i)
        {
            _glowLabels[i].enabled = true;
        }
        for (int i = 0; i < _glowTextures.Count; ++i)
        {
            _glowTextures[i].enabled = true;
        }
        // Emptying the lists means a second close without a new open re-enables nothing.
        _glowLabels.Clear();
        _glowTextures.Clear();

        if (_prevNavItem != null)
        {
            // Enabling first runs the group's OnEnable, which selects the start item; assigning
            // ActiveItem afterwards puts back the item that was active when the dialog opened.
            _mainWindowNavGroup.enabled = true;
            _mainWindowNavGroup.ActiveItem = _prevNavItem;
        }
    }

    public CyUiNavGroup MainWindowNavGroup { get { return _mainWindowNavGroup; } }

    private GameObject _owner;
    private Uzu.FixedList<CyUILabelOulineGlowEffect> _glowLabels;
    private Uzu.FixedList<CyUITextureGlowEffect> _glowTextures;
    private CyUiNavGroup _mainWindowNavGroup;
    private CyUiNavItem _prevNavItem = null;
}
