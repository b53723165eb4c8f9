/*
 * Component that publishes itself through s_instance, which stays null until Start runs.
 */
using UnityEngine;
public class SkillMng : Base
{
	public static SkillMng s_instance;
	
	void Start()
	{
		s_instance = GetComponent<SkillMng>();
	}
}
