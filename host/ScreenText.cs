// What a person would see, as short lines: panel, labels, buttons, open dialog, music, and the run in play.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Builds the text for the current screen: the panel id and the current panel's shown labels that
/// lie outside open dialogs. When no dialog is open it lists the names of all active widgets;
/// otherwise it writes each open dialog with its buttons. Then come the music line and, on the game
/// and result panels, the run state. One SelectedLabels pass marks selected labels with "&gt; " in
/// both the panel and the dialog lines. The final newline is trimmed, and with no CyMain or no
/// current panel only the panel and music lines are written.
/// </summary>
public static class ScreenText
{
    // NGUI colour codes such as [3d9cca] and [-] are markup, not text.
    private static readonly Regex COLOR_CODE = new Regex(@"\[([0-9a-fA-F]{6}|-)\]");

    public static string Build()
    {
        StringBuilder text = new StringBuilder();
        // CyMain.Instance is checked first, so the panel manager is read only once the main object
        // exists.
        Uzu.UiPanel panel = CyMain.Instance != null ? CyMain.PanelManager.CurrentPanel : null;
        if (panel == null)
        {
            text.AppendLine("panel: none");
            AppendMusic(text);
            return text.ToString().TrimEnd();
        }

        string panelId = CyMain.PanelManager.CurrentPanelId;
        text.AppendLine("panel: " + panelId);
        // FindObjectsOfType returns active objects only, so this list holds just the dialogs now
        // open.
        List<CyUiDialogBox2> dialogs = new List<CyUiDialogBox2>(Object.FindObjectsOfType<CyUiDialogBox2>());
        HashSet<UILabel> selected = SelectedLabels();
        // false skips inactive labels; labels inside an open dialog are skipped here and listed by
        // AppendDialog instead.
        foreach (UILabel label in panel.gameObject.GetComponentsInChildren<UILabel>(false))
        {
            if (IsShown(label) && FindDialog(label.transform, dialogs) == null)
            {
                text.AppendLine("label: " + (selected.Contains(label) ? "> " : string.Empty) + Clean(label.text));
            }
        }

        List<string> buttons = new List<string>();
        // Widgets come from the whole scene, not just the panel, but only active ones, so buttons
        // of hidden panels are not listed.
        foreach (Uzu.UiWidget widget in Object.FindObjectsOfType<Uzu.UiWidget>())
        {
            buttons.Add(widget.name);
        }
        // An open dialog covers the panel's buttons; its own are listed with it.
        if (dialogs.Count == 0)
        {
            text.AppendLine("buttons: " + string.Join(", ", buttons));
        }

        foreach (CyUiDialogBox2 dialog in dialogs)
        {
            AppendDialog(text, dialog, selected);
        }
        AppendMusic(text);
        if (panelId == "Panel-GameMode" || panelId == "Panel-Result")
        {
            AppendPlay(text);
        }
        return text.ToString().TrimEnd();
    }

    private static void AppendDialog(StringBuilder text, CyUiDialogBox2 dialog, HashSet<UILabel> selected)
    {
        UILabel body = (UILabel)SceneKit.Get(dialog, "_bodyLabel");
        text.AppendLine("dialog: " + Clean(body.text));
        List<string> buttons = new List<string>();
        foreach (string field in new[] { "_yesLabel", "_noLabel" })
        {
            UILabel label = (UILabel)SceneKit.Get(dialog, field);
            // A dialog without a no button leaves _noLabel null, so it is skipped; a selected yes
            // captioned QUIT prints as "> Button-Yes (QUIT)".
            if (label != null && label.gameObject.activeInHierarchy)
            {
                string mark = selected.Contains(label) ? "> " : string.Empty;
                buttons.Add(mark + label.transform.parent.name + " (" + Clean(label.text) + ")");
            }
        }
        text.AppendLine("dialog buttons: " + string.Join(", ", buttons));
    }

    private static void AppendMusic(StringBuilder text)
    {
        ACAudioSourceHandle music = ACSoundMgr.CurrentMusic;
        // The pitch is written with two decimals, 1 as "1.00". The decimal sign follows the
        // current culture, which GameHost.Start sets to the invariant one.
        text.AppendLine(music == null ? "music: none" : "music: " + music.ClipId + " pitch " + music.Pitch.ToString("0.00"));
    }

    private static void AppendPlay(StringBuilder text)
    {
        CyLevelController level = CyMain.LevelController;
        CyPlayer player = CyPlayerMgr.LocalPlayer;
        // The level name is read only while a level is loaded; otherwise "none" is written.
        text.AppendLine("level: " + (level.IsLevelLoaded ? level.CurrentLevelHeader.displayName : "none"));
        text.AppendLine("phase: " + level.CurrentPhaseId);
        text.AppendLine("clock: " + level.ElapsedTime.AsString);
        text.AppendLine("angle: " + player.CurrentAngle.ToString("0.0"));
        // No public member tells death; the player's own flag holds it until the next start.
        text.AppendLine("player: " + ((bool)SceneKit.Get(player, "_isDead") ? "dead" : "alive"));
    }

    // The labels of the items the enabled nav groups have selected.
    private static HashSet<UILabel> SelectedLabels()
    {
        HashSet<UILabel> labels = new HashSet<UILabel>();
        foreach (CyUiNavGroup group in Object.FindObjectsOfType<CyUiNavGroup>())
        {
            if (group.enabled && group.ActiveItem != null)
            {
                // The selected item's active labels, which for a button is its caption "Label"
                // child.
                labels.UnionWith(group.ActiveItem.gameObject.GetComponentsInChildren<UILabel>(false));
            }
        }
        return labels;
    }

    private static CyUiDialogBox2 FindDialog(Transform xform, List<CyUiDialogBox2> dialogs)
    {
        for (Transform t = xform; t != null; t = t.parent)
        {
            CyUiDialogBox2 dialog = t.gameObject.GetComponent<CyUiDialogBox2>();
            // Only a dialog in the open list counts, and the walk stops at the nearest one up the
            // hierarchy.
            if (dialog != null && dialogs.Contains(dialog))
            {
                return dialog;
            }
        }
        return null;
    }

    private static bool IsShown(UILabel label)
    {
        // Empty text or an alpha of 0.01 or less counts as hidden, so a faded-out label does not
        // appear.
        return !string.IsNullOrEmpty(label.text) && label.alpha > 0.01f;
    }

    private static string Clean(string text)
    {
        // Example: "[3d9cca]BEST[-]\nTIME" becomes "BEST / TIME"; only six-digit codes and [-] are
        // removed.
        return COLOR_CODE.Replace(text, string.Empty).Replace("\n", " / ");
    }
}
