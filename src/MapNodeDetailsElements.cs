/*
 * Fills a quest map node's detail panel from the map and the selected node. A node counts as
 * unlocked when its Step is at most the map's CurrentNodeStep; this decides the background, the
 * description, the progress bars and the mastery image. Grind nodes move the description and
 * call-to-action labels to other vertical positions and hide progress. The progress text is chosen
 * from wins against WinsToMaster, and a locked node then replaces it with the locked text.
 */
using System;
using UnityEngine;
using iGUI;

public class MapNodeDetailsElements : Elements, ILoggable
{
    public iGUILabel NodeTitleLabel;
    public iGUIProgressBar oldWinsBar;
    public iGUIProgressBar newWinsBar;
    public iGUILabel NodeCompletionProgressLabel;
    public iGUIImage MasteryRewardImage;
    public iGUIImage ExpandedBackgroundImage;
    public iGUIImage CollapsedBackgroundImage;
    public iGUIImage ProgressBarImage;
    public iGUILabel NodeDescriptionLabel;
    public iGUILabel NodeCTALabel;
    public iGUIContainer MapDetailsContainer;
    public iGUIButton PVEMapInfoButton;
    public iGUIImage ProgressFtueGlow;

    [Inject]
    private LocalizationManager _lm;
    
    /// <summary>
    /// Y positions passed to setY; the grind values are used when the node IsGrindNode.
    /// </summary>
    private const float NODE_DESCRIPTION_LABEL_ORIGINAL_POSITION = 0.65f;
    private const float NODE_DESCRIPTION_LABEL_GRIND_POSITION = 0.40f;

    private const float NODE_CTA_LABEL_ORIGINAL_POSITION = 0.975f;
    private const float NODE_CTA_LABEL_GRIND_POSITION = 0.225f;

    public void ToggleDisplay(bool show)
    {
        MapDetailsContainer.setEnabled(show);
    }

    /// <summary>
    /// Clears the progress label so no placeholder text shows before SetData runs.
    /// </summary>
    private void Awake()
    {
        this.Inject();
        if (NodeCompletionProgressLabel != null)
        {
            NodeCompletionProgressLabel.label.text = string.Empty;
        }
    }

    public void SetData(IQuestMapDO map, IQuestMapNodeDO selectedNode)
    {
        bool nodeUnlocked = selectedNode.Step <= map.CurrentNodeStep;

        ExpandedBackgroundImage.setEnabled(nodeUnlocked);
        CollapsedBackgroundImage.setEnabled(!nodeUnlocked);
        NodeDescriptionLabel.setEnabled(nodeUnlocked);

        // The call-to-action stays visible on a grind node even when it is locked.
        NodeCTALabel.setEnabled(nodeUnlocked || selectedNode.IsGrindNode);

        NodeDescriptionLabel.setY(selectedNode.IsGrindNode ?
                                    NODE_DESCRIPTION_LABEL_GRIND_POSITION :
                                    NODE_DESCRIPTION_LABEL_ORIGINAL_POSITION);

        NodeCTALabel.setY(selectedNode.IsGrindNode ?
                                    NODE_CTA_LABEL_GRIND_POSITION :
                                    NODE_CTA_LABEL_ORIGINAL_POSITION);

        NodeTitleLabel.label.text = selectedNode.NodeName;
        NodeDescriptionLabel.label.text = selectedNode.NodeDescription;
        NodeCTALabel.label.text = selectedNode.NodeCTA;

        ProgressBarImage.setEnabled(!selectedNode.IsGrindNode);
        oldWinsBar.setEnabled(nodeUnlocked && !selectedNode.IsGrindNode);
        newWinsBar.setEnabled(nodeUnlocked && !selectedNode.IsGrindNode);

        if (selectedNode.IsGrindNode)
        {
            NodeCompletionProgressLabel.label.text = String.Empty;
        }
        else if (selectedNode.WinsToMaster > 0)
        {
            oldWinsBar.min = newWinsBar.min = 0;
            oldWinsBar.max = newWinsBar.max = selectedNode.WinsToMaster;
            oldWinsBar.value = newWinsBar.value = selectedNode.Wins;

            // Example: 5 of 5 wins shows mastered, 0 wins shows unlocked, and 3 of 5 is formatted
            // with wins and WinsToMaster.
            if (selectedNode.Wins >= selectedNode.WinsToMaster)
            {
                NodeCompletionProgressLabel.label.text = _lm.Localize("PVE_NODE_MASTERED");
            }
            else if (selectedNode.Wins == 0)
            {
                NodeCompletionProgressLabel.label.text = _lm.Localize("PVE_UNLOCKED");
            }
            else
            {
                NodeCompletionProgressLabel.label.text =
                    _lm.LocalizeAndFormat("BUTTON_BATTLERESULTS_MASTERYPROGRESS", selectedNode.Wins, selectedNode.WinsToMaster);
            }

            // Each bar is shown only when its value is above its minimum, so at zero wins both are
            // hidden.
            oldWinsBar.setEnabled(oldWinsBar.value > oldWinsBar.min);
            newWinsBar.setEnabled(newWinsBar.value > newWinsBar.min);
        }

        // Runs last so the locked text replaces any progress text chosen above.
        if (!nodeUnlocked)
        {            
            NodeCompletionProgressLabel.label.text = _lm.Localize("PVE_NODE_NODE_LOCKED");
        }

        // Shown only for an unlocked, non-grind node that is partly mastered, such as 2 of 5 wins.
        MasteryRewardImage.setEnabled(nodeUnlocked && selectedNode.Wins > 0 && selectedNode.Wins < selectedNode.WinsToMaster && !selectedNode.IsGrindNode);
    }
}
