/*
 * Switches between a review panel and an active-tournament panel based on whether the player's
 * daily tournament data says they are joining. Initialize hands this controller to both children
 * and must run before Refresh or Hide. Refresh repeats the switch without animation.
 */
using UnityEngine;

public class DailyContentController : PineGameObject {

	[Header("Daily Review and Active contents")]
	public DailyReviewController ReviewContent;
	public DailyActiveController ActiveContent;

	protected Vector3 _OriginReviewContentPos;
	protected Vector3 _Origin_ActiveContentPos;

	protected override void Awake ()
	{
		base.Awake ();
		_OriginReviewContentPos = ReviewContent.transform.localPosition;
		_Origin_ActiveContentPos = ActiveContent.transform.localPosition;
	}

    public void Initialize() {
        ReviewContent.Initialize(this);
        ActiveContent.Initialize(this);

        // Exactly one of the two panels is shown. Both calls pass false, so the switch is instant,
        // with no tweens.
        if (PlayerData.Instance.PlayerDataFile.TournamentDailyData.IsJoining) {
            ReviewContent.Hide(false);
            ActiveContent.Show(false);
        } else {
            ReviewContent.Show(false);
            ActiveContent.Hide(false);
        }
    }

	public void Refresh(){
		if (PlayerData.Instance.PlayerDataFile.TournamentDailyData.IsJoining) {
			ReviewContent.Hide(false);
			ActiveContent.Show(false);
		} else {
			ActiveContent.Hide(false);
			ReviewContent.Show(false);
		}
	}

	/// <summary>
	/// Hides both panels at once, for example when the whole daily section is leaving the screen.
	/// </summary>
	public void Hide() {
		ReviewContent.Hide(false);
		ActiveContent.Hide(false);
	}
}
