/*
 * Lets the player browse the user block model files on disk, preview the selected one and keep it
 * as the player model, with a built-in default model at index -1 before the first file. Left and
 * right inputs or buttons step through the list, and a held direction repeats through the
 * _impulses list, where the newest press wins. Each step fades the level view out, moves the
 * index, and when the fade ends OnModelChanged loads the file, saves the index in prefs and
 * updates the edit and delete buttons. On leaving, RefreshLoadedPlayerModel applies the saved
 * choice to the local player.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using BlkEdit;

// "Model Select" panel
public class CyUiPanelEditorSelect : Uzu.UiPanel
{
	private const string BUTTON_ID_LEFT = "Button-Left";
	private const string BUTTON_ID_RIGHT = "Button-Right";
	private const string BUTTON_ID_BACK = "Button-Back";
	private const string BUTTON_ID_NEW = "Button-New";
	private const string BUTTON_ID_DELETE = "Button-Delete";
	private const string BUTTON_ID_EDIT = "Button-Edit";

	public const string DELETE_MODEL_BUTTON_NAME = "DELETE";
	/// <summary>
	/// -1 stands for the built-in model; indices from 0 select _modelPaths entries, so the valid
	/// range is -1 to Count - 1.
	/// </summary>
	private const int DEFAULT_PLAYER_MODEL_INDEX = -1;

	/// <summary>
	/// ImpulseCount doubles as the capacity of _impulses, one slot per direction.
	/// </summary>
	private enum ImpulseType
	{
		ImpulseLeft = 0,
		ImpulseRight = 1,
		ImpulseCount = 2,
	}

	[SerializeField] CySimpleCamera _camera;
	[SerializeField] CySimplePlayer _player;
	[SerializeField] UISprite _rotationIconLeft;
	[SerializeField] UISprite _rotationIconRight;
	[SerializeField] CyUiDialogBox2 _confirmDialog;
	[SerializeField] Transform _modelViewRootXform;

	// Delete model actions
	[SerializeField] private UIButton _editButton;
	[SerializeField] private UISprite _editSprite;
	[SerializeField] private UIButton _deleteButton;
	[SerializeField] private UISprite _deleteSprite;

	[SerializeField] private GameObject _defaultPlayerModelObject;

	/// <summary>
	/// Held directions, newest first; AddImpulse removes a direction before inserting it, so each
	/// appears at most once and the list holds at most two entries.
	/// </summary>
	Uzu.FixedList<ImpulseType> _impulses = new Uzu.FixedList<ImpulseType>((int)ImpulseType.ImpulseCount);
	CyUiNavHelper _navHelper;

	// State
	private int _currentModelIndex = DEFAULT_PLAYER_MODEL_INDEX;
	private List<string> _modelPaths = new List<string>();

	/// <summary>
	/// Time since the last repeat step; reset on each new press and whenever no direction is held.
	/// </summary>
	float _elapsedTime;

	protected override void Awake()
	{
		base.Awake();
		_navHelper = new CyUiNavHelper( base.gameObject );
	}

	public override void OnActivate()
	{
		CyMain.ScreenFilterController.FadeIn(0.2f);

		// Enable the player model object
		_modelViewRootXform.gameObject.SetActive (true);

		// HACK: set this to identity because it was needed when the world
		// geometry contained the starting platform, but when making for UGC
		// the starting platform is no longer part of the mesh and so this
		// offset was causing streaking and scaling bugs
		_modelViewRootXform.localRotation = Quaternion.identity;

		// Drops any direction still held from the last visit, so repeat stepping does not start on
		// its own.
		_impulses.Clear();

		// Load up the menu level
		CyMain.LevelController.LoadLevel(CyLevels.MAIN_MENU, CyPhaseId.PHASE_1);
		CyMain.LevelController.LoadMenuBlockConfig();

		CyUiPanelMain.EnableSimplePlayer(_player, _camera, true);
		this._player.Reset();

		this._camera.DoImmediatePositionSnap = true;
		this._camera.AutoRotate = false;
		this._camera.DisableFOVPulse();

		// Hides the local player's model and trail while this panel shows its own preview.
		CyPlayerMgr.LocalPlayer.SetModelVisibility(false);
		CyPlayerMgr.LocalPlayer.SetTrailEffectVisibility(false);

		CyMain.LevelEffectController.ForceParameterChange(CyLevels.LEVEL_INTANGIBLE.Id, CyPhaseId.PHASE_1);
		// The halt keeps the forced intangible-level parameters in place while the panel is open;
		// OnDeactivate lifts it.
		CyMain.LevelEffectController.HaltParameterAutoChanges = true;


        // Starts from the saved index, then prefers the path last active in the editor workspace
        // if it is still in the list; an unknown path only logs a warning and keeps the saved
        // index.
        this._currentModelIndex = CyMain.Prefs.GetCustomPlayerModelIndex();
        this.DoModelPathsRefresh();

        string activePath = CyUiPanelEditorWorkspace.GetLastActivePath();
        if (!String.IsNullOrEmpty(activePath))
        {
            int activePathIndex = _modelPaths.IndexOf(activePath);
            if (activePathIndex >= 0)
            {
                this._currentModelIndex = activePathIndex;
            }
            else
            {
                Debug.LogWarning("Path not found: " + activePath);
            }
        }

        this.OnModelChanged();
	}

	public override void OnDeactivate()
	{
		this._camera.DisableFOVPulse();
		this._camera.AutoRotate = false;

		CyUiPanelMain.EnableSimplePlayer(_player, _camera, false);

		this._modelViewRootXform.gameObject.SetActive(false);

		CyMain.LevelEffectController.HaltParameterAutoChanges = false;

		// Applies the choice last saved by OnModelChanged to the local player on the way out.
		RefreshLoadedPlayerModel();
	}


	public override void OnUpdate()
	{
		// While the delete dialog is visible all input is skipped, including back and the repeat
		// timer, so _elapsedTime does not advance.
		if (this.IsDialogOpen())
		{
			return;
		}

		// Keyboard stepping runs only when a Left key is defined, and the Right checks sit inside
		// the same test; a key that is released or no longer held drops its impulse.
		if (CyMain.GameInput.IsKeyDefined("Left"))
		{
			if (CyMain.GameInput.GetKeyDown_Left())
			{
				AddImpulse(ImpulseType.ImpulseLeft);
				PreviousModel();
			}
			if (CyMain.GameInput.GetKeyUp_Left() || !CyMain.GameInput.GetKey_Left())
			{
				RemoveImpulse(ImpulseType.ImpulseLeft);
			}
			if (CyMain.GameInput.GetKeyDown_Right())
			{
				AddImpulse(ImpulseType.ImpulseRight);
				NextModel();
			}
			if (CyMain.GameInput.GetKeyUp_Right() || !CyMain.GameInput.GetKey_Right())
			{
				RemoveImpulse(ImpulseType.ImpulseRight);
			}
		}
		
		if ((CyUiUtil.CheckBackButton() || CyUiUtil.CheckCancelButton()) && !CyMain.ScreenFilterController.IsFading())
		{
			BackToMainMenu();
		}

		// While a direction is held, one extra step fires each time 0.2 seconds have built up,
		// using the newest direction; for example, holding right for 0.5 seconds gives the press
		// step plus about two repeats.
		if (_impulses.Count > 0)
		{
			if (_elapsedTime >= 0.2f)
			{
				ImpulseType impulse = _impulses[0];
				if (impulse == ImpulseType.ImpulseLeft)
				{
					PreviousModel();
				}
				else
				{
					NextModel();
				}
				
				_elapsedTime = 0f;
			}
			else
			{
				_elapsedTime += Time.deltaTime;
			}
		}
		else
		{
			_elapsedTime = 0f;
		}
	}

	bool IsDialogOpen()
	{
		return this._confirmDialog.IsVisible;
	}

	public override void OnPress(Uzu.UiWidget widget, bool isPressed)
	{
		// Release events are forwarded as well, so the left and right buttons can stop their
		// repeat when let go.
		if (isPressed)
		{
			this.OnPressStart(widget);
		}
		else
		{
			this.OnPressEnd(widget);
		}
	}


	private void OnPressStart(Uzu.UiWidget widget)
	{
		CyUiUtil.PlayWidgetPressAnimation(widget);

		switch (widget.name)
		{
			case BUTTON_ID_BACK:
				// Only the back press is blocked during a fade; the other buttons still act.
				if (CyMain.ScreenFilterController.IsFading())
				{
					return;
				}

				BackToMainMenu();
				break;
			case BUTTON_ID_NEW:
				this.DoCreate();
				break;
			case BUTTON_ID_DELETE:
				ACSoundMgr.PlaySoundClip("UIButtonBackward", false);
				// The delete itself waits for the dialog's close callback.
				CyUiUtil.ShowDeleteModelDialog(_confirmDialog, OnDialogOpen, OnDeleteDialogClose);
				break;
			case BUTTON_ID_EDIT:
				this.DoEdit();
				break;
			case BUTTON_ID_LEFT:
					AddImpulse(ImpulseType.ImpulseLeft);
					PreviousModel();
					break;
			case BUTTON_ID_RIGHT:
					AddImpulse(ImpulseType.ImpulseRight);
					NextModel();
					break;
		}
	}

	private void OnPressEnd(Uzu.UiWidget widget)
	{
		switch (widget.name)
		{
			case BUTTON_ID_LEFT:
				RemoveImpulse(ImpulseType.ImpulseLeft);
				break;
			case BUTTON_ID_RIGHT:
				RemoveImpulse(ImpulseType.ImpulseRight);
				break;
		}
	}
    
    /// <summary>
    /// Rereads the user block file list; if the list shrank past the current index, the index falls
    /// back to the default, e.g. index 3 with two files becomes -1.
    /// </summary>
    private void DoModelPathsRefresh()
    {
        this._modelPaths.Clear();
        BlockUtil.GetUserBlockFilePaths(this._modelPaths);

        // Might need to adjust if the list changed...
        if (this._currentModelIndex >= this._modelPaths.Count)
        {
            this._currentModelIndex = DEFAULT_PLAYER_MODEL_INDEX;
        }
    }

	/// <summary>
	/// Static, so it works without this panel's state: it rereads the file list and applies the
	/// saved index. Index -1 or one past the end clears block data and uses the default model; any
	/// other index loads that file's blocks and uses them as the custom model.
	/// </summary>
	public static void RefreshLoadedPlayerModel()
	{
        List<string> modelPaths = new List<string>();
        BlockUtil.GetUserBlockFilePaths(modelPaths);
		
		// Configure the player
        int currentModelIndex = CyMain.Prefs.GetCustomPlayerModelIndex();
        if (currentModelIndex == DEFAULT_PLAYER_MODEL_INDEX
            || (currentModelIndex >= modelPaths.Count))
        {
			CyMain.TEMP_ClearBlockData();
			CyPlayerMgr.LocalPlayer.ChangeToDefaultModel();
        }
        else
        {
            string selectedPath = modelPaths[currentModelIndex];
            byte[] data = Uzu.BlockIO.ReadFile(selectedPath);
            Uzu.BlockFormat.Data blockData = Uzu.BlockReader.Read(data);
			Uzu.BlockWorld blockWorld = CyMain.TEMP_LoadBlockData(blockData);
			CyPlayerMgr.LocalPlayer.ChangeToCustomModel(blockWorld.gameObject);
        }
	}

    private void DoCreate()
    {
        CyUiPanelEditorWorkspace.SetStartModeCreateNew();
		ACSoundMgr.PlaySoundClip("UIButtonForward", false);

		CyMain.ScreenFilterController.FadeOut(0.2f, ToEditorWorkspaceEnd);
    }

    private void DoEdit()
    {
        // Relies on the index selecting a file; RefreshIcons disables the edit button at the
        // default index.
        string selectedPath = this._modelPaths[this._currentModelIndex];
        CyUiPanelEditorWorkspace.SetStartModeEditExisting(selectedPath);
		ACSoundMgr.PlaySoundClip("UIButtonForward", false);

		CyMain.ScreenFilterController.FadeOut(0.2f, ToEditorWorkspaceEnd);
    }

    /// <summary>
    /// After the file is removed and the list reread, the same index points at the following file,
    /// or falls back to -1 if it ran past the end; the preview and the saved index then follow.
    /// </summary>
    private void DoDelete()
    {
        string selectedPath = this._modelPaths[this._currentModelIndex];
        Debug.Log("Deleting model: " + selectedPath);
        File.Delete(selectedPath);

		DoModelPathsRefresh();
		OnModelChanged();
		RefreshIcons ();
    }

	void OnDialogOpen()
	{
		_navHelper.OnDialogOpened();
	}

	void OnDialogClose()
	{
		_navHelper.OnDialogClosed();
	}

	void OnDeleteDialogClose(string buttonName)
	{
		// The delete runs only when the dialog reports the DELETE button; any other choice just
		// closes the dialog.
		if (buttonName == DELETE_MODEL_BUTTON_NAME)
		{
			this.DoDelete();
		}
		this.OnDialogClose();

		RefreshIcons();
	}

	/// <summary>
	/// Restarts the repeat timer and moves the direction to the front, so the most recently pressed
	/// direction repeats while both are held.
	/// </summary>
	void AddImpulse(ImpulseType impulse)
	{
		_elapsedTime = 0f;
		RemoveImpulse(impulse);
		_impulses.Insert(0, impulse);
	}
	
	void RemoveImpulse(ImpulseType impulse)
	{
		// An index equal to Count means the direction is absent, so nothing is removed.
		int i = _impulses.FindIndex(impulse);
		if (i != _impulses.Count)
		{
			_impulses.RemoveAt(i);
		}
	}
	

	private void BackToMainMenu()
	{
		ACSoundMgr.PlaySoundClip("UIButtonBackward", false);

		CyMain.ScreenFilterController.FadeOut(0.2f, ToMainMenuEnd);
	}

	/// <summary>
	/// With inverted input the directions swap: PreviousModel steps forward and NextModel steps
	/// back.
	/// </summary>
	public void PreviousModel()
	{
		if (CyMain.Prefs.IsInputInverted())
		{
			this.DoNextModel();
			return;
		}

		this.DoPreviousModel();
	}

	public void NextModel()
	{
		if (CyMain.Prefs.IsInputInverted())
		{
			this.DoPreviousModel();
			return;
		}

		this.DoNextModel();
	}

	private void DoPreviousModel()
	{
		ACSoundMgr.PlaySoundClip("SelectedLevelChanged", false);

        // The index changes now, but the preview reloads only in ToPreviousLevelEnd, which is
        // handed to the level-only fade-out.
        CyMain.ScreenFilterController.FadeOutLevelOnly(0.1f, ToPreviousLevelEnd);

		this._currentModelIndex--;
		// Wraps below the default: from -1 with three files the index becomes 2; with no files it
		// stays -1.
		if (this._currentModelIndex < DEFAULT_PLAYER_MODEL_INDEX)
		{
            // At least 1 model, go to the last one
            if (this._modelPaths.Count != 0)
            {
                this._currentModelIndex = (this._modelPaths.Count - 1);
            }
            // Default to the fallback
            else
            {
                this._currentModelIndex = DEFAULT_PLAYER_MODEL_INDEX;
            }
		}
	}

	private void DoNextModel()
	{
		ACSoundMgr.PlaySoundClip("SelectedLevelChanged", false);

		CyMain.ScreenFilterController.FadeOutLevelOnly(0.1f, ToNextLevelEnd);

		this._currentModelIndex++;
		// Wraps past the last file to the default: with three files, index 2 steps to -1, then to
		// 0.
		if (this._currentModelIndex >= this._modelPaths.Count)
		{
			this._currentModelIndex = DEFAULT_PLAYER_MODEL_INDEX;
		}
	}

	/// <summary>
	/// Shows the model at the current index, stores that index in prefs as the player's choice and
	/// refreshes the buttons, so every step through the list is saved immediately.
	/// </summary>
	private void OnModelChanged()
	{
        CyMain.ScreenFilterController.FadeInLevelOnly(0.1f);

		// HACK: set this to identity because it was needed when the world
		// geometry contained the starting platform, but when making for UGC
		// the starting platform is no longer part of the mesh and so this
		// offset was causing streaking and scaling bugs
		_modelViewRootXform.localRotation = Quaternion.identity;

		// The default uses the scene object and clears any loaded block data; a file index hides
		// that object and loads the file's blocks instead.
		if (this._currentModelIndex == DEFAULT_PLAYER_MODEL_INDEX)
		{
			CyMain.TEMP_ClearBlockData();
			this._defaultPlayerModelObject.SetActive(true);
		}
		else
		{
			this._defaultPlayerModelObject.SetActive(false);

			// The loaded model is placed under the view root with unit scale, no rotation and the
			// MODEL_VIEW_OFFSET position.
			string selectedPath = this._modelPaths[this._currentModelIndex];
			byte[] data = Uzu.BlockIO.ReadFile(selectedPath);
			Uzu.BlockFormat.Data blockData = Uzu.BlockReader.Read(data);
			Uzu.BlockWorld blockWorld = CyMain.TEMP_LoadBlockData(blockData);
			blockWorld.CachedXform.parent = this._modelViewRootXform;
			blockWorld.CachedXform.localScale = Vector3.one;
			blockWorld.CachedXform.localRotation = Quaternion.identity;
			blockWorld.CachedXform.localPosition = CyUiPanelEditorWorkspace.MODEL_VIEW_OFFSET;
		}
		
        CyMain.Prefs.SetCustomPlayerModelIndex(this._currentModelIndex);
        CyMain.Prefs.Save();


        this.RefreshIcons();
	}

    /// <summary>
    /// Edit and delete act on a file, so both are disabled at the default index and enabled at any
    /// file index.
    /// </summary>
    private void RefreshIcons()
    {
        CyUiUtil.SetRotationIcons(this._rotationIconLeft, this._rotationIconRight, false);

        if (this._currentModelIndex == DEFAULT_PLAYER_MODEL_INDEX)
        {
            CyUiUtil.SetButtonEnabled(_editButton, _editSprite, false);
            CyUiUtil.SetButtonEnabled(_deleteButton, _deleteSprite, false);
            return;
        }

        CyUiUtil.SetButtonEnabled(_editButton, _editSprite, true);
        CyUiUtil.SetButtonEnabled(_deleteButton, _deleteSprite, true);
    }

    private void ToPreviousLevelEnd()
    {
        this.OnModelChanged();
    }

    private void ToNextLevelEnd()
    {
        this.OnModelChanged();
    }

    private void ToMainMenuEnd()
    {
        OwnerManager.ChangeCurrentPanel("Panel-Main");
    }

    private void ToEditorWorkspaceEnd()
    {
        OwnerManager.ChangeCurrentPanel("Panel-EditorWorkspace");
    }
}
