/*
 * Holds one layout as three rows (top, mid, bottom) of object kinds, each with a parallel list of
 * colours. name and path are private without SerializeField, so Unity serialization skips them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Pattern
{
    private string name;
    private string path;
    public List<ObjectEnum> topLine;
    public List<ObjectEnum> midLine;
    public List<ObjectEnum> botLine;

    public List<ColorEnum> topLineColor;
    public List<ColorEnum> midLineColor;
    public List<ColorEnum> botLineColor;

    /// <summary>
    /// Leaves every list null; only the two-argument constructor allocates them through init.
    /// </summary>
    public Pattern()
    {

    }

    public Pattern(string name, string path)
    {
        this.path = path;
        this.name = name;
        init();
    }

    void init()
    {
        topLine = new List<ObjectEnum>();
        midLine = new List<ObjectEnum>();
        botLine = new List<ObjectEnum>();

        topLineColor = new List<ColorEnum>();
        midLineColor = new List<ColorEnum>();
        botLineColor = new List<ColorEnum>();
    }
}
