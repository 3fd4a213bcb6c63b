/*
 * Holds the game's in-app purchase catalogue as compile-time constants and static tables, with no
 * methods or instance state. Product identifier strings (the lowercase IAP_ values) key four
 * static dictionaries that give each product a default international price, a price tier, a local
 * price and, for some, a numeric reference id. Separate uppercase PREFS_ strings are key names
 * kept apart from the product ids, and the token amounts give the currency counts tied to token
 * products. Everything is static, so callers read it without a scene instance of the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Derives from MonoBehaviour yet declares only static and const members, so attaching it to an
/// object adds no behaviour.
/// </summary>
public class InAppData : MonoBehaviour
{
    public const int TOKENS_1 = 5; //currency for starting paid career - 5 tokens
    public const int TOKENS_2 = 20; //currency for starting paid career - 5 tokens x 4
    public const int TOKENS_3 = 100; //currency for starting paid career - 5 tokens x 4 x5
    public const int TOKENS_4 = 5000; //currency for starting paid career - 5 tokens x 1000
    public const int SPL_TOKENS_1 = 200; //currency for starting legend career - 5 tokens x 40

    /// <summary>
    /// Each key here is matched as an exact string; some carry a leading underscore and others do
    /// not, so copy them as written rather than deriving them from the product ids.
    /// </summary>
    public const string PREFS_IAP_REMADS = "_PREFS_IAP_REMADS";
    public const string PREFS_IAP_ALL_STADIUMS = "_PREFS_IAP_ALL_STADIUMS";
    public const string PREFS_IAP_2OVERS = "_PREFS_IAP_2OVERS";
    public const string PREFS_IAP_5OVERS = "_PREFS_IAP_5OVERS";
    public const string PREFS_IAP_ADDONPACK = "_PREFS_IAP_ADDONPACK";
    public const string PREFS_IAP_FACESPACK = "PREFS_IAP_FACESPACK";
    public const string PREFS_IAP_STANCESPACK = "PREFS_IAP_STANCESPACK";
    public const string PREFS_IAP_BATKITSPACK = "PREFS_IAP_BATKITSPACK";
    public const string PREFS_IAP_PREMPACK = "PREFS_IAP_PREMPACK";
    public const string PREFS_IAP_MYCAREER = "PREFS_IAP_MYCAREER";
    public const string PREFS_IAP_75000_COINS = "PREFS_IAP_75000_COINS";
    public const string PREFS_IAP_180000_COINS = "_PREFS_IAP_180000_COINS";
    public const string PREFS_IAP_350000_COINS = "_PREFS_IAP_350000_COINS";
    public const string PREFS_IAP_700000_COINS = "_PREFS_IAP_700000_COINS";
    public const string PREFS_IAP_500_GEMS = "PREFS_IAP_500_GEMS";
    public const string PREFS_IAP_3500_GEMS = "PREFS_IAP_3500_GEMS";
    public const string PREFS_IAP_7000_GEMS = "PREFS_IAP_7000_GEMS";

    /// <summary>
    /// Prices are strings, not numbers, so callers must parse them. The initializers can use IAP_
    /// constants declared further down because const values are fixed at compile time. Only eight
    /// products appear, so indexing with any other id, such as IAP_TOKENS_1, throws
    /// KeyNotFoundException; use TryGetValue for ids outside this set.
    /// </summary>
    public static Dictionary<string, string> InAppItemsDefIntlCost = new Dictionary<string, string>
    {
        {IAP_2OVERS,"0.99"},
        {IAP_5OVERS,"0.99"},
        {IAP_ADDON_PACK,"2.99"},
        {"prefs_iap_all_stadiums","9.99"},
        {IAP_COINS_75000,"0.99"},
        {IAP_COINS_180000,"1.99"},
        {IAP_COINS_350000,"3.99"},
        {IAP_COINS_700000,"9.99"},
    };
    /// <summary>
    /// Holds the same eight keys as the international-cost table; for example IAP_COINS_350000
    /// reads "3.99" there, "4" here and "270" in the local-cost table.
    /// </summary>
    public static Dictionary<string, string> InAppItemsDefPriceTier = new Dictionary<string, string>
    {
        {IAP_2OVERS,"1"},
        {IAP_5OVERS,"1"},
        {IAP_ADDON_PACK,"4"},
        {"prefs_iap_all_stadiums","10"},
        {IAP_COINS_75000,"1"},
        {IAP_COINS_180000,"2"},
        {IAP_COINS_350000,"4"},
        {IAP_COINS_700000,"10"},
    };
    public static Dictionary<string, string> InAppItemsDefLocalCost = new Dictionary<string, string>
    {
        {IAP_2OVERS,"50"},
        {IAP_5OVERS,"50"},
        {IAP_ADDON_PACK,"190"},
        {"prefs_iap_all_stadiums","690"},
        {IAP_COINS_75000,"40"},
        {IAP_COINS_180000,"140"},
        {IAP_COINS_350000,"270"},
        {IAP_COINS_700000,"690"},
    };

    /// <summary>
    /// Covers only four products, and these are exactly the four for which PREFS_BASEPRICE_ key
    /// names are declared below.
    /// </summary>
    public static Dictionary<string, int> InAppItemsRefId = new Dictionary<string, int>
    {
        {IAP_ADDON_PACK,1},
        {"prefs_iap_all_stadiums",2},
        {IAP_COINS_350000,3},
        {IAP_COINS_700000,4},
    };

    public const string IAP_COINS_75000 = "prefs_iap_75000_coins";
    public const string IAP_COINS_180000 = "prefs_iap_180000_coins";
    public const string IAP_COINS_350000 = "prefs_iap_350000_coins";
    public const string IAP_COINS_700000 = "prefs_iap_700000_coins";
    public const string IAP_TOKENS_1 = "prefs_iap_token1"; //currency for starting paid career - 5 tokens
    public const string IAP_TOKENS_2 = "prefs_iap_token2"; //currency for starting paid career - 5 tokens x 4
    public const string IAP_TOKENS_3 = "prefs_iap_token3"; //currency for starting paid career - 5 tokens x 4 x5
    public const string IAP_TOKENS_4 = "prefs_iap_token4"; //currency for starting paid career - 5 tokens x 1000
    public const string IAP_REMADS = "iap_rem_ads";
    public const string IAP_UNLOCK_ALL_VEHICLES = "iap_unlock_all_vehicles";
    public const string IAP_UNLOCK_ALL_LEVELS = "iap_unlock_all_levels";
    public const string IAP_2OVERS = "prefs_iap_2overs";
    public const string IAP_5OVERS = "prefs_iap_5overs";
    public const string IAP_ADDON_PACK = "prefs_iap_addon";
    public const string IAP_FACES_PACK = "prefs_iap_facepack";
    public const string IAP_STANCES_PACK = "prefs_iap_stancepack";
    public const string IAP_BATKITS_PACK = "prefs_iap_batkitspack";
    public const string IAP_PREMIUM_PACK = "prefs_iap_premium";
    public const string IAP_MYCAREER_MODE = "prefs_iap_mycareer";
    /// <summary>
    /// Unlike the other coin ids, this one has no entry in the price tables and no matching PREFS_
    /// key in this class.
    /// </summary>
    public const string IAP_COINS_500000 = "prefs_iap_500000_coins";


    /// <summary>
    /// The spl ids have no entries in the price or reference-id tables, so indexer lookups for them
    /// there throw.
    /// </summary>
    public const string IAP_SPL_TOKENS_1 = "prefs_iap_spl_tokens_1";//currency for starting legend career - 5 tokens x 40
    public const string IAP_SPL_BATKITS_PACK = "prefs_iap_spl_batkitspack";
    public const string IAP_SPL_STANCES_PACK = "prefs_iap_spl_stancepack";
    public const string IAP_SPL_PREMIUM_PACK = "prefs_iap_spl_premium";
    public const string IAP_SPL_STADIUMS_PACK = "prefs_iap_spl_all_stadiums";

    /// <summary>
    /// Uppercase key names for stored base prices, one for each product in InAppItemsRefId.
    /// </summary>
    public const string PREFS_BASEPRICE_IAP_ADDON_PACK = "PREFS_BASEPRICE_IAP_ADDON_PACK";
    public const string PREFS_BASEPRICE_IAP_UNLOCK_ALL_STADIUMS = "PREFS_BASEPRICE_IAP_UNLOCK_ALL_STADIUMS";
    
    
    public const string PREFS_BASEPRICE_IAP_COINS_350000 = "PREFS_BASEPRICE_IAP_COINS_350000";
    public const string PREFS_BASEPRICE_IAP_COINS_700000 = "PREFS_BASEPRICE_IAP_COINS_700000";
}
