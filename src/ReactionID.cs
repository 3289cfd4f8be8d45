/// <summary>
/// Hit reactions: testReaction is -1, none is 0, and the implicit count runs to PunchedAwayHard at
/// 11.
/// </summary>
public enum ReactionID
{
    testReaction = -1,
	none = 0,	
    ExplodeRagdoll,
	ExplodeRagdollInheritVelocity,
    StabbedInBack,
    Burned,
    FallDown,
    Repelled,
    Tripped,
    TrippedUp,
    PunchedAway,
    NoRagDoll,
    PunchedAwayHard
}
