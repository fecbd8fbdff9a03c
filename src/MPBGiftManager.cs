/*
 * Holds one birthday's gift state: generated gift items, names of claimed gifts, the last rating,
 * and coins and gift-open counts. A caller resets, generates gifts, then evaluates the rating.
 * Gifts are matched by item id. Both lists are created in Start, so ResetLastGifts, which clears
 * claimedGifts without a null check, must run after Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class MPBGiftManager : NUSingletonMonoBehaviour<MPBGiftManager>
{
    private List<NUItem> generatedGifts;
    private List<string> claimedGifts;
    public int lastRating = 0;
    public int coinsEarned = 0;
    public int giftsTaken = 0;

    
    public void Start()
    {
        generatedGifts = new List<NUItem>();
        claimedGifts = new List<string>();
    }

    public void EvaluateBrainlingRating()
    {
        // The average emotional state is scaled by 3 and rounded, and a result of 0 is raised to
        // 1. For example, 0.5 gives 1.5, which Mathf.RoundToInt rounds to the even 2, while 0.1
        // gives 0.3, then 0, then 1.
        lastRating = Mathf.RoundToInt(MPBLifecycleManager.Instance.GetAverageEmotionalState() * (1+2));
        if (lastRating == 0)
        {
            lastRating = 1;
        }
    }

    public void ResetLastGifts()
    {
        coinsEarned = 0;
        lastRating = 0;
        
        if(generatedGifts != null){ generatedGifts.Clear(); }
        giftsTaken = 0;
        claimedGifts.Clear();
    }

    public void OpenGift()
    {
        // Logs the count from before this call's increment.
        Debug.LogWarning("GIFTS TAKEN:" + giftsTaken);
        
        giftsTaken++;
        
    }

    public void ClaimGift(string name)
    {
        claimedGifts.Add(name);
    }

    public bool HasGiftBeenClaimed(string name)
    {
        foreach (string currentGiftName in claimedGifts)
        {
            if (currentGiftName == name) { return true; }
        }
        return false;
    }

    public int GetRating()
    {
        return lastRating;
    }

    public List<NUItem> GetGeneratedGifts()
    {
        return generatedGifts;
    }

    public void ClearGifts() {
        if(generatedGifts != null){ generatedGifts.Clear(); }
    }

    public void RemoveGiftByName( string name ) {
        // The break right after Remove keeps the foreach from continuing over a modified list,
        // which would throw. Only the first gift with the id is removed.
        foreach (NUItem gift in generatedGifts)
        {
            if (gift.id == name) 
            { 
                generatedGifts.Remove(gift);
                break; 
            }
        }
    }

    public bool GiftExists(NUItem gift)
    {
        // Compares ids, so two distinct item objects with the same id count as the same gift.
        foreach ( NUItem currentGift in generatedGifts)
        {
            if (gift.id == currentGift.id) return true;
        }

        return false;
    }

    /// <summary>
    /// Loops until the count reaches quantity; if too few distinct gifts can be found, it never
    /// ends. maxAge is unused, the age comes from the lifecycle manager.
    /// </summary>
    public void GenerateGifts( int quantity, int maxAge )
    {
        while (generatedGifts.Count < quantity)
        {
            // Choose random category                    
            MPBQuest.QType randomCat = (MPBQuest.QType)UnityEngine.Random.Range(0, 4);
            
            string dbCategory = null;
            
            if (randomCat == MPBQuest.QType.FUN) { dbCategory = "fun"; }
            else if (randomCat == MPBQuest.QType.FOOD) { dbCategory = "restaurant"; } 
            else if (randomCat == MPBQuest.QType.HEALTH) { dbCategory = "shower"; }
            else if (randomCat == MPBQuest.QType.CLOTHING) { dbCategory = "dressingroom"; }
            
            if (dbCategory != null)
            {
                int age = MPBLifecycleManager.Instance.GetIntAgeInYears();

                NUItem item = NUSingleton<NUItemDatabase>.Instance.GetRandomItem(age, dbCategory);
                
                // Duplicate ids are rejected, and a permanent item is also skipped if the
                // inventory already holds one.
                if (!GiftExists(item))
                {
                    if (item.ItemHasTag("permanent"))
                    {
                        if (NUSingleton<NUItemInventory>.Instance.GetNumberOfItemsByItemId(item.id) == 0)
                        {
                            generatedGifts.Add(item);
                        }
                    }
                    else
                    {
                        generatedGifts.Add(item);
                    }
                }          
            } 
        }
    }
}
