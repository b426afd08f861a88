/*
 * Keeps copies of fillerSample under this object in step with a ratio, adding or destroying them
 * from the end of the row and tinting the last copy by the fractional part.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the safe fill as up to seventeen segments, the last one partly faded.
/// </summary>
public class SafeBar : MonoBehaviour {

    public GameObject fillerSample;
    List<GameObject> fillers;
    /// <summary>
    /// Starts at 0, so a first SetRatio(0) returns at once and creates nothing.
    /// </summary>
    private float currentRatio;

    void Awake()
    {
        fillers = new List<GameObject>();
    }

    void SetFillersQuantity(int quantity)
    {
        if (fillers.Count > quantity)
        {
            while (fillers.Count > quantity)
            {
                GameObject filler = fillers[fillers.Count - 1];
                fillers.RemoveAt(fillers.Count - 1);
                Destroy(filler);
            }
        }
        else if (fillers.Count < quantity)
        {
            // The current last segment may be faded, so it is reset to opaque white before more
            // are added after it.
            if (fillers.Count > 0)
                fillers[fillers.Count - 1].GetComponent<SpriteRenderer>().color = Color.white;
            while (fillers.Count < quantity)
            {
                GameObject newFiller = Instantiate(fillerSample) as GameObject;
                newFiller.transform.parent = transform;
                newFiller.transform.localScale = Vector3.one;
                newFiller.transform.localPosition = new Vector3(-1.685f + fillers.Count * 0.211f, 0, -0.05f);
                fillers.Add(newFiller);
            }
        }
    }

    public void SetRatio(float ratio)
    {
        if (currentRatio == ratio)
            return;
        currentRatio = ratio;
        float count = 17 * currentRatio;
        // For ratio 0.5, count is 8.5, nine segments are kept and the last gets alpha 8.5 - 9 + 1
        // = 0.5; a whole count leaves it fully opaque.
        int countInt = (int)Mathf.Ceil(count);
        SetFillersQuantity(countInt);
        if (countInt > 0)
            fillers[fillers.Count - 1].GetComponent<SpriteRenderer>().color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, (count - countInt + 1));
    }

}
