//Separates animations from character info so we can use the same character data (description, name)
//with different animations

public class CharacterAnimationInfo
{
	
	/// <summary>
	/// Copies each argument straight into its matching property and checks no ranges, so the
	/// animation types are whatever ints the caller passes. Every setter is private, so the values
	/// stay fixed after construction.
	/// </summary>
	public CharacterAnimationInfo(BaseCharacterID baseCharacterID, int idleType, int runType, int crestJumpType, int endJumpType, 
			int softEndJumpType, int startJumpType, int startDoubleJumpType, int mountedType)
	{
		this.baseCharacterID = baseCharacterID;
		
		this.idleType = idleType;
		this.runType = runType;
		
		this.crestJumpType = crestJumpType;
		
		this.endJumpType = endJumpType;
		this.softEndJumpType = softEndJumpType;
		
		this.startJumpType = startJumpType;
		this.startDoubleJumpType = startDoubleJumpType;
		
		this.mountedType = mountedType;
	}
	
	/// <summary>
	/// Links the animation set to a character by ID only; no other character data is held here.
	/// </summary>
	public BaseCharacterID baseCharacterID
	{
		get;
		private set;
	}
	
	public int idleType
	{
		get;
		private set;
	}
	
	public int runType
	{
		get;
		private set;
	}
	
	public int crestJumpType
	{
		get;
		private set;
	}
	
	public int endJumpType
	{
		get;
		private set;
	}
	
	public int softEndJumpType
	{
		get;
		private set;
	}
	
	public int startJumpType
	{
		get;
		private set;
	}
	
	public int startDoubleJumpType
	{
		get;
		private set;
	}
	
	public int mountedType
	{
		get;
		private set;
	}
}
