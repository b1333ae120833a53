//------------------------------------------------------------------------------
// BonusData : one rewarded bonus (chapterNum * 10 + reward index)
//------------------------------------------------------------------------------
public class BonusData
{
	/// <summary>
	/// For example, chapter 3, reward 2 gives 32; a reward index must be below 10 to keep this
	/// unique.
	/// </summary>
	public int stageIndex;
	public bool isModified;
}
