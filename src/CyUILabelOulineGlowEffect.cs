/*
 * Makes a UILabel's outline flicker between two gray levels, swapping them once more than 0.05
 * seconds of frame time have built up; Start turns the outline on but transparent, and OnDisable
 * makes it transparent again.
 */
using UnityEngine;

public class CyUILabelOulineGlowEffect : Uzu.BaseBehaviour
{

    private const float FLASH_TIME = 0.05f;
    private const float FROM_VALUE = 0.4f;
    private const float TO_VALUE = 0.7f;
    private UILabel _label;
    private float _elapsedTime;
    private bool _useFromValue;

    private void Start()
    {
        this._label = this.GetComponent<UILabel>();
        this._label.effectStyle = UILabel.Effect.Outline;
        this._label.effectDistance = new Vector2(1.5f, 1.5f);
        this._label.effectColor = new Color(0, 0, 0, 0);
    }

    private void OnDisable()
    {
        // _label is only set in Start, so it is still null if the component is disabled before
        // Start runs.
        if (this._label != null)
        {
            this._label.effectColor = new Color(0, 0, 0, 0);
        }
    }

    private void Update()
    {
        this._elapsedTime += Time.deltaTime;
        if (this._elapsedTime <= FLASH_TIME)
        {
            return;
        }
        // Resetting to zero drops any leftover time, so at most one swap happens per frame.
        this._elapsedTime = 0;

        float alpha;
        if (this._useFromValue)
        {
            alpha = FROM_VALUE;
        }
        else
        {
            alpha = TO_VALUE;
        }
        this._label.effectColor = new Color(alpha, alpha, alpha, alpha);
        // _useFromValue starts false, so the first swap shows 0.7, the next 0.4, and so on.
        this._useFromValue = !this._useFromValue;
    }
}
