/// <summary>
/// Holds one program-wide direction value and raises OnDirectionChange with the new value only when
/// a set actually changes it.
/// </summary>
public static class DirectionManager
{
	public enum DirectionType
	{
		Vertical,
		LeftHorizontal,
		RightHorizontal
	}

	private static DirectionType direction;

	public static DirectionType Direction
	{
		get{return direction;}
		set
		{
			if(direction != value)
			{
				direction = value;
				if(OnDirectionChange != null)
				{
					OnDirectionChange(direction);
				}
			}
		}
	}
	public static event System.Action<DirectionType> OnDirectionChange;
}
