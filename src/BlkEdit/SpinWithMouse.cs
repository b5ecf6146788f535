/*
 * Turns a target transform about its own up axis while the pointer drags this object.
 */
using UnityEngine;


namespace BlkEdit
{
	/// <summary>
	/// マウスドラッグで回転させるシンプルなスクリプト
	/// </summary>
	/// <remarks>
	/// NGUI で変換できた当たり判定を無視してオブジェクトを回転させるためのコードです。
	/// 
	/// 参考。http://www.tasharen.com/forum/index.php?topic=2063.0
	/// </remarks>
	public class SpinWithMouse : Uzu.BaseBehaviour
	{
		[SerializeField]
		Transform _target;

		[SerializeField]
		float _speed = 1f;

		/// <summary>
		/// 回転させるオブジェクト
		/// </summary>
		public Transform Target
		{
			get { return _target; }
			set { _target = value; }
		}

		/// <summary>
		/// 回転速度
		/// </summary>
		public float Speed
		{
			get { return _speed; }
			set { _speed = value; }
		}


		// 実際の回転処理
		void OnDrag(Vector2 delta)
		{
			// Clearing the notification stops the drag from also counting as a click.
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
			// The angle comes from horizontal movement only: 10 pixels right at speed 1 gives -5
			// degrees.
			_target.Rotate(Vector3.up, -0.5f * delta.x * _speed);
		}
	}
}
