/*
 * Turns keyboard keys and screen touches into one horizontal axis value of -1, 0 or 1. Each press
 * pushes an id and a direction onto the front of two parallel stacks, and a release removes that
 * id wherever it is. Update reads the front entry, so the newest held input wins and releasing it
 * falls back to the previous one. The keyboard is read only when no touch is on screen.
 */
using UnityEngine;

using Uzu;

public class CyInput : BaseBehaviour
{
	private const int IMPULSE_STACK_SIZE = 5;
	
	private const int KEYBOARD_LEFT_UNIQUE_ID = -10;
	private const int KEYBOARD_RIGHT_UNIQUE_ID = -11;
	
	private enum ImpulseType
	{
		IMPULSE_LEFT,
		IMPULSE_RIGHT,
	}

	/// <summary>
	/// Indexed by ImpulseType, so the enum order must match this table.
	/// </summary>
	private readonly float[] IMPULSE_TO_DIRECTION_LUT = new float[]
	{
			-1.0f,		// IMPULSE_LEFT
	     	1.0f		// IMPULSE_RIGHT
	};
	
	
	public float HAxis
	{
		get { return _hAxis; }
	}

	public bool DEBUG_IsMoveStart
	{
		get { return _dbgIsMoveStart; }
	}
	
	public bool IsKeyDefined(string actionName)
	{
		return cInput.IsKeyDefined(actionName);
	}
	
	public bool GetKeyDown_Left()
	{
		return cInput.GetKeyDown("Left") || cInput.GetKeyDown("Left_2");
	}

	public bool GetKeyUp_Left()
	{
		return cInput.GetKeyUp("Left") || cInput.GetKeyUp("Left_2");
	}
	
	public bool GetKey_Left()
	{
		return cInput.GetKey("Left") || cInput.GetKey("Left_2");
	}

	public bool GetKeyDown_Right()
	{
		return cInput.GetKeyDown("Right") || cInput.GetKeyDown("Right_2");
	}

	public bool GetKeyUp_Right()
	{
		return cInput.GetKeyUp("Right") || cInput.GetKeyUp("Right_2");
	}
	
	public bool GetKey_Right()
	{
		return cInput.GetKey("Right") || cInput.GetKey("Right_2");
	}
	
	public bool GetKeyDown_Up()
	{
		return cInput.GetKeyDown("Up") || cInput.GetKeyDown("Up_2");
	}	

	public bool GetKeyDown_Down()
	{
		return cInput.GetKeyDown("Down") || cInput.GetKeyDown("Down_2");
	}
	
	public void ClearAllImpulses()
	{
		_uniqueIdStack.Clear();
		_impulseStack.Clear();
		
		_touchObserver.ClearTouches();
	}
	
	#region Impulse update
	/// <summary>
	/// Removing the id first keeps one entry per source. Inversion is applied when the entry is
	/// pushed, so a held input keeps its direction if the setting changes.
	/// </summary>
	private void AddImpulse(int uniqueId, ImpulseType impulse)
	{
		RemoveImpulse(uniqueId);

		if (CyMain.Prefs.IsInputInverted())
		{
			impulse = (impulse == ImpulseType.IMPULSE_LEFT) ?
					ImpulseType.IMPULSE_RIGHT : ImpulseType.IMPULSE_LEFT;
		}
		
		_uniqueIdStack.Insert(0, uniqueId);
		_impulseStack.Insert(0, impulse);
	}
	
	private void RemoveImpulse(int uniqueId)
	{
		int index = _uniqueIdStack.FindIndex(uniqueId);
		// A FindIndex result equal to Count is treated as not found; both stacks lose the same
		// index so they stay aligned.
		if (index != _uniqueIdStack.Count)
		{
			_uniqueIdStack.RemoveAt(index);
			_impulseStack.RemoveAt(index);
		}
	}

