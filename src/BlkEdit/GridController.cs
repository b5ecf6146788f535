using UnityEngine;


namespace BlkEdit
{
	/// <summary>
	/// The editor's drawing grid, referenced from CyMain. The editor is switched off
	/// (CyApp.UseCustomModels), so nothing calls into it.
	/// </summary>
	public class GridController : MonoBehaviour
	{
	}
}
