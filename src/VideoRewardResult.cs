/// <summary>
/// State of the last rewarded video: Finished only when it was watched to the end; Skipped when
/// the person closed it early; Failed when none could be shown.
/// </summary>
public enum VideoRewardResult {
	None,
	Showing,
	Finished,
	Skipped,
	Failed
}
