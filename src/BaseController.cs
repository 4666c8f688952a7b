/*
 * Applies the saved background-music preference when playBGM is set and shows or hides the top
 * coin display; subclasses overriding Start must call base.Start to keep these effects.
 */
using UnityEngine;

public class BaseController : MonoBehaviour
{
    public bool showTopCoin = true;
    public bool showTopCoinAnim = true;
    public bool playBGM = true;

    public virtual void Start()
    {
    	if (playBGM) 
    	{
	        if (PrefManager.isBgMusiceEnable())
	        {
	            SoundManager.Instance.playBg();
	        }
	        else
	        {
	            SoundManager.Instance.stopBg();
	        }	
    	}

        CoinManager.Instance.setUIActive(showTopCoin, showTopCoinAnim);
    }
}
