using UnityEngine;

public class UI_Update : BaseUI 
{
	float passTime;
	int passInt;
	enum NewType
	{
		e_none=0,
		e_update,
		e_over
	}
	NewType nowType;
	
	public UI_Update()
	{
		
	}
	void Start () 
	{
	}

	public override void Show ()
	{
		base.Show();
		nowType=NewType.e_update;
		passTime=0;
		passInt=0;
	}

	public override void Hide()
	{
		// e_none stops Update from editing the label while hidden.
		nowType=NewType.e_none;
		base.Hide();
	}
	// Update is called once per frame
	void Update () 
	{
		if(nowType!=NewType.e_none)
		{
			passTime+=Time.deltaTime;
			// Once a second a dot is added, from 0 to 3 and back to 0.
			if(passTime>1)
			{
				passTime=0;
				passInt++;
				if(passInt==4)
					passInt=0;
				
				string text=string.Empty;
				for(int i=0;i<passInt;i++)
				{
					text+=".";
				}
				
				SetText("lbUpdate",Base.GetLocMsg("UI_update")+text);
			}
		}
		
		// Only after Over, any press closes this screen, and the login scene loads unless
		// UI_FightGame.synolinTest is set.
		if(nowType==NewType.e_over)
		{
			if(Input_CheckPressDown())
			{
				Base.Log("over");
				Hide();
				if(!UI_FightGame.synolinTest)
				{
					DataMng.s_instance.ChangeScene(DataMng.SceneType.e_login);
				}
			}
		}
	}
	
	public void Over()
	{
		nowType=NewType.e_over;
		SetText("lbMsg",Base.GetLocMsg("UI_Update"));
	}
}
