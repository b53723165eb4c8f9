using ProtoBuf;


/// <summary>
/// Values are explicit, and the compiler accepts duplicates, so check each new number against the
/// whole enum before adding it.
/// </summary>
public enum MsgType
{
    /// <summary>
    /// Renumbering a member changes what each stored or sent integer means, but renaming does not.
    /// </summary>
    ID_Test = 1,
    ID_User_Login = 2,
    ID_Change_Scene = 3,
    ID_Scene_Pass = 4,
    ID_Scene_Now = 5,
    ID_Scene_Enter = 6,
    ID_Scene_Exit = 7, 
    ID_Scene_Go = 8,
    ID_Scene_Drop = 9,          //场景征兆
    ID_Friend_Want = 10,        //加好友请求
    ID_Friend_Reject = 11,      //加好友拒绝
    ID_Friend_Hello = 12,       //加好友招呼
    ID_Friend_Add = 13,         //告诉新的好友来了
    ID_Friend_Delete = 14,      //删除好友
    ID_Friend_Error = 15,       //删除错了
    ID_Friend_Push = 16,        //推荐众好友
    ID_Mysign = 17,             //改个性签名
    ID_MyNick = 18,             //改昵称
    ID_Want_Delete = 19,        //拉黑好友申请
    ID_MyInfo = 20,             //自己的信息
    ID_Blacklist = 21,          //黑名单
    ID_Talk_World = 22,         //世界聊天
    ID_Talk_Target = 23,        //定向聊天
    ID_Target_Info = 24,        //有人发消息过来
    ID_Talk_Error = 25,         //无敌了
    ID_Mail = 26,               //全部的邮件
    ID_Mail_Read = 27,          //读邮件
    ID_Mail_Delete = 28,        //删除邮件
    ID_Mail_New = 29,           //新邮件
    ID_Friend_Search = 30,      //搜索用户
    ID_Item_Buy = 31,           //购买商品
    ID_Item_Delete = 32,        //删除物品
    ID_Item_Use = 33,           //使用物品
    ID_Item_Com = 34,           //合成物品
    ID_Item_Sale = 35,          //出售物品
    ID_Item_NotSlot = 36,       //包裹已满
    ID_Gift_Point = 37,         //礼包兑换
    ID_Gift_Rmb = 38,           //充值
    ID_Gift_Rmb11 = 39,           //充值
    ID_Gift_Frame = 40,         //礼包框码
    ID_Gift = 41,               //领取礼包
    ID_Card_Add = 42,           //得到卡片
    ID_Card_Del = 43,           //丢弃卡片
    ID_Money = 44,              //服务器发钱
    ID_Team_Add = 45,           //命令队伍添加
    ID_AP = 46,                 //增加AP物品
    ID_Farm_Seed = 47,          //种地
    ID_Farm_Get = 48,           //获取花卡
    ID_Farm_Del = 49,           //删除花
    ID_Task = 50,               //接任务
    ID_Task_Finish = 51,        //完成任务
    ID_Occupy_Target = 52,      //扮演复制
    ID_Occupy_Release = 53,     //解放
    ID_Occupy_Change = 54,      //卡片变化
    /// <summary>
    /// Nothing is numbered 55; 54 is followed by 56.
    /// </summary>
    ID_Occupy_Error = 56,       //出错了
    ID_Occupy_Get = 57,         //得到对方卡片们
    ID_Occupy_GetNull = 58,     //城里什么也没有
    ID_Other_Town = 59,         //进入别人城市
    ID_Error_SameUser = 60,     //同名了
    ID_Scene_New = 63,          //地图里新来了一个人
    ID_Level_Up = 64,           //等级提升
    ID_Card_Sale = 65,          //卡片出售
    ID_Card_UpLv = 66,          //升级卡片
    ID_Card_UpStar = 67,        //升级卡片
    ID_Ap_Empty = 68,           //AP为空
    ID_Buy_HP = 69,             //购买HP
    ID_Game_New = 70,           //开始打gal id class
    ID_Game_Del = 71,
    ID_Game_Get = 72,
    ID_First_Load = 73,
    ID_Game_Enter = 74,         //开始打gal id class
    ID_Game_Pass = 75,          //打赢game
    ID_Town_Get = 76,           //Town顺序
    ID_Town_Error = 77,
    ID_Town_Time = 78,          //Town位置
    ID_Occupy_Add = 81,         //卡片君入城
    ID_Town_Up = 82,
    ID_Player_Info = 83,        //Player信息
    ID_Player_Error = 84,       //Player出问题
    ID_Occupy_Card = 85,        //取得卡片
    ID_Friend_point = 86,      //好友点
    ID_Team_Error = 87,         //队伍出问题
    ID_Shop = 88,               //商店物品列表
    ID_Money_error =89,			//钱花光
    ID_Talk_Broadcast = 90,		//广播
    ID_Team_Pos = 91,			//队伍设置站位
    ID_Game_Friend = 92,        //开始打game
    /// <summary>
    /// Declared here but numbered 230, next to ID_Friend_PushOver (229).
    /// </summary>
    ID_Game_FriendOver = 230,        //发送扫荡列表
    ID_Win_Pve = 93,			//通关冒险
    ID_Gift_Error = 94,			//黑客，使用了过期的验证码
    ID_Win_Game1 = 95,			//完成1次剧情
    ID_Win_Game2 = 96,			//完成2次剧情
    ID_Win_Game3 = 97,			//完成3次剧情
    ID_Win_Game4 = 98,			//完成4次剧情
    ID_Win_Game5 = 99,			//完成5次剧情
    /// <summary>
    /// The run breaks here. Game1 to Game5 are 95 to 99, but Game6 is 200, so ID_Win_Game1 + 5
    /// gives 100 (Map_MainTown), not Game6.
    /// </summary>
    ID_Win_Game6 = 200,			//完成6次剧情
    ID_Buff = 201,				//获得Buff
    ID_Task_Remove = 202,		//移除新任务
    ID_Task_Flash = 203,		//立刻刷新任务列表
    ID_Task_Num = 204,			//完成的任务数量
    ID_Team_Remove = 205,		//队伍删除
	ID_Card_Error = 206,		//体力账户异常
	ID_Want_OccInfo = 207,		//获取城镇中卡片的信息
	ID_Task_Error = 208, //任务异常
	ID_Max_AP = 209,  //体力超上限
	ID_Item_Error = 210,	//出错
    ID_GetLB_Card = 211,        //获取卡片排行
    ID_GetLB_Card_Over = 212,   //获取卡片排行over
    ID_GetLB_LV = 213,
    ID_GetLB_Fight = 214,       
    ID_GetLB_Game = 215,        
    ID_GetLB_All_Over = 216,   
    ID_Occupy_Friend = 217,     //得到好友的卡片
    ID_Shield = 218,        //开启保护罩
    ID_Day_Gift = 219,      //领取签到礼包
    ID_Day_Reward = 220,    //领取签到礼包的连续天数奖励
    ID_Country = 221,   //获取国家信息
    ID_Country_OK = 222,    //获取国家信息OK
    ID_Walk_New = 223, //新的冒险
    ID_Walk_Win = 224,  //完成冒险
    ID_Walk_Release = 225, //回收卡片
    ID_Walk_Error = 226, //异常失败
    ID_Walk_Get = 227, //加载冒险信息
    ID_Walk_Num = 228, //冒险次数
    ID_Friend_PushOver = 229,       //发送推荐列表
    ID_GetLB_Gift = 231,
    ID_GetLB_Take = 232,    //获取国家排名
    ID_Item_Get = 233,      //重载物品
    ID_Recharge = 234,      //官方非同步充值
    ID_Exchange = 235,      //兑换
    ID_CalravikPower = 236,      //calravik
    ID_BuChang = 237,      //补偿
    ID_Release_Ask = 238,      //是否需要白卡片
    ID_Use_Name = 239, //使用玩家姓名
    ID_Zhong_Qiu = 240, //中秋贿赂一下
    ID_Zhong_QiuYes = 241, //中秋贿赂一下
    ID_Zhong_Res = 242, //中秋贿赂一下

    //地图
    Map_MainTown = 100,         //主城相关
    /// <summary>
    /// Codes 100 to 110 belong to map, drop and test entries, so new message codes must stay
    /// outside that range.
    /// </summary>
    Drop_Exp = 102,             //掉落经验
    Drop_Money = 103,           //掉落金钱
    Drop_Card = 104,            //掉落卡片
    Drop_Player = 106,          //掉落玩家
    Drop_None = 107,            //空洞洞
	Drop_Monster = 108,			//怪物掉落
    Drop_AP = 109,             //掉落AP
    //卡片状态
    SCardEmpty = 1,     //空
    SCardOccupy = 2,    //被占领
    SCardTeam=3,         //出战

	ID_TestAdd = 110,
			
	//系统
	tip_not_server = 1001,//还未与服务器连接
	tip_lost_server = 1002,//失去服务器连接
	tip_disconn = 1003,//服务器断开
	tip_conn_ok = 1004,//服务器连接上
}
