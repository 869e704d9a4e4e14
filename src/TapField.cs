/*
 * Handles taps on a field. Each pointer down plays the tap sound, notifies the channel, spawns a
 * money object at the press position and counts the tap. Update turns these counts into a smoothed
 * taps-per-second figure.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TapField : MonoBehaviour,IPointerDownHandler
{

    public Channel channel;
    public Money moneyPrefab;
    public AudioClip sfx;
    int counter = 0;
    float timer = 0;
    public float cps = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnPointerDown(PointerEventData data)
    {
        SoundPlayer.Instance().Play(sfx);
        channel.Tap();
        Debug.Log("Tap "+data.pressPosition);
        Spawn(data.pressPosition);
        counter++;
    }

    public void Spawn(Vector2 pos)
    {
        var g = Instantiate(moneyPrefab);
        g.transform.SetParent(moneyPrefab.transform.parent);
        g.transform.localScale = Vector3.one;
        g.transform.localPosition = Vector3.zero;
        (g.transform as RectTransform).anchoredPosition = pos;
        g.rot = Random.Range(-360f, 360f);
        g.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if(timer>0.5f && counter>=2)
        {
            // Averages the old value and the new rate half and half: 3 taps over 0.6 s give a rate
            // of 5, so a cps of 0 becomes 2.5.
            cps = 0.5f * cps + 0.5f * counter / timer;
            counter = 0;
            timer = 0;
        }
    }
}
