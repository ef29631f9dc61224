/// <summary>
/// Copies are independent; a default instance has null strings and zero counts.
/// </summary>
public struct Achievement
{
	public int  AchievementID;			// アチーブメントID
	public string AchievementName;		// 実績名
	public int StarLevel;				// 難易度
	public string Description;			// 説明
	public int GemeReward;				// 報酬ジェム
	public int MaxRequireProcess;		// 必須回数
	public int ProcessCount;			// 現状回数
	public bool GotReward;				// 段階報酬を受け取ったかどうか
};
