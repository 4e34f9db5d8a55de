/// <summary>
/// 課金のサービス。
/// </summary>
public class PurchaseService
{
	public void PrevPurchase()
	{
	}
}
