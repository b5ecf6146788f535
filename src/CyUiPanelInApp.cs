/*
 * A Unity UI panel for an in-app purchase screen built on the OUYA SDK. Awake creates the
 * navigation helper and registers the panel for all seven SDK listener interfaces, and OnDestroy
 * unregisters them. OnActivate fades in, loads the main-menu level and shows the preview player
 * and camera, with the model and trail hidden. Pointer presses and controller select presses both
 * go through OnPressStart, which either fades back to the main panel or requests one of four
 * purchases. Purchase results come back later through the listener callbacks, and a failure or
 * cancel opens a single-button dialog that blocks controller input in OnUpdate while it is
 * visible.
 */
using System.Collections;
using UnityEngine;
using Uzu;

// remember: when changing these names, also change the corresponding strings in the code!
public class CyUiPanelInApp : UiPanel,
    OuyaSDK.IMenuAppearingListener,
    OuyaSDK.IPauseListener,
    OuyaSDK.IResumeListener,
    OuyaSDK.IFetchGamerInfoListener,
    OuyaSDK.IGetProductsListener,
    OuyaSDK.IPurchaseListener,
    OuyaSDK.IGetReceiptsListener
{
    #region Panel-IAP Specific Attributes

    // remember: when changing these names, also change the corresponding strings in the code!
    private const string BUTTON_ID_BACK = "Button-Back";

    private const string BUTTON_ID_CONTROLS = "Button-Controls";

    /// <summary>
    /// Each button name is matched against widget.name in OnPressStart, so a widget's name in the
    /// scene must equal the string exactly for its action to run.
    /// </summary>
    private const string BUTTON_ID_IN_APP_LEVEL1 = "Button-InAppLevel1";
    private const string BUTTON_ID_IN_APP_LEVEL2 = "Button-InAppLevel2";
    private const string BUTTON_ID_IN_APP_LEVEL3 = "Button-InAppLevel3";
    private const string BUTTON_ID_IN_APP_LEVEL4 = "Button-InAppLevel4";

    /// <summary>
    /// Product ids passed to OuyaSDK.requestPurchase, paired one-to-one with the level buttons by
    /// the switch in OnPressStart.
    /// </summary>
    private const string PURCHASE_THANK_LEVEL1 = "InApp_Thank_01";
    private const string PURCHASE_THANK_LEVEL2 = "InApp_Thank_02";
    private const string PURCHASE_THANK_LEVEL3 = "InApp_Thank_03";
    private const string PURCHASE_THANK_LEVEL4 = "InApp_Thank_04";

    [SerializeField]
    private CySimpleCamera _camera;

    [SerializeField]
    private CySimplePlayer _player;

    /// <summary>
    /// Shown when a purchase fails or is cancelled; its IsVisible state is what gates controller
    /// input in OnUpdate.
    /// </summary>
    [SerializeField]
    private CyUiDialogBox2 _singleButtonDialog;

    private bool _useLabelUI;
    /// <summary>
    /// Built in Awake from this panel's GameObject; it supplies the nav group that OnUpdate reads
    /// the selected widget from, and it is told when the dialog opens and closes.
    /// </summary>
    private CyUiNavHelper _navHelper;

    protected override void Awake()
    {
        base.Awake();
        _navHelper = new CyUiNavHelper(gameObject);
        // Registering in Awake means the panel receives SDK callbacks even while it is not the
        // active panel, until OnDestroy unregisters it.
        InitOuyaPurchase();
    }

    #endregion Panel-IAP Specific Attributes

    #region OnActivate, OnDeactivate

    public override void OnActivate()
    {
        CyMain.ScreenFilterController.FadeIn(0.2f);
        CyMain.LevelController.LoadLevel(CyLevels.MAIN_MENU, CyPhaseId.PHASE_1);

        CyMain.LevelController.LoadMenuBlockConfig();

        CyUiPanelMain.EnableSimplePlayer(_player, _camera, true);
        _player.Reset();
        _camera.DoImmediatePositionSnap = true;
        _camera.AutoRotate = true;
        _camera.EnableFOVPulse(CyUiPanelMain.CAMERA_BASE_FOV, CyUiPanelMain.CAMERA_SCALE_FACTOR, CyUiPanelMain.CAMERA_TIME_SCALE);

        // Special settings so the in app purchase screen
        // does not show the player model and trail
        CyPlayerMgr.LocalPlayer.SetModelVisibility(false);
        CyPlayerMgr.LocalPlayer.SetTrailEffectVisibility(false);

        RefreshIcons();
    }

    public override void OnDeactivate()
    {
        _camera.DisableFOVPulse();
        _camera.AutoRotate = false;
        CyUiPanelMain.EnableSimplePlayer(_player, _camera, false);
    }

    #endregion OnActivate, OnDeactivate

    #region Button Handler

    public override void OnPress(UiWidget widget, bool isPressed)
    {
        if (CyMain.ScreenFilterController.IsFading())
        {
            return; // ignore input while fading.
        }

        // Only the press-down edge acts; releases are ignored, so each press triggers OnPressStart
        // once.
        if (isPressed)
        {
            OnPressStart(widget);
        }
    }

    private void OnPressStart(UiWidget widget)
    {
        CyUiUtil.PlayWidgetPressAnimation(widget);
        ACSoundMgr.PlaySoundClip("UIButtonForward", false, 0f);

        // A widget name not listed here still plays the animation and forward sound but takes no
        // further action.
        switch (widget.name)
        {
            case BUTTON_ID_BACK:
                BackToMainMenu();
                break;
            case BUTTON_ID_IN_APP_LEVEL1:
                // requestPurchase only starts the flow; the outcome arrives later in
                // OuyaPurchaseOnSuccess, OuyaPurchaseOnFailure or OuyaPurchaseOnCancel.
                OuyaSDK.requestPurchase(new OuyaSDK.Purchasable() { productId = PURCHASE_THANK_LEVEL1 });
                break;
            case BUTTON_ID_IN_APP_LEVEL2:
                OuyaSDK.requestPurchase(new OuyaSDK.Purchasable() { productId = PURCHASE_THANK_LEVEL2 });
                break;
            case BUTTON_ID_IN_APP_LEVEL3:
                OuyaSDK.requestPurchase(new OuyaSDK.Purchasable() { productId = PURCHASE_THANK_LEVEL3 });
                break;
            case BUTTON_ID_IN_APP_LEVEL4:
                OuyaSDK.requestPurchase(new OuyaSDK.Purchasable() { productId = PURCHASE_THANK_LEVEL4 });
                break;
        }
    }

    #region Dialog Open/Close

    /// <summary>
    /// While this is true, OnUpdate skips all select and back handling, so controller presses
    /// cannot reach the window behind the dialog.
    /// </summary>
    private bool IsDialogOpen()
    {
        return _singleButtonDialog.IsVisible;
    }

    private void OnDialogOpen()
    {
        _navHelper.OnDialogOpened();
    }

    private void OnDialogClose()
    {
        _navHelper.OnDialogClosed();
    }

    /// <summary>
    /// Close callback given to ShowSingleButtonDialog; the button name is ignored because the
    /// dialog has only one button.
    /// </summary>
    private void OnSingleButtonDialogClose(string buttonName)
    {
        OnDialogClose();
    }

    #endregion Dialog Open/Close

    /// <summary>
    /// Must be started with StartCoroutine; yielding null once makes Unity resume it on the next
    /// frame before RefreshIcons runs.
    /// </summary>
    private IEnumerator RefreshIconsDelayed()
    {
        //workaround: wait 1 frame for the values to be updated
        yield return null;
        RefreshIcons();
    }

    private void RefreshIcons()
    {
    }

    #endregion Button Handler

    #region Update

    public override void OnUpdate()
    {
        if (!IsDialogOpen())
        {
            if (CyUiUtil.CheckSelectButton())
            {
                // The selected widget comes from the main window's nav group, so a null here means
                // nothing there is selected and the press is dropped.
                UiWidget widget = CyUiUtil.GetSelectedWidget(_navHelper.MainWindowNavGroup);
                if (widget != null)
                {
                    OnPressStart(widget);
                }
            }

            // A back or cancel press is ignored while a fade runs, so repeated presses during the
            // fade-out start nothing new.
            if ((CyUiUtil.CheckBackButton() || CyUiUtil.CheckCancelButton()) && !CyMain.ScreenFilterController.IsFading())
            {
                BackToMainMenu();
            }
        }
    }

    private void BackToMainMenu()
    {
        ACSoundMgr.PlaySoundClip("UIButtonBackward", false, 0f);
        // The panel change is deferred to ToMainMenuEnd, which FadeOut runs on completion, so the
        // switch happens only after the screen has faded.
        CyMain.ScreenFilterController.FadeOut(0.2f, ToMainMenuEnd);
    }

    private void ToMainMenuEnd()
    {
        // The target panel is looked up by this name string, which must match the panel's name in
        // the owning manager.
        OwnerManager.ChangeCurrentPanel("Panel-Main");
    }

    #endregion Update

    #region In App Implement

    private void InitOuyaPurchase()
    {
        // remember to register these callbacks!
        OuyaSDK.registerMenuAppearingListener(this);
        OuyaSDK.registerPauseListener(this);
        OuyaSDK.registerResumeListener(this);
        OuyaSDK.registerFetchGamerInfoListener(this);
        OuyaSDK.registerGetProductsListener(this);
        OuyaSDK.registerPurchaseListener(this);
        OuyaSDK.registerGetReceiptsListener(this);
    }

    /// <summary>
    /// Unity calls this when the object is destroyed; unregistering stops the SDK from calling back
    /// into a destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        // Remember to unregister these callbacks!
        OuyaSDK.unregisterMenuAppearingListener(this);
        OuyaSDK.unregisterPauseListener(this);
        OuyaSDK.unregisterResumeListener(this);
        OuyaSDK.unregisterFetchGamerInfoListener(this);
        OuyaSDK.unregisterGetProductsListener(this);
        OuyaSDK.unregisterPurchaseListener(this);
        OuyaSDK.unregisterGetReceiptsListener(this);
    }

    public void OuyaMenuAppearing()
    {
        // Logs the current method's signature through reflection, for example "Void
        // OuyaMenuAppearing()".
        Debug.Log(System.Reflection.MethodBase.GetCurrentMethod().ToString());
    }

    public void OuyaOnPause()
    {
        Debug.Log(System.Reflection.MethodBase.GetCurrentMethod().ToString());
    }

    public void OuyaOnResume()
    {
        Debug.Log(System.Reflection.MethodBase.GetCurrentMethod().ToString());
    }

    public void OuyaFetchGamerInfoOnSuccess(string gamerUUID, string gamerUserName)
    {
        Debug.Log(System.Reflection.MethodBase.GetCurrentMethod().ToString());
    }

    public void OuyaFetchGamerInfoOnFailure(int errorCode, string errorMessage)
    {
        Debug.Log(System.Reflection.MethodBase.GetCurrentMethod().ToString());
    }

    public void OuyaFetchGamerInfoOnCancel()
    {
        Debug.Log(System.Reflection.MethodBase.GetCurrentMethod().ToString());
    }

    public void OuyaGetProductsOnSuccess(System.Collections.Generic.List<OuyaSDK.Product> products)
    {
    }

    public void OuyaGetProductsOnFailure(int errorCode, string errorMessage)
    {
        Debug.LogError(string.Format("OuyaGetProductsOnFailure: error={0} errorMessage={1}", errorCode, errorMessage));
    }

    public void OuyaGetProductsOnCancel()
    {
        Debug.LogError("OuyaGetProductsOnCancel:");
    }

    public void OuyaPurchaseOnSuccess(OuyaSDK.Product product)
    {
        // Success only plays a sound; no dialog is shown and nothing is stored.
        ACSoundMgr.PlaySoundClip("LevelClear", false, 0f);
    }

    public void OuyaPurchaseOnFailure(int errorCode, string errorMessage)
    {
        // The dialog text is the same for every error code; errorCode and errorMessage go only to
        // the error log.
        CyUiUtil.ShowSingleButtonDialog(
            _singleButtonDialog,
            "UNABLE TO PROCEED. PLEASE CHECK YOUR INTERNET CONNECTION.",
            OnDialogOpen,
            OnSingleButtonDialogClose);
        Debug.LogError(string.Format("OuyaPurchaseOnFailure: error={0} errorMessage={1}", errorCode, errorMessage));
    }

    public void OuyaPurchaseOnCancel()
    {
        // A cancel opens the same dialog and uses the same open and close handlers as a failure,
        // with only the message changed.
        CyUiUtil.ShowSingleButtonDialog(
            _singleButtonDialog,
            "THANKS ANYWAY!",
            OnDialogOpen,
            OnSingleButtonDialogClose);
        Debug.LogError("OuyaPurchaseOnCancel:");
    }

    public void OuyaGetReceiptsOnSuccess(System.Collections.Generic.List<OuyaSDK.Receipt> receipts)
    {
        Debug.LogError("OuyaGetReceiptsOnSuccess:");
    }

    public void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage)
    {
        Debug.LogError(string.Format("OuyaGetReceiptsOnFailure: error={0} errorMessage={1}", errorCode, errorMessage));
    }

    public void OuyaGetReceiptsOnCancel()
    {
        Debug.LogError("OuyaGetReceiptsOnCancel:");
    }

    #endregion In App Implement
}
