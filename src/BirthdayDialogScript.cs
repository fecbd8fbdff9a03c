/*
 * Fills the birthday dialog each time it is enabled. It resets the gift manager and generates four
 * gifts for the brainling's current age, then evaluates a rating and lights or dims three rating
 * icons and a prize line to match. It also engages Apptentive on the fifth and tenth birthdays and
 * shows the age as an ordinal. The gift calls must stay in this order because ResetLastGifts
 * zeroes lastRating, which EvaluateBrainlingRating then sets.
 */
using UnityEngine;

public class BirthdayDialogScript : MonoBehaviour
{
    public UI2DSprite RatingObject1Icon;
    public UI2DSprite RatingObject2Icon;
    public UI2DSprite RatingObject3Icon;
    public UILabel BdayYearLabel;
    public UILabel BdayPrizeLabel;

    void OnEnable()
    {
        int year = MPBLifecycleManager.Instance.GetIntAgeInYears();
        NUSingletonMonoBehaviour<MPBGiftManager>.Instance.ResetLastGifts();
        NUSingletonMonoBehaviour<MPBGiftManager>.Instance.GenerateGifts(4, year);
        NUSingletonMonoBehaviour<MPBGiftManager>.Instance.EvaluateBrainlingRating();

        // A rating of 1 to 3 shows that many icons at full alpha and dims the rest to 0.3; for
        // example, rating 2 gives icons 1 and 2 at 1 and icon 3 at 0.3. Any other value dims all
        // three.
        switch (NUSingletonMonoBehaviour<MPBGiftManager>.Instance.lastRating)
        {
            case 1:
                RatingObject1Icon.alpha = 1f; RatingObject2Icon.alpha = .3f; RatingObject3Icon.alpha = .3f;
                BdayPrizeLabel.text = "You can open 1 gift this year!";
                break;
            case 2:
                RatingObject1Icon.alpha = 1f; RatingObject2Icon.alpha = 1f; RatingObject3Icon.alpha = .3f;
                BdayPrizeLabel.text = "You can open 2 gifts this year!";
                break;
            case 3:
                RatingObject1Icon.alpha = 1f; RatingObject2Icon.alpha = 1f; RatingObject3Icon.alpha = 1f;
                BdayPrizeLabel.text = "You can open 3 gifts this year!";
                break;
            default:
                RatingObject1Icon.alpha = .3f; RatingObject2Icon.alpha = .3f; RatingObject3Icon.alpha = .3f;
                BdayPrizeLabel.text = "You can't open any gifts this year!";
                break;
        }

        if (year == 5)
        {
            Apptentive.Engage("Brainling_Fifth_Birthday");
        }
        else if (year == 10)
        {
            Apptentive.Engage("Brainling_Tenth_Birthday");
        }

        BdayYearLabel.text = GetYearLabel(year);
        NUSingletonMonoBehaviour<NUSoundManager>.Instance.Play("Audio/sfxBirthday");
    }
    
    /// <summary>
    /// The teen check on the last two digits comes first, so 112 gives "112th" and not "112nd"; 22
    /// gives "22nd" and 101 gives "101st". Zero and negative years get no suffix.
    /// </summary>
    public string GetYearLabel(int year)
    {
        if (year <= 0)
        {
            return year + "";
        }
        
        switch ((year % 100))
        {
            case 11:
            case 12:
            case 13:
                return year + "th";
        }
        
        switch ((year % 10))
        {
            case 1:
                return year + "st";
            case 2:
                return year + "nd";
            case 3:
                return year + "rd";
            default:
                return year + "th";
        }
    }
    
    /// <summary>
    /// Depth-first search that checks t itself before its children and returns the first transform
    /// with a matching name, or null if none matches.
    /// </summary>
    Transform FindChildTransformRecursive(string name, Transform t)
    {
        if(t.name == name) return t;
        
        foreach(Transform childT in t)
        {
            Transform rt = FindChildTransformRecursive(name, childT);
            if(rt != null) return rt;
        }
        
        return null;
    }
    
    void HandleBirthdayStatus(string action)
    {
        if (action == "open_present")
        {

        }
    }
    
    void OnDestroy()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }
}
