namespace BlkEdit
{
	/// <summary>
	/// The editor's command history, created by CyMain. The editor is switched off
	/// (CyApp.UseCustomModels), so nothing calls into it.
	/// </summary>
	public class CommandMgr
	{
	}
}
