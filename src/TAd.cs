/*
 * Base for an ad network wrapper that holds a rank code for each placement plus a cap on shows.
 * initializeRank fills these from the settings table. showInterstitial and canShowAds check the
 * show cap, whether the placement is active, a rank match with a random fill-rate draw, and the
 * network's cache before the virtual show is called. Subclasses supply caching and showing by
 * overriding onCache, isCached and onShowInterstitial; the base versions return false, so a plain
 * TAd never shows.
 */
using UnityEngine;
using System;
using System.Collections;

public class TAd
{
    /// <summary>
    /// Counts successful shows outside MoreGames and is compared with MaxShowCount.
    /// </summary>
    private int currentShowCount = 0;

    /// <summary>
    /// Decodes one placement's code: the tens give the rank and the last digit the fill rate.
    /// </summary>
    sealed private class TRankData {
        // major rank
        public int Rank = 0;
        // fill rate
        public int FillRate = 0;
        
        private bool isActive = false;
        
        public TRankData(int rankData)
        {
            initRanks(rankData);
        }
        
        public void initRanks(int rankData) 
        {
            // Example: 53 gives Rank 5, FillRate 3 and active; 0 or a negative code is inactive.
            // By integer division, 7 gives Rank 0 and FillRate 7. AdManager scans only ranks 5
            // down to 0.
            Rank = rankData / 10;
            
            isActive = rankData > 0;
            FillRate = rankData - (Rank * 10);
        }
        
        public bool IsActive {
            get {
                return isActive;
            }
        }
        
        public bool checkRank(int rank, bool fillRateCheck = true)
        {
            bool retVal = false;
            int rd = -1;
            if (rank == Rank) {
                // The int overload of Range excludes its maximum, so rd runs from 0 to 8 and the
                // draw passes when FillRate is at least rd: FillRate 3 passes 4 times in 9, while
                // 8 or 9 always pass. A draw happens on every rank match, even with fillRateCheck
                // off.
                rd = UnityEngine.Random.Range(0, 9);
                retVal = (this.FillRate >= rd) || (fillRateCheck == false);
            }
            return retVal;
        }
    };

    /// <summary>
    /// Sized by maxLocation, whose value (the placement count, 4) is fixed before this array is created.
    /// </summary>
    private TRankData[] ranksData = new TRankData[TAd.maxLocation];
    public static int maxLocation = (int)TAdLocation.MaxAdLocationType;
    /// <summary>
    /// The default of -1 blocks every placement except MoreGames until the settings supply a cap.
    /// </summary>
    public int MaxShowCount = -1;

    public TAdType Type {
        get;
        set;
    }

    //###################public methods
    public TAd(TAdType adType)
    {
        this.Type = adType;

        for (int i=0; i<TAd.maxLocation; i++) {
            ranksData[i] = new TRankData(0);
        }
        
        // Called from the base constructor, so an override runs before the subclass constructor
        // body.
        onInitialize();
    }

    //###################virtual methodsOn
    protected virtual bool onInitialize() {return false;}
    

    /// <summary>
    /// Looks up this network's entry by its type number as a string. The entry must be an ArrayList
    /// with at least maxLocation+1 values: one rank code per placement, then the show cap. A
    /// missing entry returns true with nothing changed, and a short or wrong-typed entry returns
    /// false. An unparseable rank code is skipped and makes the result false, an unparseable cap is
    /// ignored, and extra values are ignored.
    /// </summary>
    public bool initializeRank(System.Collections.IDictionary dictionaryData) {
        bool result = true;
        
        if (dictionaryData.Contains("" + (int)Type))
        {
            ArrayList rData =
                dictionaryData["" + (int)Type] as ArrayList;
            // have to have for location + maxshowcount
            if ((rData == null) || (rData.Count < (maxLocation + 1)))
            {
                result = false;
            }
            else
            {
                for (int i = 0; i < maxLocation + 1; i++)
                {
                    int rDataVal = 0;
                    // last value it is a maxshowcount
                    if (i < maxLocation)
                    {
                        if (int.TryParse(rData[i].ToString(), out rDataVal))
                        {
                            ranksData[i].initRanks(rDataVal);
                        }
                        else
                        {
                            result = false;
                            continue;
                        }

                    }
                    else
                    {
                        if (int.TryParse(rData[i].ToString(), out rDataVal))
                        {
                            MaxShowCount = rDataVal;
                        }
                        
                    }
                    
                }
            }
        }
        
        return result;
    }

    public bool IsActive(TAdLocation location)
    {
        bool result = false;

        if (checkLocation((int)location))
        {
            result = ranksData[(int)location].IsActive;
        }

        return result;
    }

    public bool checkRank(int rank, TAdLocation location, bool fillRateCheck = true)
    {
        bool result = false;

        if (checkLocation((int)location))
        {
            result = ranksData[(int)location].checkRank(rank, fillRateCheck);
        }

        return result;
    }

    public bool checkCountShow(TAdLocation loc)
    {
        // The comparison is less-or-equal, so a cap of 2 allows three counted shows (at counts 0,
        // 1 and 2); MoreGames passes regardless.
        bool result = ((currentShowCount <= MaxShowCount) || (loc == TAdLocation.MoreGames));

        return result;
    }

    private bool checkLocation(int location)
    {
        return ((location >= 0) && (location < maxLocation));
    }

    public bool cache(string location = "")
    {
        return onCache(location);
    }
    
    protected virtual bool onCache(string location = "") {return false;}
    
    public bool cached(string location = "")

    {
        return isCached(location);
    }
    
    protected virtual bool isCached(string location = "") {return false;}

    /// <summary>
    /// When all checks pass, it shows only if cached, and counts a success except at MoreGames.
    /// With the fill-rate check on, it also requests a new cache with the default location
    /// argument, whether or not anything was cached or shown.
    /// </summary>
    public bool showInterstitial(int rank, TAdLocation loc, string location = "", bool fillRateCheck = true)
    {
        bool result = false;

        if ((checkCountShow(loc)) && IsActive(loc) && checkRank(rank, loc, fillRateCheck))
        {
            if (cached(location))
            {
                result = onShowInterstitial(location);
                if (result && (loc != TAdLocation.MoreGames))
                {
                    currentShowCount++;
                }
            }

            // precache new
            if (fillRateCheck)
            {
                cache();
            }

        }

        return result;
    }

    public bool canShowAds(int rank, TAdLocation loc, string location = "", bool fillRateCheck = true)
    {
        // Applies the same checks plus the cache test, without showing or precaching.
        return ((checkCountShow(loc)) && IsActive(loc) && checkRank(rank, loc, fillRateCheck) && cached(location));
    }

    protected virtual bool onShowInterstitial(string location = "") {return false;}
}
