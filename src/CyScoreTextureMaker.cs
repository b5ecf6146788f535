/*
 * Renders a score card image offscreen. GenerateScoreTesture loads the stage background, poses
 * either the default sprite or the player's custom model, sets the score text and starts a
 * coroutine. After the dedicated camera has drawn into its render texture, the coroutine copies
 * the pixels into a reused Texture2D, passes it to the callback and restores the scene. Start must
 * run before any request, because it creates both textures and binds the camera to the render
 * texture.
 */
using System.Collections.Generic;
using UnityEngine;
public class CyScoreTextureMaker : Uzu.BaseBehaviour
{
    public delegate void OnGenerateTextureEnd(Texture2D generatedTexture);
    private const int SCORE_TEXTURE_WIDTH = 800;
    private const int SCORE_TEXTURE_HEIGTH = 400;

    [SerializeField] private Camera _renderCamera;

    private Texture2D _resultTexture2d;
    private RenderTexture _myRenderTexture;

    [SerializeField] private UILabel _scoreLabel;
    [SerializeField] private UITexture _background;

    [SerializeField] private GameObject _defaultModelObject;

    [SerializeField] private Transform _customModelTransform_Genesis;
    [SerializeField] private Transform _customModelTransform_Awaken;
    [SerializeField] private Transform _customModelTransform_Flare;
    [SerializeField] private Transform _customModelTransform_Thinny;
    [SerializeField] private Transform _customModelTransform_Blur;
    [SerializeField] private Transform _customModelTransform_Intangible;
    private Transform _customModelOriginalTransform;

    private OnGenerateTextureEnd _onGenerateTextureEnd;

    /// <summary>
    /// If no texture exists at "Textures/" plus stageName, this logs and returns without ever
    /// calling the callback. The callback lives in one field, so a second request made before the
    /// first finishes replaces it.
    /// </summary>
    public void GenerateScoreTesture(string stageName, string score, OnGenerateTextureEnd onGenerateTextureEnd)
    {
        string texturePath = "Textures/" + stageName;
        Texture2D stageTexture = Resources.Load<Texture2D>(texturePath);
        if (stageTexture == null)
        {
            Debug.LogError("Unable to load texture: " + texturePath);
            return;
        }
        if (CyPlayerMgr.LocalPlayer.IsUsingCustomModel)
        {
            _defaultModelObject.SetActive(false);
            SetupCustomPlayerModel(stageName);
        }
        else
        {
            _defaultModelObject.SetActive(true);
            SetupDefaultPlayerModel(stageName);
        }
        _renderCamera.gameObject.SetActive(true);
        _background.mainTexture = stageTexture;
        _scoreLabel.text = score;
        _onGenerateTextureEnd = onGenerateTextureEnd;
        StartCoroutine(WaitUntilAllSetUpAndReadyToRender());
    }

    private System.Collections.IEnumerator WaitUntilAllSetUpAndReadyToRender()
    {
        // Waiting one frame lets the camera that was just activated render. Waiting for the end of
        // the frame then ensures its output is in the render texture before it is read.
        yield return 0;
        yield return new WaitForEndOfFrame();
        // ReadPixels reads from whichever render texture is active, so ours is swapped in and the
        // previous one is restored afterwards.
        RenderTexture previousActive = RenderTexture.active;
        RenderTexture.active = _myRenderTexture;
        _resultTexture2d.ReadPixels(new Rect(0, 0, SCORE_TEXTURE_WIDTH, SCORE_TEXTURE_HEIGTH), 0, 0, false);
        _resultTexture2d.Apply();
        RenderTexture.active = previousActive;
        // Every request receives the same Texture2D instance. Later requests overwrite its pixels,
        // and OnDestroy destroys it.
        _onGenerateTextureEnd(_resultTexture2d);
        _renderCamera.gameObject.SetActive(false);
        // Teardown depends on the same flag that chose the setup branch, so the model is
        // re-parented back only when it was moved.
        if (CyPlayerMgr.LocalPlayer.IsUsingCustomModel)
        {
            TearDownCustomPlayerModel();
        }
        _background.mainTexture = null;
    }

    private void SetupCustomPlayerModel(string levelName)
    {
        Transform transform;
        // An unknown level name logs an error and falls back to the Genesis anchor.
        switch(levelName)
        {
            case "GENESIS":
                transform = _customModelTransform_Genesis;
                break;
            case "AWAKEN":
                transform = _customModelTransform_Awaken;
                break;
            case "FLARE":
                transform = _customModelTransform_Flare;
                break;
            case "THINNY":
                transform = _customModelTransform_Thinny;
                break;
            case "BLUR":
                transform = _customModelTransform_Blur;
                break;
            case "INTANGIBLE":
                transform = _customModelTransform_Intangible;
                break;
            default:
                Debug.LogError("Unhandled level: " + levelName);
                transform = _customModelTransform_Genesis;
                break;
        }
        // The original parent is saved so TearDownCustomPlayerModel can return the model to it.
        // The local transform is reset so the model sits exactly at the chosen anchor.
        _customModelOriginalTransform = CyMain.PlayerCustomModelBlockWorld.CachedXform.parent;
        Transform xform = CyMain.PlayerCustomModelBlockWorld.CachedXform;
        xform.parent = transform;
        xform.localScale = Vector3.one;
        xform.localPosition = Vector3.zero;
        xform.localRotation = Quaternion.identity;
    }

    private void TearDownCustomPlayerModel()
    {
        Transform xform = CyMain.PlayerCustomModelBlockWorld.CachedXform;
        // The model goes back with an identity local transform, not with the local values it had
        // before setup.
        xform.parent = _customModelOriginalTransform;
        xform.localScale = Vector3.one;
        xform.localPosition = Vector3.zero;
        xform.localRotation = Quaternion.identity;
        _customModelOriginalTransform = null;
    }

    private void SetupDefaultPlayerModel(string levelName)
    {
        // For example, "FLARE" selects the sprite "FLARE_Player".
        string spriteName = levelName + "_Player";
        _defaultModelObject.GetComponent<UISprite>().spriteName = spriteName;
    }

    // Use this for initialization
    void Start()
    {
        _resultTexture2d = new Texture2D(SCORE_TEXTURE_WIDTH, SCORE_TEXTURE_HEIGTH, TextureFormat.ARGB32, false);
        // The render texture has a 16-bit depth buffer and the same 800×400 size as the Texture2D,
        // so the ReadPixels rectangle fits both.
        _myRenderTexture = new RenderTexture(SCORE_TEXTURE_WIDTH, SCORE_TEXTURE_HEIGTH, 16, RenderTextureFormat.ARGB32);
        _myRenderTexture.Create();
        _renderCamera.targetTexture = _myRenderTexture;
    }

    void OnDestroy()
    {
        // Both textures were created at runtime in Start, so they are released here explicitly.
        Destroy(_myRenderTexture);
        Destroy(_resultTexture2d);
    }
}
