/*
 * Serializable in-app purchase entry: two store product IDs, a product type and a value.
 */
using UnityEngine;
using UnityEngine.Purchasing;

[System.Serializable]
public class IAPItem
{
    public string productID;
    public string productID_ios;
    public ProductType productType;
    public int value;

    public IAPItem()
    {
    }
}
