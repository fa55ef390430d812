/*
 * Shows a hint hand only in levels listed in levels. The first entry whose name equals the current
 * level name places the object at from, then iTween loops it toward to while fading its alpha to
 * zero. In any unlisted level the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HandManager : MonoBehaviour
{
    [System.Serializable]
    public class HandLevel
    {
        public string level;
        public Vector3 from, to;
    }


    public List<HandLevel> levels = new List<HandLevel>();

    void Start()
    {
        int index = levels.FindIndex(item => item.level.Equals(GameManager.Data.CurrentLevelName));

        if (index >= 0)
            MoveHand(index);
        else
            Destroy(this.gameObject);
    }

    void MoveHand(int index)
    {
        transform.position = levels[index].from;

        Hashtable move = new Hashtable();
        move["position"] = levels[index].to;
        move["looptype"] = iTween.LoopType.loop;
        move["speed"] = 1f;
        iTween.MoveTo(this.gameObject, move);

        Hashtable fade = new Hashtable();
        fade["a"] = 0f;
        fade["looptype"] = iTween.LoopType.loop;
        fade["speed"] = 1f;
        iTween.ColorTo(this.gameObject, fade);
    }
}
