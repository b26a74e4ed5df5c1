/*
 * Shows one stat row: the item's value in actual, dimmed when zero, and unless crafting is set,
 * the difference from the equipped value with an up or down marker.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UIStat : MonoBehaviour
{
    public TextMeshProUGUI actual;
    public GameObject increase;
    public GameObject decrease;
    public TextMeshProUGUI after;
    public Image statusIcon;

    public bool crafting;

    public void Define(float equipedStatus, float itemStatus, bool dec) {
        // Restores full opacity first, so a row dimmed by an earlier call is undimmed before the
        // zero check.
        ShowStatus();

        if(dec) {
            // Decimal stats are stored times 100; for example 125 displays as "1.25".
            this.actual.text = (itemStatus/100).ToString("0.00");
        } else {
            this.actual.text = itemStatus.ToString("0");
        }

        if(itemStatus == 0) {
            HideStatus();
        }

        // Crafting rows show only the item's own value and leave the comparison widgets as they
        // were.
        if(crafting) {
            return;
        }

        string diference = "";
        if(dec) {
            // The difference is unsigned, and its direction comes only from the increase or
            // decrease objects. For example, equipped 10 and item 14 show "4" with increase.
            diference = (Mathf.Abs(equipedStatus - itemStatus)/100).ToString("0.00");
        } else {
            diference = Mathf.Abs(equipedStatus - itemStatus).ToString("0");
        }

        this.after.text = "<color=#C7FE0A>" + diference + "</color>";

        // The 0.5 threshold applies to raw values, so for decimal stats a gap under 0.005 shown
        // counts as equal and hides the comparison.
        if(System.Math.Abs(itemStatus - equipedStatus) < 0.5f) {
            this.after.text = "";
            this.increase.SetActive(false);
            this.decrease.SetActive(false);
            this.after.gameObject.SetActive(false);
        } else {
            if(itemStatus > equipedStatus) {
                increase.SetActive(true);
                decrease.SetActive(false);
                after.gameObject.SetActive(true);
            } else if(itemStatus < equipedStatus) {
                increase.SetActive(false);
                decrease.SetActive(true);
                after.gameObject.SetActive(true);
            }
        }
    }

    public void ShowStatus() {
        Color c = actual.color;
        c.a = 1f;
        actual.color = c;

        c = statusIcon.color;
        c.a = 1f;
        statusIcon.color = c;
    }

    public void HideStatus() {
        Color c = actual.color;
        c.a = 0.5f;
        actual.color = c;

        c = statusIcon.color;
        c.a = 0.5f;
        statusIcon.color = c;
    }
}
