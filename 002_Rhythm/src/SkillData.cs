/*
 * Type-and-value pairs; skill data holds these objects by reference, not as copies.
 */
using UnityEngine;

public class SkillTargetTerms
{
	public SkillTargetType		type;
	public int					value;
}

public class SkillProcTerms
{
	public SkillProcType		type;
	public int					value;
}

public class SkillContinueTerms
{
	public SkillContinueType	type;
	public int					value;
}
