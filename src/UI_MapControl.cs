/*
 * Sets the map background texture and plays a short walk animation. Change picks a texture by
 * MapType. StartWalk resets the counters so that Update runs. Every passTime seconds, Update grows
 * and bobs the texture, restores it at walkTime ticks, then calls UI_MapGo.GoOver one tick later
 * and stops.
 */
using UnityEngine;

public class UI_MapControl : Base {

	/// <summary>
	/// Assigned in Start, so other code must not use it before Start has run.
	/// </summary>
	public static UI_MapControl s_instance;

	Transform mTrans;
	
	UITexture pngMap;


	bool isWalk;
	int _walkTime;
	
	public int walkTime = 3;
	public float passTime;
	float _passTime;
	
	public int mapId = 0;
	
	public enum MapType{e_city,e_out,e_fight,e_gift}

	void Start () {
		s_instance = GetComponent<UI_MapControl>();
		mTrans = transform;
		pngMap = mTrans.FindChild("Texture").GetComponent<UITexture>();
	}
	
	public void StartWalk(){
		isWalk = true;
		_walkTime = 0;
		_passTime = 0;
		MusicMng.s_instance.PlayEffect("xingjinjiaobu");
	}
	
	
	public void Change(MapType mt){
		// e_fight has no case, so the current texture stays.
		switch(mt){
		case MapType.e_city :
			Change2("bg/bg07");
			break;
		case MapType.e_out :
			Change2("bg/bg05_"+UI_MapGo.bgId);
			break;
		
		case MapType.e_gift :
			Change2("bg/bg01");
			break;
		}
		
	}
	
	void Change2(string path)
	{
		pngMap.gameObject.SetActive(true);
		
		Texture t = Resources.Load(path) as Texture;
		pngMap.mainTexture = t;
	}

	void Update () {
	 
	
		if(!isWalk)
			return;
		_passTime+=Time.deltaTime;
		if(_passTime > passTime)
		{
			_walkTime ++;
			_passTime = 0;
	
			if(_walkTime < walkTime)
			{
				// For example, walkTime 3 gives a size of 100. Ticks 1 and 2 each add 100 to width
				// and height and move y to +10 and then -10. Tick 3 resets the texture to 640x960
				// at the origin, and tick 4 calls GoOver.
				float size = 300/(float)walkTime;
				pngMap.width += (int)size;
				pngMap.height += (int)size;
				
				int flag = 1;
				if(_walkTime % 2 == 0)
				{
					flag = -1;
				}
				pngMap.transform.localPosition = new Vector3(0,10f * flag,0);
				
			}
			else if(_walkTime == walkTime)
			{
				pngMap.width = 640;
				pngMap.height= 960;
				pngMap.transform.localPosition = new Vector3(0,0,0);
			}
			
			if(_walkTime > walkTime)
			{
				UI_MapGo gmgo = (UI_MapGo)DataMng.s_instance.mUI["UI_MapGo"];				
				gmgo.GoOver();
				isWalk = false;
			}
		}
	}
}
