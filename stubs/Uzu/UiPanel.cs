// Stand-in for the Uzu framework's UiPanel: one screen of the interface, driven by its UiPanelMgr.
namespace Uzu
{
    public class UiPanel : BaseBehaviour
    {
        private UiPanelMgr _ownerManager;

        public UiPanelMgr OwnerManager
        {
            get { return _ownerManager; }
            internal set { _ownerManager = value; }
        }

        public virtual void OnInitialize()
        {
        }

        public virtual void OnActivate()
        {
        }

        public virtual void OnDeactivate()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnPress(UiWidget widget, bool isPressed)
        {
        }
    }
}
