using UnityEngine;

// "Model Editor" panel. Model select tells it which model to open, if any; the editor itself is switched off
// (CyApp.UseCustomModels), so no scene holds this panel.
public class CyUiPanelEditorWorkspace : Uzu.UiPanel
{
	/// <summary>
	/// Local offset of the 16 x 16 model block world under a preview root, which centres the model
	/// on the root.
	/// </summary>
	public static readonly Vector3 MODEL_VIEW_OFFSET = new Vector3(-8.0f, -8.0f, 0.0f);

	private static string _lastActivePath;

	/// <summary>
	/// The full path of the model last opened for editing, or null when there is none.
	/// </summary>
	public static string GetLastActivePath()
	{
		return _lastActivePath;
	}

	public static void SetStartModeCreateNew()
	{
		// A new model has no file until it is saved.
		_lastActivePath = null;
	}

	public static void SetStartModeEditExisting(string fullPath)
	{
		_lastActivePath = fullPath;
	}
}
