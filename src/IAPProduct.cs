//An instance of an IAP product, standardizes the information needed and provides a default item to initialize with
public class IAPProduct
{
	public string productIdentifier;
	public string title;
	public string description;
	public float priceInUSD;
	public string formattedPrice;
	public IAPItem iAPItem;
	
	/// <summary>
	/// True only for products built by CreateDefaultIAPProduct. ToString reports its negation as
	/// "Loaded From Store".
	/// </summary>
	public bool isDefaultProduct;
	
	//Static helper for conversion from a GoogleSkuInfo product
	public static IAPProduct ProductFromGoogleSkuInfo(GoogleSkuInfo iGoogleSkuInfo, IAPItem iIAPItem)
	{
		IAPProduct product = new IAPProduct();
		product.productIdentifier = iGoogleSkuInfo.productId;
		
		//if the title return from Google Play is null, we'll use the localized title
		if (iGoogleSkuInfo.title == null || iGoogleSkuInfo.title == string.Empty)
		{
			product.title = IAPModel.GetDefaultIAPTitle(iIAPItem);
		}
		else
		{
			product.title = iGoogleSkuInfo.title;
		}
		
		product.description = iGoogleSkuInfo.description;
		// The formatted price is the store's own string, but priceInUSD always comes from the
		// local table.
		product.formattedPrice = iGoogleSkuInfo.price;
		product.priceInUSD = IAPModel.GetDefaultIAPPriceInUSD(iIAPItem);
		return product;
	}

	// Used to create dummy products initially
	public static IAPProduct CreateDefaultIAPProduct(IAPItem iIAPItem)
	{
		// Leaves description null and priceInUSD at 0 until store data replaces the product.
		return new IAPProduct()
		{
			productIdentifier = IAPModel.GetIAPIdentifier(iIAPItem),
			title = IAPModel.GetDefaultIAPTitle(iIAPItem),
			formattedPrice = IAPModel.GetDefaultFormattedPrice(iIAPItem),
			isDefaultProduct = true,
		};
	}

	public override string ToString()
	{
		return string.Format("<StoreKitProduct>\nID: {0}\nTitle: {1}\nDescription: {2}\nPriceInUSD: {3}\nFormatted Price: {4}\nLoaded From Store: {5}\n",
			productIdentifier, title, description, priceInUSD, formattedPrice, !isDefaultProduct);
	}
}
