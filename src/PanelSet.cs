/*
 * Serializable holder for twelve GameObject references that the inspector assigns as one field; it
 * has no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class PanelSet {

    public GameObject top;
    public GameObject bottom;
    public GameObject win;
    public GameObject pause;
    public GameObject hint;
    public GameObject stageLevel;
    public GameObject gameOver;
    public GameObject ad;
    public GameObject help;
    public GameObject loading;
    public GameObject medal;
    public GameObject warning;

}
