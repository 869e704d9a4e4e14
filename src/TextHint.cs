using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextHint : MonoBehaviour
{
    Text lbl;
    public Vector3 scale;
    float size = 1;
    float alpha = 1;
    // Start is called before the first frame update
    void Start()
    {
        lbl = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        var c = lbl.color;
        c.a = alpha;
        lbl.color = c;
        transform.localScale = size * scale;
        // Each second size grows by 2 and alpha falls by 1, so a hint lasts about one second and ends
        // near three times its base scale.
        size += 2 * Time.deltaTime;
        alpha -= Time.deltaTime;
        if (alpha <= 0)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Clones orig as a fading hint at the same place. The alpha of c is ignored because Update
    /// drives it from 1 down to 0.
    /// </summary>
    public static void Hint(Text orig,Color c=new Color())
    {
        var o = Instantiate(orig);
        var t = o.GetComponent<TextHint>();
        if(t==null)
        {
            t = o.gameObject.AddComponent<TextHint>();
        }
        o.transform.SetParent(orig.transform.parent);
        o.transform.position = orig.transform.position;
        (o.transform as RectTransform).anchoredPosition = Vector2.zero;
        (o.transform as RectTransform).sizeDelta = Vector2.zero;
        o.transform.localScale = orig.transform.localScale;
        o.color = c;
        // Base scale captured here; Update multiplies it by the growing size.
        t.scale = o.transform.localScale;
        o.gameObject.SetActive(true);
    }
}
