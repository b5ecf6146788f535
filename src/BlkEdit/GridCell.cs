using UnityEngine;


namespace BlkEdit
{
	/// <summary>
	/// 色グリッドを構成する各セル
	/// </summary>
	/// <remarks>
	/// 現在は UISprite で表現している
	/// </remarks>
	public class GridCell : Uzu.BaseBehaviour
	{
		UISprite _sprite;
		
		
		
		protected override void Awake()
		{
			base.Awake();

			// The prefab must carry a UISprite on this same object. ColorPicker reads Sprite right
			// after Instantiate.
			_sprite = GetComponent<UISprite>();
		}


		/// <summary>
		/// スプライト
		/// </summary>
		public UISprite Sprite
		{
			get { return _sprite; }
		}


		/// <summary>
		/// 色
		/// </summary>
		public Color Color
		{
			get { return _sprite.color; }
			set { _sprite.color = value; }
		}
	}
}
