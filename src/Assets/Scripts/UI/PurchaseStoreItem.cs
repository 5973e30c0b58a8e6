/*
 * On click, hands its ItemSKU to the shared PurchaseAppScreen instance's BuyItem.
 */
using UnityEngine;

public class PurchaseStoreItem : MonoBehaviour
{
    public string ItemSKU;
    void OnClick()
    {
        PurchaseAppScreen.MyInstance.BuyItem(ItemSKU);
    }
}
