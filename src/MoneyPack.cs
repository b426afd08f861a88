/*
 * MoneyPack caches its SpriteRenderers once, so UpdateSprite can give every note the same sprite
 * in one call. MoneyPackInfo holds the display and purchase fields for one pack.
 */
using UnityEngine;

public class MoneyPack : MonoBehaviour
{
    SpriteRenderer[] notes;

    private void Awake()
    {
        // The result is cached once, so renderers added under this object later are not changed by
        // UpdateSprite.
        notes = GetComponentsInChildren<SpriteRenderer>();
    }

    // Use this for initialization
    void Start ()
    {
	
	}
	

    public void UpdateSprite(Sprite spr)
    {
        foreach (var renderer in notes)
        {
            renderer.sprite = spr;
        }
    }
}


[System.Serializable]
public class MoneyPackInfo
{
    public Sprite icon;
    public string name;
    public string price;
    public string marketAction;
}
