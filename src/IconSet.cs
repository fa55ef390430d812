/*
 * Serializable holder for eleven Sprite references that the inspector fills as one field; it has
 * no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class IconSet {
    public Sprite hintOn;
    public Sprite hintOff;
    public Sprite undoOn;
    public Sprite undoOff;
    public Sprite hint2On;
    public Sprite hint2Off;
    public Sprite on;
    public Sprite off;
    public Sprite disable;
    public Sprite restartOn;
    public Sprite restartOff;
}
