/*
 * Groups twenty-three Button references into one serializable holder, so the Unity inspector can
 * assign them all through a single field; it has no behaviour of its own.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class ButtonSet {

    public Button pause;
    public Button undo;
    public Button restart;
    public Button restart2;
    public Button home;
    public Button levels;
    public Button levelSelect;
    public Button next;
    public Button resume;
    public Button winRestart;
    public Button hint;
    public Button hint2;
    public Button hintClose;
    public Button goRestart;
    public Button goLevels;
    public Button goHint;
    public Button music;
    public Button shadow;
    public Button language;
    public Button adClose;
    public Button helpClose;
    public Button okWarning;
    public Button closeWarning;

}
