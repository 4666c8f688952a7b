/*
 * Floating "+N" label: placed at pos, it fades in and rises 1.5 units, fades out after 0.9
 * seconds, then destroys its own GameObject at 1.2 seconds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CoinAddTxt : MonoBehaviour
{
    public Image bg;
    public Text value;


    public void show(Vector3 pos, string addCoin)
    {
        transform.position = pos;
        value.text = addCoin;
        StartCoroutine(showAnim());


    }

    IEnumerator showAnim()
    {
        value.DOFade(1, 0.5f);
        transform.DOMoveY(transform.position.y + 1.5f, 0.6f);

        yield return new WaitForSeconds(0.9f);
        value.DOFade(0, 0.3f);

        yield return new WaitForSeconds(0.3f);
        Destroy(this.gameObject);
    }
}
