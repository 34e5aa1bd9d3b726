/*
 * Turns gameplay, shop, settings and ad moments into named analytics events, all sent through the
 * Talritix object on the shared GameData. RoundStart advances GameData.RoundNumber before firing.
 * RoundFailed and RoundCompleted read that number without changing it, so they must follow their
 * round's RoundStart to report the right index. For rounds 1 to 10 each of the three also fires a
 * numbered per-round event; later rounds get only the level event. Purchases and earnings go out
 * as GameAnalyticsSDK resource flows in a "Money" currency, and rewarded ads add a variant event
 * chosen by GameData.REWARED_INDEX.
 */
using UnityEngine;

/// <summary>
/// Turns game moments into analytics calls on gameData.Talritix; every method relies on the
/// GameData found in Awake, so a scene without one throws on first use.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    private GameData gameData;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
    }

    /// <summary>
    /// Increments RoundNumber before firing anything. The first call takes RoundNumber from 0 to 1
    /// and yields "first_game_start"; a call at RoundNumber 10 moves it to 11 and fires only the
    /// level start event.
    /// </summary>
    public void RoundStart()
    {
        gameData.RoundNumber++;
        gameData.Talritix.FireRoundStartEvent(gameData.Level.ToString());
        SwitchFirstTenRoundsStart();
    }

    /// <summary>
    /// Maps RoundNumber 1 to 10 onto an ordinal event name; any other value, including 0, negatives
    /// or 11 and up, fires nothing.
    /// </summary>
    private void SwitchFirstTenRoundsStart()
	{
        switch (gameData.RoundNumber)
		{
            case 1:
                gameData.Talritix.FireSingleEvent("first_game_start");
                break;
            case 2:
                gameData.Talritix.FireSingleEvent("second_game_start");
                break;
            case 3:
                gameData.Talritix.FireSingleEvent("third_game_start");
                break;
            case 4:
                gameData.Talritix.FireSingleEvent("fourth_game_start");
                break;
            case 5:
                gameData.Talritix.FireSingleEvent("fifth_game_start");
                break;
            case 6:
                gameData.Talritix.FireSingleEvent("sixth_game_start");
                break;
            case 7:
                gameData.Talritix.FireSingleEvent("seventh_game_start");
                break;
            case 8:
                gameData.Talritix.FireSingleEvent("eighth_game_start");
                break;
            case 9:
                gameData.Talritix.FireSingleEvent("ninth_game_start");
                break;
            case 10:
                gameData.Talritix.FireSingleEvent("tenth_game_start");
                break;
            default:
                break;
        }
	}

    /// <summary>
    /// Fires the numbered completed event, then the numbered fail event with score and fail reason,
    /// then the level loss event. For example, after the third RoundStart a failure sends
    /// "third_game_completed" and round index 3, so a lost round in the first ten also counts in
    /// the *_game_completed events.
    /// </summary>
    public void RoundFailed()
	{
        SwithcFirstTenRoundsCompleted();
        SwithcFirstTenRoundsFailed();
        gameData.Talritix.FireRoundLooseEvent(gameData.Level.ToString(), gameData.GetFailReason(), gameData.Score);
    }

    /// <summary>
    /// Passes the round number itself as the index, with the score as text and the GameData fail
    /// reason; outside 1 to 10 nothing is sent.
    /// </summary>
    private void SwithcFirstTenRoundsFailed()
	{
        switch (gameData.RoundNumber)
        {
            case 1:
                gameData.Talritix.FireFBRoundFailEvent(1, gameData.Score.ToString(), gameData.GetFailReason());
                break;
            case 2:
                gameData.Talritix.FireFBRoundFailEvent(2, gameData.Score.ToString(), gameData.GetFailReason());
                break;
            case 3:
                gameData.Talritix.FireFBRoundFailEvent(3, gameData.Score.ToString(), gameData.GetFailReason());
                break;
            case 4:
                gameData.Talritix.FireFBRoundFailEvent(4, gameData.Score.ToString(), gameData.GetFailReason());
                break;
            case 5:
                gameData.Talritix.FireFBRoundFailEvent(5, gameData.Score.ToString(), gameData.GetFailReason());
                break;
            case 6:
                gameData.Talritix.FireFBRoundFailEvent(6, gameData.Score.ToString(), gameData.GetFailReason());
                break;
            case 7:
                gameData.Talritix.FireFBRoundFailEvent(7, gameData.Score.ToString(), gameData.GetFailReason());
                break;
            case 8:
                gameData.Talritix.FireFBRoundFailEvent(8, gameData.Score.ToString(), gameData.GetFailReason());
                break;
            case 9:
                gameData.Talritix.FireFBRoundFailEvent(9, gameData.Score.ToString(), gameData.GetFailReason());
                break;
            case 10:
                gameData.Talritix.FireFBRoundFailEvent(10, gameData.Score.ToString(), gameData.GetFailReason());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shared by RoundFailed and RoundCompleted, so the ordinal completed event marks the end of a
    /// round whatever its outcome.
    /// </summary>
    private void SwithcFirstTenRoundsCompleted()
	{
        switch (gameData.RoundNumber)
        {
            case 1:
                gameData.Talritix.FireSingleEvent("first_game_completed");
                break;
            case 2:
                gameData.Talritix.FireSingleEvent("second_game_completed");
                break;
            case 3:
                gameData.Talritix.FireSingleEvent("third_game_completed");
                break;
            case 4:
                gameData.Talritix.FireSingleEvent("fourth_game_completed");
                break;
            case 5:
                gameData.Talritix.FireSingleEvent("fifth_game_completed");
                break;
            case 6:
                gameData.Talritix.FireSingleEvent("sixth_game_completed");
                break;
            case 7:
                gameData.Talritix.FireSingleEvent("seventh_game_completed");
                break;
            case 8:
                gameData.Talritix.FireSingleEvent("eighth_game_completed");
                break;
            case 9:
                gameData.Talritix.FireSingleEvent("ninth_game_completed");
                break;
            case 10:
                gameData.Talritix.FireSingleEvent("tenth_game_completed");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same order as RoundFailed, but with the win event and a level completion carrying EarnedOrbs
    /// as text and the numeric score.
    /// </summary>
    public void RoundCompleted()
	{
        SwithcFirstTenRoundsCompleted();
        SwithcFirstTenRoundsWin();
        gameData.Talritix.FireRoundCompleteEvent(gameData.Level.ToString(), gameData.EarnedOrbs.ToString(), gameData.Score);
    }

    private void SwithcFirstTenRoundsWin()
    {
        switch (gameData.RoundNumber)
        {
            case 1:
                gameData.Talritix.FireFBRoundWinEvent(1, gameData.Score.ToString());
                break;
            case 2:
                gameData.Talritix.FireFBRoundWinEvent(2, gameData.Score.ToString());
                break;
            case 3:
                gameData.Talritix.FireFBRoundWinEvent(3, gameData.Score.ToString());
                break;
            case 4:
                gameData.Talritix.FireFBRoundWinEvent(4, gameData.Score.ToString());
                break;
            case 5:
                gameData.Talritix.FireFBRoundWinEvent(5, gameData.Score.ToString());
                break;
            case 6:
                gameData.Talritix.FireFBRoundWinEvent(6, gameData.Score.ToString());
                break;
            case 7:
                gameData.Talritix.FireFBRoundWinEvent(7, gameData.Score.ToString());
                break;
            case 8:
                gameData.Talritix.FireFBRoundWinEvent(8, gameData.Score.ToString());
                break;
            case 9:
                gameData.Talritix.FireFBRoundWinEvent(9, gameData.Score.ToString());
                break;
            case 10:
                gameData.Talritix.FireFBRoundWinEvent(10, gameData.Score.ToString());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Records amount as a Sink of the Money currency under item type Shop, then sends the skin
    /// index as its own event.
    /// </summary>
    public void ShopSkinBought(int index, int amount)
	{
        gameData.Talritix.FireResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Money", amount, "Shop", "SkinBought");
        gameData.Talritix.FireSingleEvent("skin_bought", index);
    }

    /// <summary>
    /// Counterpart to ShopSkinBought: earned orbs enter the same Money currency as a Source from
    /// Game/LevelPassed.
    /// </summary>
    public void EarnedOrbs(int amount)
	{
        gameData.Talritix.FireResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Money", amount, "Game", "LevelPassed");
    }

    public void ShopSkinPicked(int index)
	{
        gameData.Talritix.FireSingleEvent("skin_picked", index);
    }

    /// <summary>
    /// Sends two value events per call: the orbs gathered in one fall and the multiplier target
    /// that was hit.
    /// </summary>
    public void PlatformHitted(int orbsCollected, int multiplierHitted)
    {
        gameData.Talritix.FireSingleEvent("orbs_collected_in_one_fall", orbsCollected);
        gameData.Talritix.FireSingleEvent("target_hitted_in_multiplier", multiplierHitted);
    }

    public void ShopBackButtonPressed()
	{
        gameData.Talritix.FireSingleEvent("shop_back_button_pressed");
    }

    public void PlayButtonPressed()
    {
        gameData.Talritix.FireSingleEvent("play_button_pressed");
    }

    public void ShopButtonPressed()
    {
        gameData.Talritix.FireSingleEvent("shop_button_pressed");
    }

    /// <summary>
    /// Reads CanVibrate at the moment of the call, so the on or off event depends on whether the
    /// caller toggles the setting before or after calling.
    /// </summary>
    public void VibroButtonPressed()
    {
        if (gameData.CanVibrate)
        {
            gameData.Talritix.FireSingleEvent("vibro_button_pressed_on");
        }
		else
		{
            gameData.Talritix.FireSingleEvent("vibro_button_pressed_off");
        }
    }

    public void GetX1ButtonPressed()
	{
        gameData.Talritix.FireSingleEvent("get_x1_button_pressed");
    }

    public void GetX2ButtonPressed()
	{
        gameData.Talritix.FireSingleEvent("get_x2_button_pressed");
    }

    public void GetX4ButtonPressed()
	{
        gameData.Talritix.FireSingleEvent("get_x4_button_pressed");
    }

    /// <summary>
    /// Also reached from SwitchRewarded with EarnedOrbs and factor 2 or 4 when an x2 or x4 rewarded
    /// ad starts.
    /// </summary>
    public void MultiplierClicked(int earnedMoney, int mult)
	{
        gameData.Talritix.FireFBMultiplierClickedEvent(earnedMoney, mult);       
    }

    public void AdStarted()
	{
        gameData.Talritix.FireSingleEvent("ad_started");
    }

    /// <summary>
    /// The generic ad_started goes out first, then the variant event for the current rewarded type.
    /// </summary>
    public void RewardedStarted()
	{
        AdStarted();
        SwitchRewarded();
	}

    /// <summary>
    /// Uses REWARED_INDEX as it stands when the ad starts, so it must be set before
    /// RewardedStarted. For x2 and x4 it also reports the multiplier with the current EarnedOrbs;
    /// with 150 orbs and x4 it sends (150, 4). Continue sends only its own event, and any other
    /// index adds nothing.
    /// </summary>
    private void SwitchRewarded()
	{
        switch (gameData.REWARED_INDEX)
        {
            case GameData.REWARDED_X2:
                gameData.Talritix.FireSingleEvent("rewarded_started_x2");
                MultiplierClicked(gameData.EarnedOrbs, 2);
                break;
            case GameData.REWARDED_X4:
                gameData.Talritix.FireSingleEvent("rewarded_started_x4");
                MultiplierClicked(gameData.EarnedOrbs, 4);
                break;
            case GameData.REWARDED_CONTINUE:
                gameData.Talritix.FireSingleEvent("rewarded_started_continue");
                break;
            default:
                break;
        }
    }

    public void AdFinished()
	{
        gameData.Talritix.FireSingleEvent("ad_finished");
    }

    public void AdCanceled()
	{
        gameData.Talritix.FireSingleEvent("ad_canceled");
    }

    public void ContinueButtonPressed()
	{
        gameData.Talritix.FireSingleEvent("continue_button_pressed");
    }
}
