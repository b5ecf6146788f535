/*
 * Shows difficulty as a row of sprites: the first difficulty entries turn white, the rest grey. A
 * value above the count logs a warning yet lights them all, and zero or below greys them all;
 * difficulty 2 of 5 lights two.
 */
using UnityEngine;
using Uzu;

public class CyUiDifficultyDisplay : BaseBehaviour
{
    [SerializeField]
    private UISprite[] _sprites;

    private static readonly Color32 DISABLED_COLOR = new Color32(100, 100, 100, 255);

    public void SetDifficulty(int difficulty)
    {
        if (difficulty > _sprites.Length)
        {
            Debug.LogWarning("Invalid difficulty: " + difficulty);
        }

        for (int i = 0; i < _sprites.Length; ++i)
        {
            UISprite sprite = _sprites[i];
            if (i < difficulty)
            {
                sprite.color = Color.white;
            }
            else
            {
                sprite.color = DISABLED_COLOR;
            }
        }
    }
}
