// A plain stand-in for the ads, rating, leaderboard and sharing service: it only prints what it
// was asked.
using System;

public class MasterCenter_IOS {
    public static MasterCenter_IOS Instance = new MasterCenter_IOS();

    private void Say(string request) {
        Console.WriteLine("MasterCenter_IOS: " + request);
    }

    public void ShowBanner() { Say("show the banner"); }
    public void ShowMoreGames() { Say("show more games"); }
    public void RateApp() { Say("rate the app"); }
    public void Leaderboard_ShowLeaderboard() { Say("show the leaderboard"); }
    public void ShareFacebook() { Say("share on Facebook"); }
    public void ShareTwitter() { Say("share on Twitter"); }
    public void ShareInstagram() { Say("share on Instagram"); }
}
