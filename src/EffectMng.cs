/*
 * Creates visual effects from Resources by enum type. Create(EffType) caches loaded 2D prefabs in
 * mDicObject and places them in world space. The 3D types are loaded on every call and positioned
 * locally under ui3D. CreateAtkEff maps each attack element to a prefab with its own scale and
 * vertical offset, and sends hp and drop to Create. s_instance is only set in Start, so calls made
 * before Start see null.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectMng : Base {
   //2d特效
    public enum AtkEff
    {
        water,          //水1234
        water_nor,      //水的普通
        fire,
        fire_nor,
        thunder,
        thunder_nor,
        light,
        light_nor,
        dark,
        dark_nor,
        hp,
        win,
        drop,
    }
    //3d特效
    public enum EffType
    {
        ConfusionBombEffect, //打怪时候的混合爆炸
        iceBallBase,
        att_ball,
        att_hp,
        att_frame,
        att_ball2,
    }
    public static EffectMng s_instance;
    public Transform ui3D;
    /// <summary>
    /// This holds Resources.Load results keyed by effect type, so each 2D prefab is loaded once.
    /// </summary>
    Dictionary<EffType, Object> mDicObject = new Dictionary<EffType, Object>();
	// Use this for initialization
	void Start () {
        s_instance = GetComponent<EffectMng>();
	}
    /// <summary>
    /// Logs an error and returns null when nothing exists at the path.
    /// </summary>
    GameObject Create(string eName)
    {
        Object go = Resources.Load(eName);
        if (go == null) {
            LogError("create effect error:" + eName);
            return null;
        }
        return Instantiate(go) as GameObject;
    }
    public GameObject Create(EffType et, Vector3 pos)
    {
        
        // Ball creates two objects: the bFire copy is placed at pos at scale 0.1, while the
        // returned ball keeps its prefab position for the caller to set.
        if (et == EffType.att_ball)
        {
            // Only the key et is checked, because both prefabs are always loaded together.
            if (!mDicObject.ContainsKey(et)) {
                mDicObject[et] = Resources.Load("2d effect/ball");
                // Enum arithmetic: att_ball has the value 2, so the second prefab is stored under
                // 22, which no named member uses.
                mDicObject[et + 20] = Resources.Load("2d effect/bFire");
            }
            GameObject child = Instantiate(mDicObject[et]) as GameObject;
            GameObject child1 = Instantiate(mDicObject[et+20]) as GameObject;
            child1.transform.position = pos;
            child1.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            return child;
        }
        else if (et == EffType.att_hp)
        {
            if (!mDicObject.ContainsKey(et))
            {
                mDicObject[et] = Resources.Load("2d effect/re");
            }
            GameObject child = Instantiate(mDicObject[et]) as GameObject;
            child.transform.position = pos;
            child.transform.localScale = new Vector3(0.27f, 0.27f, 1);
            return child;
        }
        else if (et == EffType.att_frame)
        {
            if (!mDicObject.ContainsKey(et))
            {
                mDicObject[et] = Resources.Load("2d effect/frame");
            }
            GameObject child = Instantiate(mDicObject[et]) as GameObject;
            child.transform.position = pos;
            child.transform.localScale = new Vector3(0.27f, 0.27f, 1);
            return child;
        }
        else if (et == EffType.att_ball2){
            if (!mDicObject.ContainsKey(et))
            {
                mDicObject[et] = Resources.Load("2d effect/ball2");
            }
            GameObject child = Instantiate(mDicObject[et]) as GameObject;
            child.transform.position = pos;
            return child;
        }
        else if (et == EffType.ConfusionBombEffect)
        {
            GameObject child = Instantiate(Resources.Load("DEffects0/ConfusionBombEffect")) as GameObject;
            child.transform.localScale = new Vector3(1, 1, 1);
            child.transform.parent = ui3D;
            child.transform.localPosition = pos;
            return child;
        }
        else if (et == EffType.iceBallBase) {
            GameObject child = Instantiate(Resources.Load("DEffects0/iceBallBase")) as GameObject;
            child.transform.localScale = new Vector3(1, 1, 1);
            child.transform.parent = ui3D;
            child.transform.localPosition = pos;
            return child;
        }
        // Any type not handled above returns null.
        return null;
    }

    /// <summary>
    /// pos is a struct copy, so the y offsets below do not change the caller's vector.
    /// </summary>
    public GameObject CreateAtkEff(AtkEff ty,Vector3 pos)
    {
        Log("type==="+ty);
        if (ty == AtkEff.water)
        {
            GameObject child = Instantiate(Resources.Load("2d effect/water2")) as GameObject;
            child.transform.localScale = new Vector3(0.208f, 0.208f, 1);
            // Water is shifted down by 0.26 world units, and water_nor by 0.29.
            pos.y -= 0.26f;
            child.transform.position = pos;
            return child;
        }
        else if (ty == AtkEff.water_nor)
        {
            GameObject child = Instantiate(Resources.Load("2d effect/water1")) as GameObject;
            child.transform.localScale = new Vector3(0.213f, 0.213f, 1);
            pos.y -= 0.29f;
            child.transform.position = pos;
            return child;
        }
        else if (ty == AtkEff.fire)
        {
            GameObject child = Instantiate(Resources.Load("2d effect/fire2")) as GameObject;
            child.transform.localScale = new Vector3(0.241f, 0.241f, 1);
            child.transform.position = pos;
            return child;
        }
        else if (ty == AtkEff.fire_nor)
        {
            GameObject child = Instantiate(Resources.Load("2d effect/fire1")) as GameObject;
            child.transform.localScale = new Vector3(0.77f, 0.77f, 1);
            child.transform.position = pos;
            return child;
        }
        else if (ty == AtkEff.thunder)
        {
            // Thunder and light are both raised by 0.08.
            GameObject child = Instantiate(Resources.Load("2d effect/thunder2")) as GameObject;
            child.transform.localScale = new Vector3(0.306f, 0.306f, 1);
            pos.y += 0.08f;
            child.transform.position = pos;
            return child;
        }
        else if (ty == AtkEff.thunder_nor)
        {
            GameObject child = Instantiate(Resources.Load("2d effect/thunder1")) as GameObject;
            child.transform.localScale = new Vector3(0.21f, 0.21f, 1);
            child.transform.position = pos;
            return child;
        }
        else if (ty == AtkEff.light)
        {
            GameObject child = Instantiate(Resources.Load("2d effect/light2")) as GameObject;
            child.transform.localScale = new Vector3(0.423f, 0.423f, 1);
            pos.y += 0.08f;
            child.transform.position = pos;
            return child;
        }
        else if (ty == AtkEff.light_nor)
        {
            GameObject child = Instantiate(Resources.Load("2d effect/light1")) as GameObject;
            child.transform.localScale = new Vector3(0.416f, 0.416f, 1);
            child.transform.position = pos;
            return child;
        }
        else if (ty == AtkEff.dark)
        {
            GameObject child = Instantiate(Resources.Load("2d effect/dark2")) as GameObject;
            child.transform.localScale = new Vector3(0.208f, 0.208f, 1);
            child.transform.position = pos;
            return child;
        }
        else if (ty == AtkEff.dark_nor)
        {
            GameObject child = Instantiate(Resources.Load("2d effect/dark1")) as GameObject;
            child.transform.localScale = new Vector3(0.235f, 0.235f, 1);
            child.transform.position = pos;
            return child;
        }
        else if (ty == AtkEff.hp)
        {
            // Reuses the cached heal effect at scale 0.27.
            return Create(EffType.att_hp, pos);
        }
        else if (ty == AtkEff.win)
        {
            // The win effect uses the string loader and is positioned locally under ui3D, like the
            // 3D effects.
            GameObject child = Create("MyEffect/FireworksEffect-g1");
            child.transform.localScale = new Vector3(1, 1, 1);
            child.transform.parent = ui3D;
            child.transform.localPosition = pos;
            return child;
        }
        else if (ty == AtkEff.drop)
        {
            // Drop reuses the 3D ConfusionBombEffect.
            return Create(EffType.ConfusionBombEffect, pos);
        }
        return null;
    }
}
