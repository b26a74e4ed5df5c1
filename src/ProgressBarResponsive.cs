/*
 * Watches an Image's fill amount every frame and, on each change, invokes enter when the fill has
 * reached value and exit when it is below.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarResponsive : MonoBehaviour
{
    public Image image;
    public float value;

    public UnityEngine.Events.UnityEvent enter;
    public UnityEngine.Events.UnityEvent exit;

    /// <summary>
    /// Starts outside the 0 to 1 fill range, so the first frame always fires an event.
    /// </summary>
    private float fillAmount = 2;
    
    private void Update()
    {
        if(image.fillAmount != fillAmount)
        {
            ChangeValue();
        }
        
        fillAmount = image.fillAmount;
    }

    private void ChangeValue()
    {
        if (image.fillAmount >= value)
        {
            enter.Invoke();
        }
        else
        {
            exit.Invoke();
        }
    }
}
