/// <summary>
/// Shows one story entry taken from DataMng.mStoryDic: the text is split on '#', the third field
/// fills the label and the second follows "s" as the head sprite name, so it needs at least three
/// fields. Clicking btn1 reports CallBackMsg(0, true) to the caller passed to Show and then hides
/// the screen.
/// </summary>
public class UI_Mission : BaseUI {

    TextProgress mTxtProgress;
    UnityEngine.Texture2D mHead1;
    UnityEngine.Texture2D mHead2;
    string[] strArray;
    int mIndex;
    int mId;
    BaseUI who;

	void Start () {
	
	}
    public void Show(BaseUI ui, int storyId)
    {
        base.Show();
        who = ui;
         mId= storyId;
         mIndex = 0;
         Base.Log("Story = " + DataMng.mStoryDic[storyId].story);
         string[] str = DataMng.mStoryDic[storyId].story.Split(new char[] { '#' });
         string lData =  str[2];
        mTrans.FindChild("lab_story").GetComponent<UILabel>().text = lData;

        mTrans.FindChild("head").GetComponent<UISprite>().spriteName = "s" + str[1];
	}

    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        if (cmd == "btn1") {
            who.CallBackMsg(0, true);
            Hide();
        }

    }
}
