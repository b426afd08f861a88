/*
 * Offers one money pack. Init looks up the pack and fills the name, price and icon. Click closes
 * the topmost window and starts a purchase with that pack's market action.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreMoneyWindow : WindowBase
{
    public Text name;
    public Image icon;
    public Text price;

    MoneyPackInfo info;
    public System.Action callback;

    /// <summary>
    /// Init must run before Click, because Click reads info.
    /// </summary>
    public void Init(int packNumber)
    {
        info = PurchaseEntry.GetMoneyPackInfo(packNumber);
        name.text = info.name;
        price.text = info.price;
        icon.sprite = info.icon;
    }

    public void Click()
    {
        managerInstance.CloseTopmost();
        LorsatoOpenIABManager.Purchase(info.marketAction);
    }
}
