using UnityEngine;

public class CyUITextureGlowEffect : MonoBehaviour
{
	UISprite _sprite;
	Color _color;
	float _value;
	float _t;

	// Use this for initialization
	void Start()
	{
		_sprite = gameObject.GetComponent<UISprite>();
		_color = _sprite.color;
	}

	// Update is called once per frame
	void Update()
	{
		_t += Time.deltaTime;
		if (_t <= 0.05f)
		{
			return;
		}
		_t = 0.0f;
		_value = _value == 1.0f ? 0.9f : 1.0f;
		_sprite.color = _color * _value;
	}
}
