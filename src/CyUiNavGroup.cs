/*
 * Drives keyboard navigation among CyUiNavItem components under this object. Start gathers them,
 * including inactive ones, and picks the first one flagged active on start. Update moves the
 * selection to the current item's neighbour for the pressed arrow key and plays a sound. Every
 * change goes through DoSelectItem, which deselects the previous item first, so at most one item
 * shows as selected.
 */
using UnityEngine;

public class CyUiNavGroup : Uzu.BaseBehaviour
{
    private CyUiNavItem[] _navItems = null;

    public CyUiNavItem ActiveItem
    {
        get { return _activeItem; }
        // Clears every item before selecting, so assigning null leaves nothing selected.
        set { 
            DeselectAllItems();
            DoSelectItem( value );
        }
    }

    private void ActivateStartItem()
    {
        DeselectAllItems();
        if ( _activeItemOnStart != null )
        {
            DoSelectItem(_activeItemOnStart);
        }
    }

    private void DeselectAllItems()
    {
        // Relies on _navItems, which Start fills.
        for (int i = 0; i < _navItems.Length; ++i)
        {
            _navItems[i].OnNavSelect(false);
        }
        _activeItem = null;
    }

    private void DoSelectItem(CyUiNavItem item)
    {
        if (item == null)
            return;
        if ( _activeItem != null )
            _activeItem.OnNavSelect(false);
        _activeItem = item;
        _activeItem.OnNavSelect(true);
    }

    private void DoChangeItem(CyUiNavItem item)
    {
        if ( item == null )
            return;
        DoSelectItem(item);
        ACSoundMgr.PlaySoundClip("UIButtonSelectionChanged", false, 0f );
    }
    /// <summary>
    /// The else-if chain handles one direction per frame, checked in the order left, right, up,
    /// down; a missing neighbour is ignored by DoChangeItem, so no sound plays.
    /// </summary>
    private void Update()
    {
        if (CyMain.GameInput.GetKeyDown_Left())
        {
            if (_activeItem != null)
                DoChangeItem(_activeItem.LeftItem);
                
        }
        else if (CyMain.GameInput.GetKeyDown_Right())
        {
            if (_activeItem != null)
                DoChangeItem(_activeItem.RightItem);
        }
        else if (CyMain.GameInput.GetKeyDown_Up())
        {
            if (_activeItem != null )
                DoChangeItem(_activeItem.TopItem);
            
        }
        else if (CyMain.GameInput.GetKeyDown_Down())
        {
            if ( _activeItem != null )
                DoChangeItem(_activeItem.BottomItem);
        }
    }
    private void OnEnable()
    {
        // Before Start runs this is still null, so only later re-enables reselect the start item.
        if ( _activeItemOnStart != null )
            ActivateStartItem();
    }

    protected void Start()
    {
        if ( CyApp.IsTouchInterface )
        {
            this.enabled = false;
            return;
        }
        _navItems = gameObject.GetComponentsInChildren<CyUiNavItem>(true);

        for (int i = 0; i < _navItems.Length; ++i)
        {
            if (_navItems[i].IsActiveOnStart)
            {
                _activeItemOnStart = _navItems[i];
                break;
            }
        }

        ActivateStartItem();
    }

    private CyUiNavItem _activeItemOnStart = null;
    private CyUiNavItem _activeItem = null;
}
