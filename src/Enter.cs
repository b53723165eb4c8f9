/*
 * While checking is on, casts a ray forward along z from half a unit in front, up to 50 units and
 * only against the "Move" layer. The name of each newly hit object is passed to
 * UI_FightGame.MyTriggerEnter.
 */
using UnityEngine;

public class Enter : Base {
    string nowHit = "";
    UI_FightGame game;
    float enterTime = 0;
    bool isCheck = false;
    public void StartCheck()
    {
        isCheck = true;
        // Clearing nowHit lets the same object be reported again after a restart.
        nowHit = "";
    }
    public void StopCheck()
    {
        isCheck = false;
    }
    void Update()
    {
        if (!isCheck) return;
        RaycastHit hit;
        Vector3 p1 = transform.position + new Vector3(0, 0, -0.5f);
        Vector3 p2 = transform.position + Vector3.forward;
        Debug.DrawLine(p1, p2);
        int move = 1 << LayerMask.NameToLayer("Move");
        if (Physics.Raycast(p1, Vector3.forward, out hit, 50, move))
        { //move
            string hitName = hit.transform.name;
            // A name is reported only when it changes, so staying over one object triggers it
            // once.
            if (hitName != nowHit)
            {
                if (game == null)
                {
                    game = (UI_FightGame)DataMng.s_instance.mUI["UI_FightGame"];
                }
                nowHit = hitName;
                game.MyTriggerEnter(hitName);
            }

        }
    }
}
