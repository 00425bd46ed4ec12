using UnityEngine;

/// <summary>
/// Animator parameter and state hashes shared by the fighters; valid only after Setup has run.
/// </summary>
public static class Animations
{
	// Parameters
	public static int speedFloat;
	public static int isDeadBool;
	public static int IsKnockedDownBool;
	public static int isBlockingBool;
	public static int isAgressiveBool;
	public static int SequenceHitTargetBool;
	public static int sequenceIdInt;

	// States
	public static int high_hitState;

	public static void Setup()
	{
		speedFloat = Animator.StringToHash("speed");
		isDeadBool = Animator.StringToHash("isDead");
		IsKnockedDownBool = Animator.StringToHash("isKnockedDown");
		isBlockingBool = Animator.StringToHash("isBlocking");
		isAgressiveBool = Animator.StringToHash("isAgressive");
		SequenceHitTargetBool = Animator.StringToHash("sequenceHitTarget");
		// The prefabs' animation events are keyed by this parameter name.
		sequenceIdInt = Animator.StringToHash("sequenceId");

		high_hitState = Animator.StringToHash("high_hit");
	}
}
