/*
 * One navigable entry: it stores links to its four neighbours, which CyUiNavGroup follows on arrow
 * keys, and relays selection changes to a target object.
 */
using UnityEngine;

public class CyUiNavItem : Uzu.BaseBehaviour
{
    public bool IsActiveOnStart { get { return _isActiveOnStart; } }

    public void OnNavSelect( bool isSelected )
    {
        // With no target the change is dropped; DontRequireReceiver means a target lacking an
        // OnNavSelect handler raises no error.
        if ( _target != null )
            _target.SendMessage( "OnNavSelect", isSelected, SendMessageOptions.DontRequireReceiver );
    }

    public CyUiNavItem LeftItem
    {
        get { return _leftItem; }
        set { _leftItem = value; }
    }

    public CyUiNavItem RightItem
    {
        get { return _rightItem; }
        set { _rightItem = value; }
    }

    public CyUiNavItem TopItem
    {
        get { return _topItem; }
        set { _topItem = value; }
    }

    public CyUiNavItem BottomItem
    {
        get { return _bottomItem; }
        set { _bottomItem = value; }
    }

    [SerializeField]
    private GameObject _target = null;

    [SerializeField]
    private bool _isActiveOnStart = false;

    /// <summary>
    /// A null neighbour means no move in that direction.
    /// </summary>
    [SerializeField]
    private CyUiNavItem _leftItem = null;

    [SerializeField]
    private CyUiNavItem _rightItem = null;

    [SerializeField]
    private CyUiNavItem _topItem = null;

    [SerializeField]
    private CyUiNavItem _bottomItem = null;
}
