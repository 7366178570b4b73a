// Stands in for the ad service (interstitial and rewarded video ads) behind the game's AdManager.
public class AdManager : Singleton<AdManager>
{
    // No ad is played: each one counts as watched to its end
    public void ShowInterstitial(System.Action onOk, System.Action onFail)
    {
        onOk();
    }

    public void ShowRewardBasedVideo(System.Action onOk, System.Action onFail, System.Action onSkipped)
    {
        onOk();
    }
}
