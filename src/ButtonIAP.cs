/// <summary>
/// When clicked, starts a purchase of the product named by productID through Purchaser.instance.
/// </summary>
public class ButtonIAP : ButtonBase
{
    public string productID;

    public override void OnClick()
    {
        Purchaser.instance.BuyProductID(productID);
    }
}
