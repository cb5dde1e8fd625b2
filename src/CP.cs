/*
 * Each frame copies the shared Dendriticcell.cp value into the cellpoint text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CP : Token
{
    public void Update()
    {
        this.cellpoint.text = Dendriticcell.cp.ToString();
    }

    public Text cellpoint;
}
