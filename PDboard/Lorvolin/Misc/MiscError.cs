namespace Lorvolin.Misc
{
	/// <summary>
	/// Result codes of the BIOS/EC library calls that CMiscDLL wraps.
	/// </summary>
	public enum MiscError
	{
		MISC_SUCCESS = 0,
		MISC_NOT_CALLED
	}

	/// <summary>
	/// Which model number GetModelNumber reads.
	/// </summary>
	public enum MiscModelNoType
	{
		MODEL_NO_ID,
		MODEL_NO_MODEL
	}
}