	#endregion Impulse update
	#region Update
	private void Update () 
	{
		_dbgIsMoveStart = false;

		DoUpdateNonTouchInput();
		DoUpdateTouchInput();
		
		_hAxis = 0.0f;
		
		if (_impulseStack.Count > 0)
		{
			ImpulseType type = _impulseStack[0];
			// Example: hold left, then right, and the front is right, so HAxis is 1; release right
			// and left is back at the front, so HAxis is -1.
			_hAxis = IMPULSE_TO_DIRECTION_LUT[(int)type];
		}
	}
	
	private void DoUpdateNonTouchInput()
	{
		if (Input.touches.Length > 0)
			return;
		
		if (GetKeyDown_Left()) {
			AddImpulse(KEYBOARD_LEFT_UNIQUE_ID, ImpulseType.IMPULSE_LEFT);
			_dbgIsMoveStart = true;
		}

		// Also removes the entry when the key is not held, so a missed key-up still clears it.
		if (GetKeyUp_Left() || (GetKey_Left() == false))
			RemoveImpulse(KEYBOARD_LEFT_UNIQUE_ID);
		
		if (GetKeyDown_Right()) {
			AddImpulse(KEYBOARD_RIGHT_UNIQUE_ID, ImpulseType.IMPULSE_RIGHT);
			_dbgIsMoveStart = true;
		}

		if (GetKeyUp_Right() || (GetKey_Right() == false))
			RemoveImpulse(KEYBOARD_RIGHT_UNIQUE_ID);		
	}
	
	private void DoUpdateTouchInput()
	{
		_touchObserver.Update();
	}
	#endregion
	
	#region Touch Delegates
	private void OnTouchBegin(TouchObserver.TouchWrapper touch)
	{
		// Ids -1 and -2 map straight to left and right without the region test.
		if (touch.touchId == -1)
		{
			AddImpulse(-1, ImpulseType.IMPULSE_LEFT);
		}
		else if (touch.touchId == -2)
		{
			AddImpulse(-2, ImpulseType.IMPULSE_RIGHT);
		}
		else
		{
			if (IsValidTouchRegion(touch.position) == false)
				return;
			
			ImpulseType type = PositionToImpulse(touch.position);
			
			AddImpulse(touch.touchId, type);
		}
		
		_dbgIsMoveStart = true;
	}
	
	private void OnTouchEnd(int touchId, Vector2 lastPosition)
	{
		RemoveImpulse(touchId);
	}
	
	private static bool IsValidTouchRegion(Vector3 pos)
	{
		const float UP_DOWN_BORDER = 0.85f; // 85%
		
		// Screen y starts at the bottom, so touches in the top 15% are ignored; with a height of
		// 1000, y 900 gives 0.9 and is rejected.
		float y = pos.y / Screen.height;
		return y < UP_DOWN_BORDER;
	}

	private static ImpulseType PositionToImpulse(Vector3 pos)
	{
		// Integer division: a width of 1001 gives 500.
		float halfWidth = Screen.width / 2;
		if (pos.x < halfWidth)
			return ImpulseType.IMPULSE_LEFT;
		else
			return ImpulseType.IMPULSE_RIGHT;
	}

	#endregion
	
	protected override void Awake()
	{
		base.Awake();

		_touchObserver = new TouchObserver(IMPULSE_STACK_SIZE);
		_touchObserver.OnTouchBegin = OnTouchBegin;
		_touchObserver.OnTouchEnd = OnTouchEnd;
	}
	
	private float _hAxis = 0.0f;

	private TouchObserver _touchObserver;

	/// <summary>
	/// True only in a frame where a new press was added.
	/// </summary>
	private bool _dbgIsMoveStart = false;
	
	private FixedList<int> _uniqueIdStack = new FixedList<int>(IMPULSE_STACK_SIZE);
	private FixedList<ImpulseType> _impulseStack = new FixedList<ImpulseType>(IMPULSE_STACK_SIZE);
}
