/*
 * Shows the nav selection state on a label by recoloring it and toggling its outline glow effect;
 * its colors are shared with CyUiNavIconSelect.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class CyUiNavLabelSelect : Uzu.BaseBehaviour
{
    public static readonly Color32 SELECTED_COLOR = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Opaque gray at 180 of 255 per channel, about 71% of the selected white.
    /// </summary>
    public static readonly Color32 DESELECTED_COLOR = new Color32(180, 180, 180, 255);

	protected override void Awake()
	{
		base.Awake();
		_label = GetComponent<UILabel>();
        _glowEffect = GetComponent<CyUILabelOulineGlowEffect>();
	}

    private void OnNavSelect(bool isSelected)
    {
        if (isSelected)
        {
            _label.color = SELECTED_COLOR;
            _glowEffect.enabled = true;
        }
        else
        {
            _label.color = DESELECTED_COLOR;
            _glowEffect.enabled = false;
        }
    }

    private UILabel _label;
    private CyUILabelOulineGlowEffect _glowEffect;
}
