/*
 * Fills the image from zero each time it is enabled, reaching full after time seconds.
 */
using UnityEngine;
using UnityEngine.UI;
public class CircularProgressBar : MonoBehaviour
{
    public Image circularSilder;
    public float time;
    void OnEnable()
    {
        circularSilder.fillAmount = 0;
    }


    // Update is called once per frame
    void Update()
    {
        circularSilder.fillAmount += Time.deltaTime / time;
    }
}
