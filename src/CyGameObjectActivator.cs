/*
 * Switches scene objects on or off by platform and feature. On Awake it gathers eight lists filled
 * in the inspector, deactivates every object in all of them, then reactivates only the lists that
 * the CyApp flags select. Deactivating first matters: an object left on in the scene stays on only
 * if a chosen list holds it. With the CyApp values shown, the non-touch and ouya lists end up
 * active and every other list inactive.
 */
using System.Collections.Generic;
using UnityEngine;
using Uzu;

/// <summary>
/// A class used to determine which list of objects should be activated.
/// </summary>
public class CyGameObjectActivator : BaseBehaviour
{
    [SerializeField]
    private List<GameObject> _touchUiObjects;

    [SerializeField]
    private List<GameObject> _nonTouchUiObjects;

    [SerializeField]
    private List<GameObject> _gameStickObjects;

    [SerializeField]
    private List<GameObject> _desktopObjects;

    [SerializeField]
    private List<GameObject> _webObjects;

    [SerializeField]
    private List<GameObject> _ouyaObjects;

    [SerializeField]
    private List<GameObject> _customModelObjects;

    [SerializeField]
    private List<GameObject> _socialShareObjects;
    
    private FixedList<List<GameObject>> _lists;

    public CyGameObjectActivator()
    {

    }

    void OnRegisterLists()
    {
        // Capacity 8 matches the eight lists added below. DeactivateAllLists walks only what is
        // registered here, so a new list field must be added here too.
        _lists = new FixedList<List<GameObject>>( 8 );
        _lists.Add( _touchUiObjects );
        _lists.Add( _nonTouchUiObjects );
        _lists.Add( _gameStickObjects );
        _lists.Add( _desktopObjects );
        _lists.Add( _webObjects );
        _lists.Add( _ouyaObjects );
        _lists.Add( _customModelObjects );
        _lists.Add( _socialShareObjects );
    }

    void OnActivateList()
    {
        if (CyApp.IsTouchInterface)
        {
            ActivateObjectsInList( _touchUiObjects );
        }
        else
        {
            ActivateObjectsInList( _nonTouchUiObjects );
        }

        if (CyApp.UseCustomModels)
        {
            ActivateObjectsInList( _customModelObjects );
        }

        if (CyApp.UseSocialServices)
        {
            ActivateObjectsInList( _socialShareObjects );
        }

        // This list is activated on every run, with no CyApp check.
        ActivateObjectsInList( _ouyaObjects );
    }

    protected override void Awake()
    {
        base.Awake();

        DoExecution();
    }

    /// <summary>
    /// ContextMenu lets the whole pass be re-run from the component's inspector menu in the editor.
    /// </summary>
    [ContextMenu( "Execute" )]
    private void DoExecution()
    {
        OnRegisterLists();
        DeactivateAllLists();
        OnActivateList();
        CheckDuplicates();
    }

    private static void ActivateObjectsInList( List<GameObject> list )
    {
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].SetActive( true );
        }
    }

    private void DeactivateAllLists()
    {
        for (int i = 0; i < _lists.Count; ++i)
        {
            List<GameObject> objs = _lists[i];
            for (int j = 0; j < objs.Count; ++j)
            {
                objs[j].SetActive( false );
            }
        }
    }

    private void CheckDuplicates()
    {
    }
}
