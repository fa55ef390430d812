// Stand-in for the GUI Animator plug-in (GUIAnimSystem, GAui): marks UI elements moved in or out; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The animator's settings and its calls that move groups of elements.</summary>
public class GUIAnimSystem
{
    private static GUIAnimSystem instance;

    public static GUIAnimSystem Instance
    {
        get
        {
            if (instance == null) instance = new GUIAnimSystem();
            return instance;
        }
    }

    public bool m_AutoAnimation = true;

    public float m_GUISpeed = 1f;

    /// <summary>Moves in the GAui elements on parent, and with includeChildren those under it too.</summary>
    public void MoveIn(Transform parent, bool includeChildren)
    {
        foreach (GAui element in Under(parent, includeChildren))
        {
            element.MoveIn();
        }
    }

    /// <summary>Moves out the GAui elements on parent, and with includeChildren those under it too.</summary>
    public void MoveOut(Transform parent, bool includeChildren)
    {
        foreach (GAui element in Under(parent, includeChildren))
        {
            element.MoveOut();
        }
    }

    /// <summary>Moves in every GAui element of the loaded objects that is active in the hierarchy.</summary>
    public void MoveInAll()
    {
        foreach (GAui element in GAui.Loaded())
        {
            if (element.gameObject.activeInHierarchy) element.MoveIn();
        }
    }

    /// <summary>Moves out every GAui element of the loaded objects that is active in the hierarchy.</summary>
    public void MoveOutAll()
    {
        foreach (GAui element in GAui.Loaded())
        {
            if (element.gameObject.activeInHierarchy) element.MoveOut();
        }
    }

    private static GAui[] Under(Transform parent, bool includeChildren)
    {
        if (includeChildren) return parent.GetComponentsInChildren<GAui>(true);
        GAui own = parent.GetComponent<GAui>();
        return own != null ? new GAui[] { own } : new GAui[0];
    }
}

/// <summary>A UI element the animator moves in (shown) or out (hidden).</summary>
public class GAui : MonoBehaviour
{
    private static readonly List<GAui> loaded = new List<GAui>();

    /// <summary>Whether the element was last moved in.</summary>
    public bool isIn { get; private set; }

    public void MoveIn()
    {
        isIn = true;
    }

    public void MoveOut()
    {
        isIn = false;
    }

    /// <summary>The elements alive now.</summary>
    internal static List<GAui> Loaded()
    {
        loaded.RemoveAll(element => element == null);
        return new List<GAui>(loaded);
    }

    private void Awake()
    {
        if (!loaded.Contains(this)) loaded.Add(this);
    }

    private void OnEnable()
    {
        if (!loaded.Contains(this)) loaded.Add(this);
    }

    private void OnDestroy()
    {
        loaded.Remove(this);
    }
}
