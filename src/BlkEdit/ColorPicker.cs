/*
 * Builds a 7 by 6 grid of colored cells and keeps an active color that follows the cell under the
 * pointer. Awake creates the cells under this transform and colors them from a fixed palette. It
 * then shows the starting color on the preview tile. A press picks a color once, and Update keeps
 * picking while the press lasts and this object is hovered. Each pick maps the last touch position
 * to a clamped cell coordinate and copies that cell's color.
 */
using System;
using UnityEngine;
using Uzu;


namespace BlkEdit
{
	/// <summary>
	/// カラーピッカー
	/// </summary>
	/// <description>
	/// テクスチャへの書き込み編集時に書き込む色を指定するUI。
	/// カラー指定用の UX-Image を用意し、ユーザ入力によって
	/// 色を打ち替えることが出来る。
	/// </description>
	public class ColorPicker : Uzu.BaseBehaviour
	{
		/// <summary>
		/// Columns by rows. Awake indexes the palette by cell number, so the palette needs at least
		/// 7 * 6 = 42 entries.
		/// </summary>
		static readonly VectorI2 COLOR_COUNT = new VectorI2(7, 6);
		static readonly Vector2 CELL_SIZE = new Vector2(28, 28);
		

		[SerializeField]
		GameObject _gridCellPrefab;

		// 現在のカラーを表示するタイル
		[SerializeField] UISprite _activeColorTile;

		// グリッドのセル(Image)
		FixedList<GridCell> _cells;

		// UI カメラ
		Camera _uiCamera;

		// 押されたか
		bool _isPressed;
		
		// 現在のカラー
		[SerializeField] Color32 _activeColor;


		/// <summary>
		/// The setter also recolors the preview tile, so the tile always shows the value stored
		/// here.
		/// </summary>
		public Color32 ActiveColor
		{
			get { return _activeColor; }
			set
			{
				_activeColor = value;
				_activeColorTile.color = _activeColor;
			}
		}


		protected override void Awake()
		{
			base.Awake();

			_uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

			int size = VectorI2.ElementProduct(COLOR_COUNT);
			_cells = new FixedList<GridCell>(size);


			for (int y = 0; y < COLOR_COUNT.y; y++ )
			{
				for (int x = 0; x < COLOR_COUNT.x; x++ )
				{
					var coord = new VectorI2(x, y);
					// Cells are spaced one cell size apart in local space, with row 0 at local y
					// 0.
					var localPos = Uzu.Math.Vector2ToVector3(coord * CELL_SIZE);
					
					var go = (GameObject) Instantiate(_gridCellPrefab);
					var xform = go.transform;
					xform.parent = CachedXform;
					xform.localScale = Vector3.one;
					xform.localPosition = localPos;

					var cell = go.GetComponent<GridCell>();
					var sprite = cell.Sprite;
					sprite.width = (int) CELL_SIZE.x;
					sprite.height = (int) CELL_SIZE.y;
					
					_cells.Add(cell);
				}
			}


			var colors = new[] {
				new Color32(255, 255, 255, 255),
				new Color32(255, 182, 193, 255),
				new Color32(245, 222, 179, 255),
				new Color32(225, 228, 181, 255),
				new Color32(250, 250, 210, 255),
				new Color32(  0, 255, 127, 255),
				new Color32(173, 216, 230, 255),
				new Color32(248, 248, 255, 255),
				new Color32(219, 112, 147, 255),
				new Color32(244, 164,  96, 255),
				new Color32(255, 160, 122, 255),
				new Color32(238, 232, 170, 255),
				new Color32( 60, 179, 113, 255),
				new Color32(135, 206, 235, 255),
				new Color32(220, 220, 220, 255),
				
				new Color32(255,   0, 255, 255),
				new Color32(255,  99,  71, 255),
				new Color32(250, 128, 114, 255),
				new Color32(255, 255,   0, 255),
				new Color32( 46, 139,  87, 255),
				new Color32(  0, 191, 255, 255),
				new Color32(167, 167, 167, 255),
				new Color32(255,  20, 147, 255),
				new Color32(255,   0,   0, 255),
				new Color32(205,  92,  92, 255),
				new Color32(255, 165,   0, 255),
				new Color32(  0, 128,   0, 255),
				new Color32( 65, 105, 225, 255),
				new Color32(100, 100, 100, 255),
				new Color32(208,  32, 144, 255),
				
				new Color32(210, 105,  30, 255),
				new Color32(165,  42,  42, 255),
				new Color32(255, 140,   0, 255),
				new Color32(107, 142,  35, 255),
				new Color32(  0,   0, 255, 255),
				new Color32(  0,   0,   0, 255),
				new Color32(139,   0, 139, 255),
				new Color32(128,   0,   0, 255),
				new Color32(178,  34,  34, 255),
				new Color32(184, 134,  11, 255),
				new Color32(  0, 100,   0, 255),
				new Color32( 25,  25, 112, 255)
			};

			// Palette entries go out in row order, so entry i lands in cell (i mod 7, i / 7).
			for (int i = 0; i < _cells.Count; i++ )
			{
				_cells[i].Color = colors[i];
			}

			// Assigning through the property pushes the serialized starting color to the preview
			// tile.
			ActiveColor = _activeColor;
		}

		/// <summary>
		/// 色指定セルがNGUIで押された時に呼び出される
		/// </summary>
		/// <param name="pressed">押されたか</param>
		void OnPress(bool pressed)
		{
			_isPressed = pressed;

			if (_isPressed)
			{
				ProcessInput();
			}
		}

		void Update()
		{
			// Picking every frame while held lets a drag across the grid change the color live.
			if (_isPressed && UICamera.hoveredObject == gameObject)
			{
				ProcessInput();
			}
		}

		/// <summary>
		/// 色指定セルが押されている間の動作
		/// </summary>
		void ProcessInput()
		{
			var pos = ScreenPosToCoord(UICamera.lastTouchPosition);
			// This is the same row-order index that Awake built, e.g. coordinate (2, 1) gives 1 *
			// 7 + 2 = 9.
			var id = pos.y * COLOR_COUNT.x + pos.x;
			var cell = _cells[id];
			ActiveColor = cell.Color;
		}

		VectorI2 ScreenPosToCoord(Vector3 screenPos)
		{
			var worldPos = _uiCamera.ScreenToWorldPoint(screenPos);

			var localPos = CachedXform.worldToLocalMatrix.MultiplyPoint3x4(worldPos);
			var cellCoord = new VectorI2(localPos.x/CELL_SIZE.x, localPos.y/CELL_SIZE.y);
			// Clamping to 0..6 by 0..5 keeps a touch past the grid edge on the nearest border
			// cell, so the index in ProcessInput stays inside the list.
			cellCoord = VectorI2.Clamp(cellCoord, VectorI2.zero, COLOR_COUNT - VectorI2.one);


			return cellCoord;
		}
	}


}
