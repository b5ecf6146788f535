// Stand-in for the Uzu framework's PanelChangeContext: the argument of UiPanelMgr.OnPanelChange.
namespace Uzu
{
    public struct PanelChangeContext
    {
    }
}
