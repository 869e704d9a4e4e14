/*
 * Counts taps and shows the running count as label text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Channel : MonoBehaviour
{
    public Text lbl;
    int counter = 0;

    public void Tap()
    {
        counter++;
        lbl.text = counter.ToString();
    }
}
