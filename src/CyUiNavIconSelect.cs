/*
 * Shows the nav selection state on a sprite by switching its color between the shared selected and
 * deselected colors and toggling its texture glow effect.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class CyUiNavIconSelect : Uzu.BaseBehaviour
{
    protected override void Awake()
    {
        base.Awake();
        _sprite = GetComponent<UISprite>();
        _glowEffect = GetComponent<CyUITextureGlowEffect>();
    }

    /// <summary>
    /// Reached through SendMessage from CyUiNavItem, not called directly.
    /// </summary>
    private void OnNavSelect( bool isSelected )
    {
        if ( isSelected )
        {
            _sprite.color = CyUiNavLabelSelect.SELECTED_COLOR;
            _glowEffect.enabled = true;
        }
        else
        {
            _sprite.color = CyUiNavLabelSelect.DESELECTED_COLOR;
            _glowEffect.enabled = false;
        }
    }

    private UISprite _sprite;
    private CyUITextureGlowEffect _glowEffect;
}
