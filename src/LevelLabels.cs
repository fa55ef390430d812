/*
 * Serializable holder for thirteen Text references, so the inspector can assign every label
 * through one field; it carries no logic.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class LevelLabels {

    public Text stars;
    public Text targetMoves;
    public Text targetTime;
    public Text currentMoves;
    public Text currentMoves2;
    public Text winTargetMoves;
    public Text winTotalMoves;
    public Text winBestMoves;
    public Text levelName;
    public Text availableHints;
    public Text goAvailableHints;
    public Text shadowSupport;
    public Text hintAvailableHints;
}
