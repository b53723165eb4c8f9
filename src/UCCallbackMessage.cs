using UnityEngine;
using LitJson;

/// <summary>
/// Receives the UC SDK's answers on the main camera, each a JSON text with a "code" (0 for
/// success): the UC counterpart of DKSdkCallbackMessage.
/// </summary>
public class UCCallbackMessage : MonoBehaviour
{
	void OnInitResult(string jsonstr)
	{
		print("UCCallbackMessage - OnInitResult: " + jsonstr);
		UCConfig.inited = (int)JsonMapper.ToObject(jsonstr)["code"] == 0;
	}

	void OnLoginResult(string jsonstr)
	{
		print("UCCallbackMessage - OnLoginResult: " + jsonstr);
		JsonData data = JsonMapper.ToObject(jsonstr);
		if ((int)data["code"] == 0)
		{
			UCConfig.logined = true;
			DataMng.s_instance.mUI["UI_Loading"].Show();
			UI_Begin.loginName = (string)data["account"];
			UI_Begin.sid = (string)data["sid"];
			NetSocket.mSender.Send_Msg_Int_str2(MsgType.ID_User_Login, 0, UI_Begin.sid, "test");
		}
		else
		{
			BaseUI uiLoading = DataMng.s_instance.mUI["UI_Loading"];
			if (uiLoading.isShow)
			{
				uiLoading.Hide();
			}
		}
	}

	void OnPayResult(string jsonstr)
	{
		print("UCCallbackMessage - OnPayResult: " + jsonstr);
		JsonData data = JsonMapper.ToObject(jsonstr);
		if ((int)data["code"] != 0)
		{
			// Nothing was paid, so nothing is credited: the player is told UC's answer.
			UI_Msg1.s_instance.ShowMsg((string)data["msg"]);
		}
	}

	void OnLogout(string jsonstr)
	{
		UCConfig.logined = false;
		foreach (BaseUI ui in DataMng.s_instance.mUI.Values)
		{
			if (ui.isShow)
			{
				ui.Hide();
			}
		}
		DataMng.s_instance.mUI["UI_Begin"].Show();
	}

	void OnExit(string jsonstr)
	{
		Application.Quit();
	}
}
