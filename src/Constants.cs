/// <summary>
/// Holds the key strings for each stored setting and progress value: play counts, best score,
/// coins, hints, the chosen character, purchase and rating flags, daily reward and free gift
/// timing, challenge progress, and the music, sound, shadow, weather and battery saving switches.
/// Each value is its constant's name without the PrefKey prefix. Being const, the strings are
/// copied into every caller at compile time, so a changed value only reaches code that is rebuilt.
/// </summary>
public class Constants {
    public const string PrefKeyAllTimePlayCount = "AllTimePlayCount";
    public const string PrefKeyBatterySaving = "BatterySaving";
    public const string PrefKeyBestScore = "BestScore";
    public const string PrefKeyCharacterIndex = "CharacterIndex";
    public const string PrefKeyCurrentNumHints = "CurrentNumHints";
    public const string PrefKeyIsPremium = "IsPremium";
    public const string PrefKeyIsRatedGame = "IsRatedGame";
    public const string PrefKeyIsRemoveAds = "IsRemoveAds";
    public const string PrefKeyIsShownDailyRewardTimeLeft = "IsShownDailyRewardTimeLeft";
    public const string PrefKeyIsShownFreeGiftTimeLeft = "IsShownFreeGiftTimeLeft";
    public const string PrefKeyLastDailyRewardDaysInARow = "LastDailyRewardDaysInARow";
    public const string PrefKeyLastFinishedChallengeDate = "LastFinishedChallengeDate";
    public const string PrefKeyLastFreeGiftSpanIndex = "LastFreeGiftSpanIndex";
    public const string PrefKeyLastFreeHintDate = "LastFreeHintDate";
    public const string PrefKeyLastHintSpanIndex = "LastHintSpanIndex";
    public const string PrefKeyLastReceivedDailyRewardDate = "LastReceivedDailyRewardDate";
    public const string PrefKeyLastReceivedFreeGiftDate = "LastReceivedFreeGiftDate";
    public const string PrefKeyMusic = "Music";
    public const string PrefKeyNumCoins = "NumCoins";
    public const string PrefKeyNumFinishedChallenges = "NumFinishedChallenges";
    public const string PrefKeyNumTotalChallenges = "NumTotalChallenges";
    public const string PrefKeyShadow = "Shadow";
    public const string PrefKeySound = "Sound";
    public const string PrefKeyWeatherEffects = "WeatherEffects";
}
