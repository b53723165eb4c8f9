/*
 * Plays a banner that slides in, waits and slides out, for the help entry in helpID. Show sets
 * sprite "z" plus helpID and the localized text of the same key, and places the head one sprite
 * width to the left. Update moves it right until x passes 0, waits a little over one second, then
 * moves it on until x passes the sprite width. At that point it destroys its own GameObject and
 * calls UI_FightPVE.ShowDelete. Update relies on mSprite, so Show must run first.
 */
using UnityEngine;


public class UI_PveFlash : BaseUI
{
    private enum FType
    {
        e_none,
        e_move1,
        e_idle,
        e_move2
    }

    public float speed = 20;
    /// <summary>
    /// Static, so it must be set before Show, which reads it for both the sprite and the text key.
    /// </summary>
    public static int helpID = 0;

    private FType nowType;
    private float idleTime;
    private UISprite mSprite;

    private void Start()
    {
    }
    public override void Show()
    {
        base.Show();
        mTrans.localPosition = new Vector3(0, 290, 0);
        nowType = FType.e_move1;
        mSprite = mTrans.FindChild("bgHead").GetComponent<UISprite>();
        mSprite.spriteName = "z" + helpID;
        SetText("Label", Base.GetLocMsg("z" + helpID));
        // Starts the head one full width to the left, so with speed 20 it needs width / 20 seconds
        // to reach x 0.
        mSprite.transform.localPosition = new Vector3(-1 * mSprite.width, -26.8f, 0);
        idleTime = 0;
    }

    void Update()
    {
        if (nowType == FType.e_move1)
        {
            mTrans.FindChild("bgHead").localPosition += new Vector3(Time.deltaTime * speed, 0, 0);
            // Stops the first slide once x passes 0, without snapping to 0, so the idle pause
            // starts slightly right of centre.
            if (mTrans.FindChild("bgHead").localPosition.x > 0)
            {
                nowType = FType.e_idle;
            }
        }
        else if (nowType == FType.e_idle)
        {
            idleTime += Time.deltaTime;
            if (idleTime > 1)
            {
                nowType = FType.e_move2;
            }
        }
        else if (nowType == FType.e_move2)
        {
            mTrans.FindChild("bgHead").localPosition += new Vector3(Time.deltaTime * speed, 0, 0);
            if (mTrans.FindChild("bgHead").localPosition.x > mSprite.width)
            {
                nowType = FType.e_none;
                Destroy(mTrans.gameObject);
                UI_FightPVE ui = (UI_FightPVE)DataMng.s_instance.mUI["UI_FightPVE"];
                ui.ShowDelete();
            }
        }
    }
}
