/*
 * Names the contexts an interstitial ad can be requested for.
 */
namespace LanvoRix.Ads {
    public enum InterstitialType {
        LoadingScreen,
        LevelUp,
        InGame,
        LevelUpPayer,
        InGamePayer
    }
}
