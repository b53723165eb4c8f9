/*
 * Plain data holder for a skill's id, name, level, description, damage and elemental attribute,
 * with attack power and damage exposed through pass-through properties.
 */
using UnityEngine;

public class Skill
{	public int skillId;

	public string skillName;

	public int level;

	public string skillInfo;

	public int skillDamage;

	public SkillAttribute mType;

	public enum SkillAttribute
	{
		e_none,
		e_water,
		e_fire,
		e_electricity,
		e_light,
		e_dark
	}

	protected int attackPower;

	protected int attackDamage;

	public int AttackPower
	{
		get
		{
			return attackPower;
		}
		set
		{
			attackPower = value;
		}
	}

	public int AttackDanage
	{
		get
		{
			return attackDamage;
		}
		set
		{
			attackDamage = value;
		}
	}

	/// <summary>
	/// Nested interface; Skill itself does not implement it.
	/// </summary>
	public interface ISkill
	{
		string SkillName{ get;}
		
		int AttackPower{ get;}
		
		int AttackDamage{ get;}
		
	}
}
