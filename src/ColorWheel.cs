/*
 * Sets the sprites of the UI Images on the scene objects named CurrentColor, NextColor and
 * PreviousColor. Start and GoRed show the same layout. Each Go method rotates the three sprites so
 * the next slot holds the color after the current one in red, green, blue order, and the previous
 * slot holds the one before.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorWheel : MonoBehaviour
{
    [SerializeField] private Sprite redColor;
    [SerializeField] private Sprite greenColor;
    [SerializeField] private Sprite blueColor;

    private void Start()
    {
        // Each lookup uses GameObject.Find by name, which returns null for missing or inactive
        // objects. All three named objects must therefore be active whenever these methods run.
        GameObject.Find("CurrentColor").GetComponent<Image>().sprite = redColor;
        GameObject.Find("NextColor").GetComponent<Image>().sprite = greenColor;
        GameObject.Find("PreviousColor").GetComponent<Image>().sprite = blueColor;
    }

    public void GoGreen()
    {
        GameObject.Find("CurrentColor").GetComponent<Image>().sprite = greenColor;
        GameObject.Find("NextColor").GetComponent<Image>().sprite = blueColor;
        GameObject.Find("PreviousColor").GetComponent<Image>().sprite = redColor;
    }

    public void GoBlue()
    {
        GameObject.Find("CurrentColor").GetComponent<Image>().sprite = blueColor;
        GameObject.Find("NextColor").GetComponent<Image>().sprite = redColor;
        GameObject.Find("PreviousColor").GetComponent<Image>().sprite = greenColor;
    }

    public void GoRed()
    {
        GameObject.Find("CurrentColor").GetComponent<Image>().sprite = redColor;
        GameObject.Find("NextColor").GetComponent<Image>().sprite = greenColor;
        GameObject.Find("PreviousColor").GetComponent<Image>().sprite = blueColor;
    }
}
