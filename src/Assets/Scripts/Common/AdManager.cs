/*
 * Counts plays and, on each increment, picks an ad step from the count: a count leaving 1 by 3
 * preloads the table-type ad, a count divisible by 3 calls playAd for it and then preloads the
 * video ad, and the video ad is played only when the count leaves 2 by 3 and is also a multiple of
 * 5.
 */
using UnityEngine;

public class AdManager : Singleton<AdManager>
{
    public enum AD_TYPE
    {
        AD_TYPE_VIDEO = 0,  
        AD_TYPE_TABLE_PLAAUE = 1, 
    }

    private int m_nPlayCount;
    public void onStart()
    {

    }

    public void addPlayCount()
    {
        ++m_nPlayCount;

        checkCanShowAd();
    }

    /// <summary>
    /// The mod 5 test runs only in the remainder-2 branch, so the video plays at 5, 20, 35 and so
    /// on. At 10 (remainder 1) it only preloads, and at 15 (remainder 0) the table ad plays
    /// instead.
    /// </summary>
    private void checkCanShowAd()
    {
        int remainder = m_nPlayCount % 3;
        if (remainder == 1)
        {
            preLoadAd(AD_TYPE.AD_TYPE_TABLE_PLAAUE);
        }
        else if (remainder == 0)
        {
            playAd(AD_TYPE.AD_TYPE_TABLE_PLAAUE);
            preLoadAd(AD_TYPE.AD_TYPE_VIDEO);
        }
        else
        {
            remainder = m_nPlayCount % 5;
            if (remainder == 0)
            {
                playAd(AD_TYPE.AD_TYPE_VIDEO);
            }
        }
    }

    private void preLoadAd(AD_TYPE type)
    {
        switch (type)
        {
            case AD_TYPE.AD_TYPE_TABLE_PLAAUE:
                break;

            case AD_TYPE.AD_TYPE_VIDEO:
                break;

            default:
                break;
        }
    }

    private void playAd(AD_TYPE type)
    {
        switch (type)
        {
            case AD_TYPE.AD_TYPE_TABLE_PLAAUE:
                break;

            case AD_TYPE.AD_TYPE_VIDEO:
                break;

            default:
                break;
        }
    }
}
