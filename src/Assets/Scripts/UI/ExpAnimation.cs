/*
 * Animates a UISlider experience bar over one or more fills. Play sets the number of passes and
 * the final value, and OnSecondFunction then runs every 0.05 seconds, raising the value by 0.07
 * per tick. Each earlier pass climbs to 1 and then resets to 0. The last pass stops once the value
 * reaches overflow, after which OverPlay sets it exactly to overflow and shows the label.
 */
using UnityEngine;

public class ExpAnimation : MonoBehaviour
{
    public int playNums = 0;
    public float overflow = 0f;
    public UISlider mUIslider;
    public UILabel label;

    public void Play(int nums, float overflow)
    {
        label.gameObject.SetActive(false);
        this.playNums = nums;
        this.overflow = overflow;
        mUIslider = this.gameObject.GetComponent<UISlider>();

        // Cancelling first keeps a second Play from stacking another repeating call.
        CancelInvoke(@"OnSecondFunction");
        InvokeRepeating(@"OnSecondFunction", 0, 0.05f);
    }

    public void OverPlay()
    {
        label.gameObject.SetActive(true);
        if (mUIslider == null)
        {
            mUIslider = this.gameObject.GetComponent<UISlider>();
        }
        mUIslider.value = overflow;
    }
    void OnSecondFunction()
    {
        if (playNums > 0)
        {
            if (playNums == 1)
            {
                if (mUIslider.value < overflow)
                {
                    mUIslider.value += 0.07f;
                }
                else {
                    playNums--;
                }
            }
            else if (mUIslider.value < 1)
            {
                mUIslider.value += 0.07f;
            }
            else {
                playNums--;
                mUIslider.value = 0;
            }
        }
        else {
            CancelInvoke(@"OnSecondFunction");
            OverPlay();
        }
    }
}
