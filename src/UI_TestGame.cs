/*
 * Runs a match-3 board of mWidth × mHeight tiles, each keyed as row*10+column, so row 2 column 3
 * is 23. Create clones a template tile into every slot with a random type and records a spawn
 * point above each slot, then Check finds runs of three or more and stores them in mCheckRes.
 * Update drives a state machine: e_delete clears linked runs every 0.2 s, e_reset drops the refill
 * tiles into their gaps and rechecks for cascades, and e_none lets the player drag to swap tiles,
 * with a recheck on release. A group1 of -1 marks a slot whose tile was removed and is waiting for
 * a refill.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_TestGame : BaseUI
{

	#region 结构
	/// <summary>
	/// One board cell. trans is the slot root, and its child 0 is the visible tile. group1 and
	/// group2 hold the keys of up to two matched runs, and a cell where a row run and a column run
	/// cross has both.
	/// </summary>
	class SlotData
	{
		public int key;
		public SlotType type;
		public Transform trans;
		public Vector3 pos;
		//是否在匹配组合中
		public int group1;
		public int group2;
	}
	#endregion

	#region 参数
	public int mWidth = 6;
	public int mHeight = 5;

	int mScale = 1;
	/// <summary>
	/// The row*10+column keys stay unique only while mWidth is below 10.
	/// </summary>
	Dictionary<int, SlotData> mSlots = new Dictionary<int, SlotData>();
	//检查列表
	Dictionary<int, List<int>> mCheckRes = new Dictionary<int, List<int>>();

	/// <summary>
	/// World-space spawn points, keyed like mSlots. mBornCount counts the tiles spawned per column
	/// during one Reset, so the k-th new tile in a column starts at the spawn point of row k.
	/// </summary>
	Dictionary<int, Vector3> mBorn = new Dictionary<int, Vector3>();
	Dictionary<int, int> mBornCount = new Dictionary<int, int>();
	Transform mClone;
	public float mFlat;
	SlotState nowState;
	float passTime;

	public float mDropSpeed = 20;
	#endregion

	#region 初始化参数
	/// <summary>
	/// Creates the entries that Create and Check later index by key, so it must run before them.
	/// </summary>
	void Start()
	{
		for (int i = 1; i <= mHeight; i++)
		{
			for (int j = 1; j <= mWidth; j++)
			{
				SlotData data = new SlotData();
				data.type = SlotType.e_None;
				data.trans = null;
				mSlots.Add(i * 10 + j, data);

			}
		}
	}

	/// <summary>
	/// 取一个随机类型
	/// </summary>
	/// <returns></returns>
	SlotType GetOneType()
	{
		// The upper bound is exclusive, so the result is 1..5 (e_White..e_Grey) and never e_None.
		int ntp = Random.Range(1, 6);
		return (SlotType)ntp;
	}

	#endregion

	#region 生成，消除
	void Create()
	{

		for (int i = 0; i < mHeight; i++)
		{
			for (int j = 0; j < mWidth; j++)
			{
				SlotType tp = GetOneType();

				Transform trans = Instantiate(mClone) as Transform;
				trans.parent = mClone.parent;
				trans.localPosition = mClone.localPosition;
				trans.eulerAngles = mClone.eulerAngles;
				trans.localScale = mClone.localScale;
				trans.gameObject.SetActive(true);
				// With mScale 100 and mFlat 4, key 23 (i=1, j=2) sits at offset (208, -104) from
				// the template.
				trans.localPosition = mClone.localPosition + new Vector3(j * (mFlat + mScale), -i * (mFlat + mScale), 0);
				int key = (i + 1) * 10 + j + 1;
				mSlots[key].key = key;
				mSlots[key].type = tp;
				mSlots[key].trans = trans;
				mSlots[key].pos = trans.localPosition;
				mSlots[key].group1 = 0;
				mSlots[key].group2 = 0;
				trans.name = string.Empty + key;
				SetProperty(mSlots[key]);

				//复活点
				GameObject tar = new GameObject();
				tar.transform.parent = trans.parent;
				tar.transform.localPosition = trans.localPosition;
				// The height offset grows with the row, so in each column the spawn points of
				// lower rows sit higher, which staggers the refill tiles as they fall.
				tar.transform.localPosition += new Vector3(0, mScale + 50 + 2 * i * (mFlat + mScale), 0);
				mBorn[key] = tar.transform.position;
				tar.transform.parent = null;
				tar.name = string.Empty + key;
			}
		}
		// After this point, clones made in FindUp copy only the "group" visual, which becomes the
		// new child 0 of a slot.
		mClone = mClone.FindChild("group");
		Check();


	}
	//设置属性
	void SetProperty(SlotData data)
	{
		// Expects child 0 to contain a "bg" sprite and a "Label". The label shows the type's
		// number. e_None leaves the colour unchanged.
		Transform target = data.trans.GetChild(0);
		SlotType tp = data.type;

		UISprite sp = target.FindChild("bg").GetComponent<UISprite>();
		UILabel label = target.FindChild("Label").GetComponent<UILabel>();
		label.text = string.Empty + (int)tp;
		if (tp == SlotType.e_Blue)
		{
			sp.color = Color.blue;
		}
		else if (tp == SlotType.e_Green)
		{
			sp.color = Color.green;

		}
		else if (tp == SlotType.e_Grey)
		{
			sp.color = Color.grey;

		}
		else if (tp == SlotType.e_Red)
		{
			sp.color = Color.red;

		}
		else if (tp == SlotType.e_White)
		{
			sp.color = Color.white;

		}
	}
	#endregion

	#region 重写
	public override void Show()
	{
		base.Show();
		mClone = mTrans.FindChild("btn0");
		mClone.gameObject.SetActive(false);
		// The bg x-scale, truncated to an int, serves as the cell size in the layout.
		mScale = (int)mClone.Find("group/bg").localScale.x;
		mCamera = DataMng.s_instance.mUITrans.GetComponent<Camera>();
		mScene = mTrans.FindChild("scene");

	}

	Camera mCamera;
	Transform mScene;
	int passMoveNum;

	//检查方式
	void Check()
	{
		// Scans every row, then every column, and closes a run when the type changes or the line
		// ends. The cell that closed the run then starts the next one. Row runs are keyed
		// row*10+type (row 2, Red gives 22), and column runs column*100+type (column 3, Blue gives
		// 303), so the two kinds of key never collide.
		mCheckRes.Clear();
		Base.Log("check===start");
		int key = 0;
		//横向检查
		for (int i = 1; i <= mHeight; i++)
		{
			SlotType findtype = SlotType.e_None;
			List<int> groups = new List<int>();

			for (int j = 1; j <= mWidth; j++)
			{
				key = (i) * 10 + j;
				//检查第一个
				if (findtype == SlotType.e_None)
				{
					findtype = mSlots[key].type;
					groups.Add(key);
				}
				else
				{
					//进行同类型查找
					bool isDo = false;
					if (findtype == mSlots[key].type)
					{
						groups.Add(key);

					}
					else
					{
						isDo = true;
					}
					//结尾处判断是否要处理
					if (j == mWidth)
					{
						isDo = true;
					}


					if (isDo)
					{

						findtype = mSlots[key].type;
						if (groups.Count >= 3)
						{
							int groupkey = i * 10 + (int)mSlots[groups[0]].type;
							mCheckRes[groupkey] = new List<int>();
							foreach (int k in groups)
							{
								// The first run a cell joins goes in group1 and the second in
								// group2, which is how crossings are found later.
								if (mSlots[k].group1 == 0)
								{
									mSlots[k].group1 = groupkey;
								}
								else
								{
									mSlots[k].group2 = groupkey;
								}
								mCheckRes[groupkey].Add(k);
							}
						}
						groups.Clear();
						//重新开一组
						findtype = mSlots[key].type;
						groups.Add(key);
					}
				}

			}
		}

		for (int i = 1; i <= mWidth; i++)
		{
			SlotType findtype = SlotType.e_None;
			List<int> groups = new List<int>();

			for (int j = 1; j <= mHeight; j++)
			{
				key = (j) * 10 + i;
				//检查第一个
				if (findtype == SlotType.e_None)
				{
					findtype = mSlots[key].type;
					groups.Add(key);
				}
				else
				{
					//进行同类型查找
					bool isDo = false;
					if (findtype == mSlots[key].type)
					{
						groups.Add(key);

					}
					else
					{
						isDo = true;
					}
					//结尾处判断是否要处理
					if (j == mHeight)
					{
						isDo = true;
					}


					if (isDo)
					{

						findtype = mSlots[key].type;
						if (groups.Count >= 3)
						{
							//只读第一个类型
							int groupkey = i * 100 + (int)mSlots[groups[0]].type;
							mCheckRes[groupkey] = new List<int>();
							foreach (int k in groups)
							{
								if (mSlots[k].group1 == 0)
								{
									mSlots[k].group1 = groupkey;
								}
								else
								{
									mSlots[k].group2 = groupkey;
								}
								mCheckRes[groupkey].Add(k);
							}
						}
						groups.Clear();
						//重新开一组
						findtype = mSlots[key].type;
						groups.Add(key);
					}
				}

			}
		}

		//测试结果
		if (mCheckRes.Count > 0)
		{
			// Any match starts the timed deletion phase in Update.
			nowState = SlotState.e_delete;
			passTime = 0;
		}
	}

	/// <summary>
	/// 查找关联组
	/// </summary>
	/// <param name="mDeletes"></param>
	/// <param name="key"></param>
	void FindGroup(ref List<int> mDeletes, int key)
	{
		// Adds every cell of run key to mDeletes. For each crossing cell it also adds the other
		// run's cells, and if that run has crossings it recurses into whichever group of the
		// crossing is not key. Clearing group2 stops the same link from being followed twice. Each
		// call removes only its own key from mCheckRes, and a cell can be added more than once.
		Base.Log("=========== check ========" + key);
		foreach (int slot in mCheckRes[key])
		{

			mDeletes.Add(slot);
			//如果不是交叉点，跳过
			if (mSlots[slot].group2 == 0)
			{
				continue;
			}
			Base.Log("连击出现，交叉点为" + slot + ",g1=" + mSlots[slot].group1 + ",g2=" + mSlots[slot].group2 + ",key=" + key);
			//获取另一组
			int other = mSlots[slot].group2;
			//==========组判断开始=========
			bool isMulti = false;
			//预处理组，查连击播放领域
			foreach (int subid in mCheckRes[other])
			{
				if (mSlots[subid].group2 > 0)
				{
					isMulti = true;
				}
				mDeletes.Add(subid);
			}

			if (isMulti)
			{

				//处理另一组
				foreach (int subid in mCheckRes[other])
				{
					//检查在另一组中与之相关的组
					if (mSlots[subid].group2 > 0)
					{
						other = mSlots[subid].group2;

						//已经改过了
						if (other == key)
						{
							other = mSlots[subid].group1;

						}
						Base.Log("当前" + subid + ",查找为" + other + ",gg1=" + mSlots[subid].group1 + ",gg2=" + mSlots[subid].group2 + ",key=" + key);
						mSlots[subid].group2 = 0;
						FindGroup(ref mDeletes, other);
					}
				}
				//==========组判断结束=========
			}
		}
		mCheckRes.Remove(key);


	}

	void Update()
	{

		// Deletion phase: every 0.2 s one run and all runs linked to it are cleared, until
		// mCheckRes is empty and the refill starts.
		if (nowState == SlotState.e_delete)
		{
			passTime += Time.deltaTime;
			if (passTime > 0.2f)
			{
				//检查结束
				if (mCheckRes.Count == 0)
				{
					Base.Log("over");
					//开始重置
					nowState = SlotState.e_reset;
					passTime = 0;
					Reset();
					return;
				}

				passTime = 0;
				List<int> mDeletes = new List<int>();
				//随包处理
				foreach (int key in mCheckRes.Keys)
				{
					// Takes only the first key. Linked runs vanish together, while unlinked runs
					// go one per tick.
					FindGroup(ref mDeletes, key);
					break;
				}
				Base.Log("消除" + mSlots[mDeletes[0]].type + ",数量=" + mDeletes.Count);
				//删除方法
				foreach (int id in mDeletes)
				{
					// Destroys only the tile visual. The slot root stays so that refills can be
					// parented to it.
					Destroy(mSlots[id].trans.GetChild(0).gameObject);
					//可用于补位操作
					mSlots[id].group1 = -1;
				}
			
			}
		}
		else if (nowState == SlotState.e_reset)
		{
			//重置表现
			passTime += Time.deltaTime;
			bool isEnd = true;
			for (int i = 1; i <= mHeight; i++)
			{
				for (int j = 1; j <= mWidth; j++)
				{
					int id = i * 10 + j;
					// Refill phase: each emptied slot's tile falls toward local zero at
					// mDropSpeed*10 units per second.
					if (mSlots[id].group1 == -1)
					{
						isEnd = false;
						Transform child = mSlots[id].trans.GetChild(0);
						// Moved tiles keep their old local offset under the new parent, straight
						// above their slot, and drop back to zero until y reaches 10 or less,
						// when they snap into place.
						if (child.localPosition.y > 10)
						{
							float pass = mDropSpeed * Time.deltaTime * 10;
							child.localPosition -= new Vector3(0, pass, 0);
						}
						else
						{
							child.localPosition = new Vector3(0, 0, 0);
							mSlots[id].group1 = 0;
						}
					}
				}
			}

			//重置结束
			if (isEnd)
			{
				for (int i = 1; i <= mHeight; i++)
				{
					for (int j = 1; j <= mWidth; j++)
					{
						int id = i * 10 + j;
						// Clears all run marks before Check runs again, so new matches formed by
						// the falling tiles cascade.
						mSlots[id].group1 = 0;
						mSlots[id].group2 = 0;
					}
				}
				nowState = SlotState.e_none;
				Check();
			}
		}
		//开始继续移动
		else if (nowState == SlotState.e_none)
		{
			UpdateMove();
		}
		else if (nowState == SlotState.e_move)
		{
			// Scene zoom effect in 0.2 s phases. Phases 0 and 2 grow and move down, phase 1 grows
			// and moves up, and phase 3 shrinks three times as fast and moves up. At phase 4 it
			// restores a fixed scale and position and returns to idle.
			passTime += Time.deltaTime;
			if (passTime > 0.2f)
			{
				passTime = 0;
				passMoveNum++;
				if (passMoveNum == 4)
				{
					mScene.localScale = new Vector3(640, 400, 1);
					mScene.localPosition = new Vector3(0, 281, 27);
					nowState = SlotState.e_none;

					return;
				}
			}
			if (passMoveNum == 0 || passMoveNum == 2)
			{
				mScene.localScale += Vector3.one * Time.deltaTime * 10 * passScele;
				var delt = Time.deltaTime * 5 * passScele;
				mScene.localPosition -= new Vector3(0, delt, 0);
			}
			else if (passMoveNum == 1)
			{
				mScene.localScale += Vector3.one * Time.deltaTime * 10 * passScele;
				var delt = Time.deltaTime * 5 * passScele;
				mScene.localPosition += new Vector3(0, delt, 0);
			}
			else
			{
				mScene.localScale -= Vector3.one * Time.deltaTime * 10 * passScele * 3;
				var delt = Time.deltaTime * 5 * passScele;
				mScene.localPosition += new Vector3(0, delt, 0);
			}
		}


	}
	//重置棋盘
	void Reset()
	{

		// Works from the bottom row (mHeight, lowest on screen) upward, so each gap pulls the
		// nearest tile above it first. The source slot is then marked -1 and gets filled when its
		// own row is reached.
		for (int i = 0; i < mWidth; i++)
		{
			mBornCount[i + 1] = 0;
		}
		for (int i = mHeight; i > 0; i--)
		{
			for (int j = 1; j <= mWidth; j++)
			{
				int key = i * 10 + j;

				//找到一个断档，进行上移
				if (mSlots[key].group1 == -1)
				{
					FindUp(key);
				}
			}
		}
	}

	/// <summary>
	/// 查找上方的一个可以补位的,该方式中生成的位置不正确
	/// </summary>
	/// <param name="slot"></param>
	void FindUp(int slot)
	{
		// Looks up to five rows above the slot. It moves the first tile that is not empty down
		// into this slot. Past the top row (key below 10) it spawns a new tile instead: for slot
		// 31 with 21 and 11 empty, i=3 gives 1. Reparenting keeps the world position, so the tile
		// starts above its slot and falls during e_reset.
		for (int i = 1; i < 6; i++)
		{
			int num = slot - i * 10;
			//进行补位
			if (num < 10)
			{

				Transform clone = Instantiate(mClone) as Transform;
				clone.parent = mSlots[slot].trans;
				clone.localScale = mClone.localScale;
				clone.eulerAngles = mClone.eulerAngles;
				int off = slot % 10;
				mBornCount[off]++;
				int c = slot % 10;
				// The k-th tile spawned in column c starts at the spawn point stored for key
				// k*10+c.
				int oldkey = mBornCount[off] * 10 + c;
				clone.position = mBorn[oldkey];
				//设置属性

				mSlots[slot].type = GetOneType();
				SetProperty(mSlots[slot]);
				break;
			}
			else
			{
				//还不是空位
				if (mSlots[num].group1 != -1)
				{
					Transform temp = mSlots[num].trans.GetChild(0);
					mSlots[slot].type = mSlots[num].type;

					mSlots[num].group1 = -1;
					temp.parent = mSlots[slot].trans;
					break;

				}
			}

		}
	}




	#endregion

	#region 移动

	public float passScele = 2;
	string oldName = string.Empty;
	List<int> mMoveTrans = new List<int>();
	bool isMove;
	/// <summary>
	/// Ignored unless the board is idle. A press starts drag-swapping from the pressed tile's name,
	/// and a release runs Check for matches.
	/// </summary>
	public override void NPress(string cmd, bool isPress)
	{
		if (nowState != SlotState.e_none)
			return;
		base.NPress(cmd, isPress);

		Base.Log("press===" + cmd + ",is=" + isPress);
		isMove = isPress;
		oldName = cmd;

		if (!isPress)
			Check();

	}

	void UpdateMove()
	{
		if (mMoveTrans.Count > 0)
		{
			// Slides each swapped tile toward local zero and snaps it when both offsets are within
			// 5. The break after RemoveAt avoids skipping the next index, so at most one tile
			// finishes per frame.
			for (int i = 0; i < mMoveTrans.Count; i++)
			{
				int tid = mMoveTrans[i];
				Transform child = mSlots[tid].trans.GetChild(0);
				float mx = Mathf.Abs(child.localPosition.x);
				float my = Mathf.Abs(child.localPosition.y);
				if (mx > 5 || my > 5)
				{
					Vector3 dir = new Vector3(0, 0, 0) - child.localPosition;
					child.localPosition += dir.normalized * 10 * Time.deltaTime * mDropSpeed;
				}
				else
				{
					child.localPosition = new Vector3(0, 0, 0);
					mMoveTrans.RemoveAt(i);
					break;
				}
			}
		}
		if (!isMove)
			return;
		RaycastHit hit;
		// Raycasts only against the "2DUI" layer, out to 100 units.
		int mask = 1 << LayerMask.NameToLayer("2DUI");
		Ray ray = mCamera.ScreenPointToRay(Input_GetPressPos());
		if (Physics.Raycast(ray, out hit, 100, mask))
		{
			if (oldName != hit.transform.name)
			{
				Base.Log("交换" + oldName + "<==>" + hit.transform.name);
				Change(oldName, hit.transform.name);

			}

		}


	}

	/// <summary>
	/// Parses both object names as slot keys and swaps their tiles and types. Setting oldName to
	/// now lets a continued drag keep carrying the same tile along the path. The reparented tiles
	/// keep their world positions, so UpdateMove slides them into place.
	/// </summary>
	void Change(string old, string now)
	{
		oldName = now;
		int keyold = int.Parse(old);
		int keynow = int.Parse(now);

		Transform oldchild = mSlots[keyold].trans.GetChild(0);
		Transform nowchild = mSlots[keynow].trans.GetChild(0);

		oldchild.parent = mSlots[keynow].trans;
		nowchild.parent = mSlots[keyold].trans;

		SlotType temp = mSlots[keyold].type;
		mSlots[keyold].type = mSlots[keynow].type;
		mSlots[keynow].type = temp;


		if (!mMoveTrans.Contains(keynow))
		{
			mMoveTrans.Add(keynow);
		}
		if (!mMoveTrans.Contains(keyold))
		{
			mMoveTrans.Add(keyold);

		}
	}




	#endregion

	#region 特殊函数
	/// <summary>
	/// The numeric value is shown on each tile's label and is part of each run's group key.
	/// </summary>
	enum SlotType
	{
		e_None,
		e_White,
		e_Red,
		e_Blue,
		e_Green,
		e_Grey
	}
	enum SlotState
	{
		e_none,
		e_delete,
		e_reset,
		e_move
	}


	#endregion
}
