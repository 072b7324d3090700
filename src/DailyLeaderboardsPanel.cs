/*
 * Shows the top ten daily Google Play Games leaderboard scores, for friends or for everyone, as
 * plain text lines. Clicking a scope button disables that button, enables the other and requests
 * scores. When the scores arrive, the player profiles for their IDs are loaded and each line gets
 * a rank, a name and a formatted value. Only one request runs at a time, and the last scope chosen
 * is the one displayed. Initialise sets the canvas camera and starts on friends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class DailyLeaderboardsPanel : MonoBehaviour
{
    public Text     Leaderboard;
    public Button   FriendsButton;
    public Button   WorldButton;
    

    private Action m_onCloseAction;

    /// <summary>
    /// True while a LoadScores request is in flight; cleared in its callback.
    /// </summary>
    private bool _loading = false;

    /// <summary>
    /// The scope most recently asked for, checked against each finished request.
    /// </summary>
    private UnityEngine.SocialPlatforms.UserScope _currentUserScope;
    public void Initialise(Player player, Action onCloseAction)
    {
		m_onCloseAction = onCloseAction;

		GetComponent<Canvas>().worldCamera = FindObjectOfType<CameraRoot>().uiCamera;
        ClicFriends();
    }

    internal void LoadUsersAndDisplay(GooglePlayGames.BasicApi.LeaderboardScoreData data) {

        List<string> userIDs = new List<string>();
        foreach (var score in data.Scores)
        {
            userIDs.Add(score.userID);
        }

        GooglePlayGames.PlayGamesPlatform.Instance.LoadUsers(userIDs.ToArray(), (users) =>
        {

            string leaderboard = "Leaderboard loading: " + data.Id + " count = " + data.Scores.Length;
            foreach (var score in data.Scores)
            {
                // The cast requires every score to be a PlayGamesScore.
                var playGamesScore = (GooglePlayGames.PlayGamesScore)score;
                var user = FindUser(users, playGamesScore.userID);

                // Scores with no matching profile show their raw ID between unk markers.
                leaderboard += "\n" + playGamesScore.rank + " - " + (user != null ? user.userName : "**unk_" + playGamesScore.userID + "**") + " - " + playGamesScore.formattedValue;
            }

            Debug.Log(leaderboard);
            Leaderboard.text  = leaderboard;
        } );
    }

    private UnityEngine.SocialPlatforms.IUserProfile FindUser(UnityEngine.SocialPlatforms.IUserProfile[] users, string scoreUserId)
    {
        // Returns null when no profile has that ID, and the first match when several do.
        return users.FirstOrDefault(u => u.id == scoreUserId);
    }

    public void ClicFriends()
    {
        FriendsButton.interactable = false;
        WorldButton.interactable = true;

        RefreshLeaderboard( UnityEngine.SocialPlatforms.UserScope.FriendsOnly);
    }

    public void ClicWorld()
    {
        FriendsButton.interactable = true;
        WorldButton.interactable = false;


        RefreshLeaderboard( UnityEngine.SocialPlatforms.UserScope.Global );
    }

    private void RefreshLeaderboard( UnityEngine.SocialPlatforms.UserScope userScope )
    {
        // The scope is stored before the busy check, so a click during a load is remembered rather
        // than lost.
        _currentUserScope = userScope;
        if ( _loading )
            return;

        // Reset the list while loading
        _loading = true;
        Leaderboard.text  = "Loading...";

        GooglePlayGames.PlayGamesPlatform.Instance.LoadScores(
                "YOUR_DAILY_LEADERBOARD_ID",
                GooglePlayGames.BasicApi.LeaderboardStart.TopScores,
                10,
                userScope==UnityEngine.SocialPlatforms.UserScope.FriendsOnly ? GooglePlayGames.BasicApi.LeaderboardCollection.Social : GooglePlayGames.BasicApi.LeaderboardCollection.Public,
                GooglePlayGames.BasicApi.LeaderboardTimeSpan.Daily,
                (data) => {
                    _loading = false;
                    // Example: friends are loading when World is clicked; the click only stores
                    // Global, then this friends callback sees the mismatch and requests Global
                    // instead of showing friends.
                    if ( userScope != _currentUserScope )
                    {
                        RefreshLeaderboard( _currentUserScope );
                        return;
                    }
                    LoadUsersAndDisplay (data);
                } );
    }

    private void OnScoresListLoaded(GK_LeaderboardResult obj)
    {
        // The handler unsubscribes itself first, so each subscription yields one result; the
        // collection shown follows the current scope.
        GameCenterManager.OnScoresListLoaded -= OnScoresListLoaded;

        if ( obj.IsSucceeded )
        {
            var leaderboard = obj.Leaderboard;
            var info        = leaderboard.Info;
            var scores      = _currentUserScope == UnityEngine.SocialPlatforms.UserScope.FriendsOnly ? leaderboard.SocsialCollection : leaderboard.GlobalCollection;

            string leaderboardTxt = "Leaderboard loading: " + info.Identifier + " count = " + scores.TodayScores.Count;
            foreach (var scorePair in scores.TodayScores)
            {
                var score = scorePair.Value;
                
                leaderboardTxt += "\n" + score.LongScore + " by " + (score.Player != null ? score.Player.DisplayName : "**unk_" + score.PlayerId + "**") + 
                                    "\nDate : TODO Find date" +
                                    "\nRank:" + score.Rank;
            }

            Leaderboard.text  = leaderboardTxt;
        }
        else
        {
            Debug.LogError( "[GC] Can't load leaderboard" );
            Leaderboard.text = "Can't load leaderboard : " + obj.Error + " / " + obj.Error.Message;
        }
    }


    public void Close()
    {
        // The panel is hidden before the optional close callback runs.
        gameObject.SetActive(false);
		if (m_onCloseAction != null)
        {
			m_onCloseAction ();	
		}
    }
}
