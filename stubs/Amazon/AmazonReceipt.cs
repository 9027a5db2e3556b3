// Stand-in for the Amazon in-app purchasing plug-in's AmazonReceipt (no Amazon store here).
public class AmazonReceipt {
	public string sku;
}
