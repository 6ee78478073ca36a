/// <summary>
/// Holds public static settings read elsewhere: share text, store leaderboard and achievement
/// identifiers, analytics keys, an ad publisher ID and the six crystal pack products. These are
/// mutable static fields, not constants, so any code can reassign them at runtime.
/// </summary>
public class ConfigurationProperties {
    // Share Properties
    public static string FACEBOOK_PAGE_ID = @"fb://page/?id=YOUR_FACEBOOK_PAGE_ID";
    public static string FACEBOOK_PAGE_URL = @"https://www.facebook.com/zalmevelstudios";
    /// <summary>
    /// A format string whose {0} receives the score, as in string.Format(SHARE_TEXT, score).
    /// </summary>
    public static string SHARE_TEXT = @"Hey! I scored {0} points in Human Age!";
    
    //Appstore Properties
    public static string AS_APP_ID = @"YOUR_APPSTORE_APP_ID";
    public static string AS_LEADERBOARD_ID = @"HIGHSCORES";
    
    //Flurry Properties
    public static string AS_FLURRY_APP_KEY = @"YOUR_IOS_FLURRY_APP_KEY";
    
    //Google Play Properties
    public static string GP_PACKAGE_NAME = @"com.zalmevel.humanage";
    public static string GP_LEADERBOARD_ID = @"YOUR_GP_LEADERBOARD_ID";
	public static string GP_ACHIEV_4 = @"YOUR_GP_ACHIEVEMENT_ID_4";
	public static string GP_ACHIEV_5 = @"YOUR_GP_ACHIEVEMENT_ID_5";
	public static string GP_ACHIEV_6 = @"YOUR_GP_ACHIEVEMENT_ID_6";
	public static string GP_ACHIEV_7 = @"YOUR_GP_ACHIEVEMENT_ID_7";
	public static string GP_ACHIEV_8 = @"YOUR_GP_ACHIEVEMENT_ID_8";
	public static string GP_ACHIEV_9 = @"YOUR_GP_ACHIEVEMENT_ID_9";
	public static string GP_ACHIEV_10 = @"YOUR_GP_ACHIEVEMENT_ID_10";
	public static string GP_ACHIEV_11 = @"YOUR_GP_ACHIEVEMENT_ID_11";
	public static string GP_ACHIEV_12 = @"YOUR_GP_ACHIEVEMENT_ID_12";
	public static string GP_ACHIEV_13 = @"YOUR_GP_ACHIEVEMENT_ID_13";
	public static string GP_ACHIEV_14 = @"YOUR_GP_ACHIEVEMENT_ID_14";
	public static string GP_ACHIEV_15 = @"YOUR_GP_ACHIEVEMENT_ID_15";
	public static string GP_ACHIEV_16 = @"YOUR_GP_ACHIEVEMENT_ID_16";
	public static string GP_ACHIEV_17 = @"YOUR_GP_ACHIEVEMENT_ID_17";

    public static string GP_FLURRY_APP_KEY = @"YOUR_ANDROID_FLURRY_APP_KEY";

	//IAP Properties
    public static IAPCurrencyProduct IAP_CRYSTALS_PACK_1 = new IAPCurrencyProduct(@"com.zalmevel.humanage.crystals1", 50);
    public static IAPCurrencyProduct IAP_CRYSTALS_PACK_2 = new IAPCurrencyProduct(@"com.zalmevel.humanage.crystals2", 105);
    public static IAPCurrencyProduct IAP_CRYSTALS_PACK_3 = new IAPCurrencyProduct(@"com.zalmevel.humanage.crystals3", 165);
    public static IAPCurrencyProduct IAP_CRYSTALS_PACK_4 = new IAPCurrencyProduct(@"com.zalmevel.humanage.crystals4", 287);
    public static IAPCurrencyProduct IAP_CRYSTALS_PACK_5 = new IAPCurrencyProduct(@"com.zalmevel.humanage.crystals5", 600);
    public static IAPCurrencyProduct IAP_CRYSTALS_PACK_6 = new IAPCurrencyProduct(@"com.zalmevel.humanage.crystals6", 1250);
    /// <summary>
    /// Static initializers run in textual order, so this array must stay below the packs or it
    /// would hold nulls. Its order matters: shop item "Item n" uses IAP_ALL[n-1] for both its price
    /// and its purchase.
    /// </summary>
    public static IAPCurrencyProduct[] IAP_ALL = new IAPCurrencyProduct[] { IAP_CRYSTALS_PACK_1, IAP_CRYSTALS_PACK_2, IAP_CRYSTALS_PACK_3, IAP_CRYSTALS_PACK_4, IAP_CRYSTALS_PACK_5, IAP_CRYSTALS_PACK_6 };

	//Heyzap
	public static string HEYZAP_PUBLISHER_ID = @"YOUR_HEYZAP_PUBLISHER_ID";
}
