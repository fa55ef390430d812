/*
 * Serializable holder for four GameObject references, assigned together in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class HudBar {
    public GameObject target;
    public GameObject stars;
    public GameObject moves;
    public GameObject time;
}
