// Stand-in for the Uzu framework's UiPanelMgr: switches between its child panels, found by object name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Uzu
{
    public class UiPanelMgr : MonoBehaviour
    {
        private Dictionary<string, UiPanel> _panels;
        private HashSet<UiPanel> _initializedPanels = new HashSet<UiPanel>();
        private UiPanel _currentPanel;
        private string _currentPanelId;

        public event Action<PanelChangeContext> OnPanelChange;

        public UiPanel CurrentPanel
        {
            get { return _currentPanel; }
        }

        public string CurrentPanelId
        {
            get { return _currentPanelId; }
        }

        // Everything happens inside the call: the old panel's OnDeactivate runs before the new one's OnActivate.
        public void ChangeCurrentPanel(string panelId)
        {
            FindPanels();
            UiPanel panel;
            if (!_panels.TryGetValue(panelId, out panel))
            {
                Debug.LogError("No panel named " + panelId + ".");
                return;
            }

            UiPanel oldPanel = _currentPanel;
            if (oldPanel != null)
            {
                oldPanel.OnDeactivate();
                oldPanel.gameObject.SetActive(false);
            }

            _currentPanel = panel;
            _currentPanelId = panelId;
            panel.gameObject.SetActive(true);
            if (_initializedPanels.Add(panel))
            {
                panel.OnInitialize();
            }
            panel.OnActivate();

            if (OnPanelChange != null)
            {
                OnPanelChange(new PanelChangeContext());
            }
        }

        // Done on the first change rather than in Awake, so that Main.OnMainBegin has run.
        private void FindPanels()
        {
            if (_panels != null)
            {
                return;
            }
            _panels = new Dictionary<string, UiPanel>();
            foreach (UiPanel panel in gameObject.GetComponentsInChildren<UiPanel>(true))
            {
                panel.OwnerManager = this;
                _panels[panel.gameObject.name] = panel;
            }
        }

        private void Update()
        {
            if (_currentPanel != null)
            {
                _currentPanel.OnUpdate();
            }
        }
    }
}
