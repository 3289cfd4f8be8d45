/*
 * Holds string identifiers for ad types as constants; the sealed class has no instance members, so
 * code refers to values as EvtaZoAdsType.RateGame and the like.
 */
using UnityEngine;

// Frontend Constants
public sealed class EvtaZoAdsType
{
	public const string None = "none";
	public const string LikeFacebook = "like_facebook";
	public const string RateGame = "rate_game";
	public const string FollowTwitter = "follow_twitter";
	public const string CheckOutGames = "check_out_games";
	public const string CheckOutVideos = "check_out_videos";
	public const string CreateAccount = "create_account";
	public const string FacebookInvite = "facebook_invite";
	public const string RaceEnd = "race_end";
}
