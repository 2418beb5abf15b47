// Stand-in for the leaderboard service: keeps nothing, prints the score and the board it was given.
using System;

public enum LeaderboardNames { score }

public class GameServices
{
	public static GameServices Instance = new GameServices();

	public void SubmitScore(long score, LeaderboardNames leaderboard, Action<bool> submitted)
	{
		Console.WriteLine("Leaderboard: " + leaderboard + " " + score);
	}
}
