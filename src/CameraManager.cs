/*
 * Moves the camera to a per-level start position when one is set. Once GameManager.Data.TheyMet is
 * set, it waits delay seconds. It then declares the win at once if nino is within minDistance.
 * Otherwise it flies the camera once along a two-point iTween path toward nino and declares the
 * win on arrival.
 */
using UnityEngine;
using System.Collections;

public class CameraManager : MonoBehaviour
{
    public float lookDistance = 10f;
    public float minDistance = 7f;

    public float moveTime = 5f;

    public float lookSpeed = 1f;

    bool flightStarted;

    Vector3 camOrgPos;

    float delay = 1f;

    void Start()
    {
        camOrgPos = transform.localPosition;

        if (GameManager.Data.Levels[GameManager.Data.CurrentLevelID].CamPosition != Vector3.zero)
            transform.localPosition = GameManager.Data.Levels[GameManager.Data.CurrentLevelID].CamPosition;
    }

    void Update()
    {
        if (GameManager.Data.TheyMet)
        {
            if (delay > 0f)
            {
                delay -= Time.deltaTime;
                return;
            }

            float distance = Vector3.Distance(TileManager.nino.position, transform.position);

            if (distance <= minDistance)
            {
                GameManager.Data.ShowWin = true;
                return;
            }

            // flightStarted makes the flight start only once while Update keeps running.
            if (!flightStarted)
            {
                CameraAnim();
                flightStarted = true;
            }
        }
    }

    void CameraAnim()
    {
        AudioManager.Play2D("CloseUp");

        // camOrgPos is stored before the per-level override, so offset is that override's shift.
        // For example, nino at (1,0,2) gives x = 1.3 and z = -1, so the second point is (6.2, 6,
        // -3), which is nino's position plus (5.2, 6, -5).
        Vector3 offset = transform.localPosition - camOrgPos;

        float x = 2.3f - TileManager.nino.position.x;
        float z = 1f - TileManager.nino.position.z;



        Hashtable lt = new Hashtable();
        lt["path"] = new Vector3[]{
            new Vector3(10.5f,10f,-7.5f) + offset,
            new Vector3(7.5f - x, 6f, -4f - z),
            };
        lt["time"] = moveTime;
        // iTween calls SetShowWin by its name on this object, so renaming that method breaks the
        // win trigger.
        lt["oncomplete"] = "SetShowWin";
        iTween.MoveTo(this.gameObject, lt);
    }

    void SetShowWin()
    {
        GameManager.Data.ShowWin = true;
    }
}
